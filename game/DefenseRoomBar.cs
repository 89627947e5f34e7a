/*
 * One room of the defense top window's room list: the room (element; null hides its text) and a
 * click that raises onClick with it. SetNonLabel makes it the "no room" row.
 */
using UnityEngine;

public class DefenseRoomBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_Label;

	PvpRoomInfo? m_Element;
	readonly DefenseTopWindow.RoomClickEvent m_OnClick = new DefenseTopWindow.RoomClickEvent();

	public DefenseTopWindow.RoomClickEvent onClick { get { return m_OnClick; } }

	public PvpRoomInfo? element
	{
		get { return m_Element; }
		set
		{
			m_Element = value;
			m_Label.text = value.HasValue ? value.Value.current_join + "/" + value.Value.maximum_join + " " + value.Value.comment : string.Empty;
		}
	}

	/// <summary>部屋が無い時の表示</summary>
	public void SetNonLabel()
	{
		m_Element = null;
		m_Label.text = StringTable.GetStringTable(StringTable.TableData.ITEM_NONE);
	}

	void OnClick()
	{
		if (m_Element.HasValue)
		{
			m_OnClick.Invoke(m_Element.Value);
		}
	}
}
