/*
 * Displays one friend in the friend list and switches its selected look. Assigning _FriendInfo
 * fills the labels, and ChangeColor applies the same sprite and color to both the background and
 * the login-date frame.
 */
using UnityEngine;

public class FriendBar : MonoBehaviour
{
	[SerializeField] UILabel m_NameLabel;
	[SerializeField] UILabel m_LevelLabel;
	[SerializeField] UILabel m_JobLabel;
	[SerializeField] UILabel m_OnlineLabel;
	[SerializeField] UILabel m_IDLabel;
	[SerializeField] UILabel m_LoginDateLabel;
	[SerializeField] UISprite m_Background;
	[SerializeField] UISprite m_LoginDateFrame;

	FriendInfo m_FriendInfo;
	public FriendInfo _FriendInfo{
		get{return m_FriendInfo;}
		set{
			m_FriendInfo = value;

			m_NameLabel.text = m_FriendInfo.inCharaName;
			m_LevelLabel.text = m_FriendInfo.inLevel.ToString();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName((int)m_FriendInfo.inJobNo);
			m_IDLabel.text = string.Format (StringTable.TrimDoubleQuotes (StringTable.GetStringTable(StringTable.TableData.GLOBALDATA_399)), m_FriendInfo.inCharaNo);

			// An online friend shows a dashed placeholder for the login date and the channel
			// prefixed with "ch". An offline friend shows the formatted last login time and a
			// table string in the online label.
			if (m_FriendInfo.inLogined) {
				m_LoginDateLabel.text = "-----";
				m_OnlineLabel.text = "ch" + m_FriendInfo.login_channel;
			} else {
				m_LoginDateLabel.text = GuildUtil.GetLastLoginTimeString(m_FriendInfo.login_date);
				m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.GLOBALDATA_395);
			}
		}
	}

	public void ChangeColor(bool isSelect){
		if (isSelect) {
			m_Background.spriteName = m_LoginDateFrame.spriteName = "windowFrameWhite" ;
			// Selected rows get a translucent green tint with alpha 80 of 255. Unselected rows go
			// back to opaque white, which leaves the sprite's own colors unchanged.
			m_Background.color = m_LoginDateFrame.color = new Color32((byte)84,(byte)255,(byte)0,(byte)80);
		}else {
			m_Background.spriteName = m_LoginDateFrame.spriteName = "windowFrameBlack" ;
			m_Background.color = m_LoginDateFrame.color = new Color32(255,255,255,255) ;
		}
	}
}
