/*
 * One guild style in the style list. InfoUpdate gives it its style and the object and method
 * that a click on it reports to (with the bar), and whether the guild can use it (greyed when
 * not) with its experience; SelectExec shows whether it is the selected one.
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
		m_NameLabel.text = GuildUtil.CreateGuildStyleDescription(element, null);
		SelectExec(false);
	}

	/// <summary>使えるか（enable_info）と経験値（status_info）も表示する。使えないスタイルは暗くする</summary>
	public void InfoUpdate(GameObject event_receiver, string call_when_selected, GuildStyleElement element, GuildStyleEnableInfo? enable_info, GuildStyleStatusInfo? status_info)
	{
		InfoUpdate(event_receiver, call_when_selected, element);
		EnableInfo = enable_info;
		StatusInfo = status_info;
		m_NameLabel.text = GuildUtil.CreateGuildStyleDescription(element, status_info);
		m_NameLabel.color = enable_info.HasValue ? Color.white : Color.gray;
	}

	public GuildStyleEnableInfo? EnableInfo { get; private set; }
	public GuildStyleStatusInfo? StatusInfo { get; private set; }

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
