/*
 * Fills one row of a party recruitment list from the assigned accept info: the comment, the leader
 * name, and a key sprite when a password is set.
 */
using UnityEngine;

public class PartyRecruitingBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_CommentLabel;
	[SerializeField]
	private UILabel m_LeaderNameLabel;
	[SerializeField]
	private UISprite m_KeySprite;

	private PartyAcceptInfo m_AcceptInfo;
	public PartyAcceptInfo AcceptInfo {
		get { return (m_AcceptInfo); }
		set {
			m_AcceptInfo = value;
			m_CommentLabel.text = m_AcceptInfo.comment;
			// Example: channel 3 seen from channel 1 gives "comment(ch3)", while 0 or the current
			// channel adds nothing.
			if (m_AcceptInfo.channel_no > 0 && m_AcceptInfo.channel_no != NetManager.inst.channelNo) {
				m_CommentLabel.text += string.Format ("(ch{0})", m_AcceptInfo.channel_no);
			}
			m_LeaderNameLabel.text = m_AcceptInfo.leader_name;
			m_KeySprite.enabled = (m_AcceptInfo.password != string.Empty);
		}
	}

	void Awake()
	{
		m_KeySprite.enabled = false;
	}
}
