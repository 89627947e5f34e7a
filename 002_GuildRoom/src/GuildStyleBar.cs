/*
 * One guild style in the style list. InfoUpdate gives it its style and the object and method
 * that a click on it reports to (with the bar); SelectExec shows whether it is the selected one.
 */
using UnityEngine;

public class GuildStyleBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISlicedSprite m_Background;

	GameObject m_EventReceiver;
	string m_CallWhenSelected;

	public GuildStyleElement StyleElement { get; private set; }

	public void InfoUpdate(GameObject event_receiver, string call_when_selected, GuildStyleElement element)
	{
		m_EventReceiver = event_receiver;
		m_CallWhenSelected = call_when_selected;
		StyleElement = element;
		m_NameLabel.text = element != null ? element.style_description : string.Empty;
		SelectExec(false);
	}

	public void SelectExec(bool is_select)
	{
		m_Background.color = is_select ? SELECT_COLOR : Color.white;
	}

	void OnClick()
	{
		if (m_EventReceiver != null)
		{
			m_EventReceiver.SendMessage(m_CallWhenSelected, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
