/*
 * Shows one party member's name and scales two sprite bars along x to that member's HP and SP
 * rates. SetInfo stores the member and writes the name label, and BarUpdate stores fresh data and
 * rescales at once. Once the label holds text, Update also rescales every frame from the stored
 * data.
 */
using UnityEngine;

public class MemberStatusBar : MonoBehaviour
{
  [SerializeField]
  private UILabel m_PlayerName;
  [SerializeField]
  private UISprite m_HpBarBody;
  [SerializeField]
  private UISprite m_SpBarBody;
  private PartyMemberInfo myInfo;
  private bool visible;
  /// <summary>
  /// The base widths are used when a rate is 1 or more, so a full or overfilled bar is never wider
  /// than 160.
  /// </summary>
  private float baseHpBarWidth = 160f;
  private float baseSpBarWidth = 160f;
  /// <summary>
  /// Partial bars scale from these widths, e.g. an hpRate of 0.25 gives 160 * 0.25 = 40.
  /// </summary>
  private float hpBarWidth = 160f;
  private float spBarWidth = 160f;

  public bool Visible
  {
    get => this.visible;
    set
    {
      this.visible = value;
      // Toggles the whole child hierarchy, so the name and both bars show or hide together.
      CommonUtilBase.SetActiveRecursively(this.gameObject, this.visible);
    }
  }

  public void SetInfo(PartyMemberInfo in_info)
  {
    this.myInfo = in_info;
    this.m_PlayerName.text = this.myInfo.name;
  }

  public void BarUpdate(PartyMemberInfo in_info)
  {
    this.myInfo = in_info;
    this.BarCalc();
  }

  private void Update()
  {
    // The label is empty until SetInfo gives it a name, so the per-frame rescale waits for member
    // data.
    if (!(this.m_PlayerName.text != string.Empty))
      return;
    this.BarCalc();
  }

  private void BarCalc()
  {
    var hpRate = myInfo.hpRate;
    var mpRate = myInfo.mpRate;
    // Only localScale.x changes, and the y and z values the sprite already has are kept.
    if (hpRate < 1.0)
    {
      var localScale1 = this.m_HpBarBody.transform.localScale;
      localScale1.x = hpBarWidth * hpRate;
      this.m_HpBarBody.transform.localScale = localScale1;
    }
    else
    {
      var localScale2 = this.m_HpBarBody.transform.localScale;
      localScale2.x = this.baseHpBarWidth;
      this.m_HpBarBody.transform.localScale = localScale2;
    }
    if (mpRate < 1.0f)
    {
      var localScale1 = this.m_SpBarBody.transform.localScale;
      localScale1.x = spBarWidth * mpRate;
      this.m_SpBarBody.transform.localScale = localScale1;
    }
    else
    {
      var localScale2 = this.m_SpBarBody.transform.localScale;
      localScale2.x = this.baseSpBarWidth;
      this.m_SpBarBody.transform.localScale = localScale2;
    }
  }
}
