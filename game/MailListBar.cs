/*
 * Renders one mail as a list row: assigning MailInfo fills the name label, the subject and up to
 * two status icons and makes the row clickable, while NotExist turns the row into an unclickable
 * placeholder. Mail in groups other than PARTY and SYSTEM gets a from prefix with unread,
 * protected and attachment icons; PARTY and SYSTEM mail gets a to prefix with failed or conserve
 * icons and never an attachment icon.
 */
using UnityEngine;

public class MailListBar : MonoBehaviour
{
	[SerializeField] private UILabel m_NameLabel = null;
	[SerializeField] private UILabel m_SubjectLabel = null;
	[SerializeField] private UISprite m_Icon1Sprite = null;
	[SerializeField] private UISprite m_Icon2Sprite = null;
	[SerializeField] private Collider m_Collider = null;

	MailInfo m_MailInfo;
	public MailInfo MailInfo
	{
		get
		{
			return m_MailInfo;
		}
		set
		{
			m_MailInfo = value;
			// Re-enabled on every assignment, undoing an earlier NotExist on a reused row.
			m_Collider.enabled = true;

			m_SubjectLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_SUBJECT_PREFIX)+ m_MailInfo.title;

			if(m_MailInfo.group != MailGroup.PARTY && m_MailInfo.group!=MailGroup.SYSTEM)
			{
				m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_FROM_PREFIX)+m_MailInfo.player_name;
				// Unread takes priority over the protected key icon, since both share the first
				// icon slot.
				if(!m_MailInfo.is_already_read)
				{
					m_Icon1Sprite.enabled = true;
					m_Icon1Sprite.spriteName = "MailIcon2";
				}
				else if(m_MailInfo.protected_flg)
				{
					m_Icon1Sprite.enabled = true;
					m_Icon1Sprite.spriteName = "key";
				}
				else
				{
					m_Icon1Sprite.enabled = false;
				}

				// The clip icon needs both a positive item number and a positive count.
				if(m_MailInfo.appended_item_no>0 && m_MailInfo.appended_item_count>0)
				{
					m_Icon2Sprite.enabled = true;
					m_Icon2Sprite.spriteName = "ClipIcon";
				}
				else
				{
					m_Icon2Sprite.enabled = false;
				}
			}
			else
			{
				// 送信
				if(m_MailInfo.group == MailGroup.PARTY)
				{
					m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_TO_PREFIX)+m_MailInfo.player_name;
				}
				else if(m_MailInfo.group == MailGroup.SYSTEM)
				{
					m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_TO_PREFIX) + StringTable.GetStringTable(StringTable.TableData.MAIL_SYSTEM_NAME);
				}

				// A failed mail shows the fail icon even when it is also marked conserve.
				if(m_MailInfo.is_failed)
				{
					m_Icon1Sprite.enabled = true;
					m_Icon1Sprite.spriteName = "FailIcon";
				}
				else if(m_MailInfo.is_conserve)
				{
					m_Icon1Sprite.enabled = true;
					m_Icon1Sprite.spriteName = "key";
				}
				else
				{
					m_Icon1Sprite.enabled = false;
				}
				m_Icon2Sprite.enabled = false;
			}
		}
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, MailInfo info)
	{	
		this.MailInfo = info;
		m_Collider.enabled = true;
	}

	public void NotExist()
	{
		m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_NOT_EXIST);
		m_SubjectLabel.text = string.Empty;
		m_Icon1Sprite.enabled = false;
		m_Icon2Sprite.enabled = false;
		// With the collider off, a placeholder row cannot receive clicks.
		m_Collider.enabled = false;
	}
}
