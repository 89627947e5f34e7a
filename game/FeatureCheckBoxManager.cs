/*
 * Manages a list of class checkboxes whose FeatureNo values double as job IDs. It reports how many
 * boxes are checked and which class numbers they hold, restores a selection from an array, and
 * turns input on or off per box or for all boxes. In OnClickCheckBox, when only one box is left
 * checked, that box's input is locked so at least one class stays selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeatureCheckBoxManager : MonoBehaviour
{
  /// <summary>
  /// These numbers are the job IDs passed to FindByJobID and returned by GetSelectedFeatureNo.
  /// </summary>
  public enum FeatureNo
  {
    NOVICE = 1,

    WARRIOR = 11,

    ROGUE = 21,

    RANGER = 31,

    CREATER = 41,

    MAGICIAN = 51,

    ACOLIGHT = 61,

    WANDERER = 71,

    REVENGER = 81,
  }

  [SerializeField]
  private List<FeatureCheckBox> m_checkBoxes;

  [SerializeField]
  private UILabel m_label;

  private void Start()
  {
    m_label.text = StringTable.GetStringTable(StringTable.TableData.DungeonSelect_DungenCategory_AssistClass);
  }


  #region //public
  public int GetFeatureFilterNum()
  {
    int ans = 0;

    for(int i = 0;i < m_checkBoxes.Count;i++)
    {
      if(m_checkBoxes[i].isChecked)
      {
        ans++;
      }
    }

    return ans;
  }

  /// <summary>
  /// The array is sized first by counting the checked boxes, then filled in list order. For
  /// example, if WARRIOR and RANGER are checked, the result is [11, 31].
  /// </summary>
  public int[] GetSelectedFeatureNo()
  {
    int[] ans;

    int pos = 0;

    int size = GetFeatureFilterNum();

    ans = new int[size];

    for(int i = 0;i < m_checkBoxes.Count;i++)
    {
      if (pos >= size)
      {
        break;
      }

      if (m_checkBoxes[i].isChecked)
      {
        ans[pos] = (int)m_checkBoxes[i].FeatureNo;
        pos++;
      }
    }

    return ans;
  }
  #endregion


  #region //private
  private void ChangeAllState(bool state)
  {
    for(int i = 0;i < m_checkBoxes.Count;i++)
    {
      m_checkBoxes[i].isChecked = state;
    }
  }


  public void ChangeAllInputEnable(bool enable)
  {
    ChangeAllEnable(enable);
    ChangeAllColliderEnable(enable);
  }

  private void ChangeInputEnable(bool enable, int id)
  {
    ChangeEnable(enable, id);
    ChangeColliderEnable(enable, id);
  }

  public void ChangeAllEnable(bool enable)
  {
    for(int i = 0; i < m_checkBoxes.Count;i++)
    {
      m_checkBoxes[i].enabled = enable;
    }
  }

  private void ChangeEnable(bool enable, int id)
  {
    m_checkBoxes[id].enabled = enable;
  }

  public void ChangeAllColliderEnable(bool enable)
  {
    for (int i = 0; i < m_checkBoxes.Count; i++)
    {
      m_checkBoxes[i].gameObject.GetComponent<BoxCollider>().enabled = enable;
    }
  }

  private void ChangeColliderEnable(bool enable, int id)
  {
    m_checkBoxes[id].gameObject.GetComponent<BoxCollider>().enabled = enable;
  }

  /// <summary>
  /// Unchecks every box first, then checks each box whose number is in the array. Unknown numbers
  /// are ignored, and an empty array leaves everything unchecked.
  /// </summary>
  public void SetSelectState(int[] featureNo)
  {
    ChangeAllState(false);

    for(int i = 0;i < m_checkBoxes.Count;i++)
    {
      for(int k = 0;k < featureNo.Length;k++)
      {
        if ((int)m_checkBoxes[i].FeatureNo == featureNo[k])
        {
          m_checkBoxes[i].isChecked = true;
          break;
        }
      }
    }
  }

  /// <summary>
  /// Returns the list index of the single checked box, or -1 unless exactly one box is checked.
  /// </summary>
  private int GetLastOneId()
  {
    int ansId = -1;

    if(GetFeatureFilterNum() == 1)
    {
      for(int i = 0;i < m_checkBoxes.Count;i++)
      {
        if(m_checkBoxes[i].isChecked)
        {
          ansId = i;
          break;
        }
      }
    }

    return ansId;
  }

  public List<GameObject> GetAllGameObject()
  {
    List<GameObject> ans = new List<GameObject>();
    for(int i = 0;i < m_checkBoxes.Count;i++)
    {
      ans.Add(m_checkBoxes[i].gameObject);
    }

    return ans;
  }
  #endregion


  #region //public
  /// <summary>
  /// Returns the state of the first box with this class number, and false when no box has it.
  /// </summary>
  public bool IsSelectedCheck(int featureNo)
  {
    for(int i = 0;i < m_checkBoxes.Count;i++)
    {
      if((int)m_checkBoxes[i].FeatureNo == featureNo)
      {
        return m_checkBoxes[i].isChecked;
      }
    }

    return false;
  }
  #endregion


  #region //new
  private void OnClickCheckBox()
  {
    // With exactly one box checked, that box's enabled flag and BoxCollider are turned off so it
    // cannot be unchecked. Any other count turns input back on for every box.
    if(GetFeatureFilterNum() == 1)
    {
      int id = GetLastOneId();

      if(id >= 0)
      {
        ChangeInputEnable(false, id);
      }
    }
    else
    {
      ChangeAllInputEnable(true);
    }
  }
  #endregion
}
