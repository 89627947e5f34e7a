/*
 * Labels one class checkbox from job data, using the job whose ID equals the box's serialized
 * FeatureNo value.
 */
using UnityEngine;

public class FeatureCheckBox : UICheckbox
{
  [SerializeField]
  private FeatureCheckBoxManager.FeatureNo m_featureNo;

  [SerializeField]
  private UILabel m_textLabel;

  public FeatureCheckBoxManager.FeatureNo FeatureNo
  {
    get { return m_featureNo; }
  }


  private void Awake()
  {
    m_textLabel.text = string.Empty;
    // The enum value is used directly as the job ID.
    var job = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID((int)m_featureNo);
    if(m_featureNo != FeatureCheckBoxManager.FeatureNo.NOVICE)
    {
      // Every class except NOVICE has its short name put into the Gacha_Name format string.
      m_textLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Gacha_Name), job.shortname);
    }
    else
    {
      m_textLabel.text = job.shortname;
    }
  }

}
