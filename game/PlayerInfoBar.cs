/*
 * One team member on the official PvP entry window: the member's name (MemberData), and a click
 * that sends the bar to the receiver's method given to SetInfo. width sets the bar's width.
 */
using UnityEngine;

public class PlayerInfoBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISprite m_Background;

	GameObject m_Receiver;
	string m_MethodName;

	public OfficialPvPteamMemberData? MemberData { get; private set; }

	public void SetInfo(GameObject receiver, string method_name, OfficialPvPteamMemberData data, float width)
	{
		m_Receiver = receiver;
		m_MethodName = method_name;
		MemberData = data;
		m_NameLabel.text = data.charName;
		m_Background.transform.localScale = new Vector3(width, m_Background.transform.localScale.y, 1f);
	}

	void OnClick()
	{
		if (m_Receiver != null)
		{
			m_Receiver.SendMessage(m_MethodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
