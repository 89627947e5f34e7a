/*
 * Shows one team row: SetInfo stores the click target, method name and team type and fills the
 * labels, a click sends the team type as an int to that method, and BackColorCheck highlights the
 * row whose type matches the current selection.
 */
using static GameConstants;
using UnityEngine;
/// <summary>
/// 対戦相手チームデータバー
/// </summary>
public class OfficialPvOpponentTeamBar : MonoBehaviour
{
  // チーム名ラベル
  [SerializeField]
  private UILabel m_NameLabel;
  // チームメンバー人数ラベル
  [SerializeField]
  private UILabel m_MemberLabel;
  // バックスプライト
  [SerializeField]
  private UISlicedSprite m_BackSprite;
  // 呼び出し側のオブジェクト
  private GameObject m_EventReceiver;
  // 呼び出し側のメソッド名
  private string m_CallWhenSelected;
  // チームタイプ
  private GameConstants.TeamType m_TeamType;
  // 非選択のウィンドウカラー
  private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
  // 選択中のウィンドウカラー
  private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
  // ウィンドウスプライト名
  // 直の文字列だと管理できないためここに切り出し。
  private const string NON_SELECT_SPRITE = "windowFrameBlack";
  private const string SELECT_SPRITE = "windowFrameWhite";

  public void SetInfo(GameObject in_eventReceiver, string callName, GameConstants.TeamType team_type, string in_name, string mem_num)
  {
    m_EventReceiver = in_eventReceiver;
    m_CallWhenSelected = callName;
    m_TeamType = team_type;
    m_NameLabel.text = in_name;
    m_MemberLabel.text = mem_num;
  }

  void OnClick()
  {
    // Nothing is sent until SetInfo has given a receiver and a non-empty method name;
    // DontRequireReceiver keeps a missing method from raising an error.
    if (m_EventReceiver == null || m_CallWhenSelected == "")
    {
      return;
    }
    m_EventReceiver.SendMessage(m_CallWhenSelected, (int)m_TeamType, SendMessageOptions.DontRequireReceiver);
  }

  public void BackColorCheck(GameConstants.TeamType team_type)
  {
    // The sprite and color change only when the sprite name differs, so repeated calls for the
    // same selection leave the sprite untouched.
    if (m_TeamType == team_type)
    {
      if (m_BackSprite.spriteName != SELECT_SPRITE)
      {
        m_BackSprite.spriteName = SELECT_SPRITE;
        m_BackSprite.color = SELECT_COLOR;
      }
    }
    else
    {
      if (m_BackSprite.spriteName != NON_SELECT_SPRITE)
      {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;
      }
    }
  }
}
