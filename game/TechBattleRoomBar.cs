/*
 * One room of the tech battle room list: the room (RoomInfo, null for the "no room" row) and its
 * battle's level limit from the tech battle data.
 */
using UnityEngine;

public class TechBattleRoomBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_InfoLabel;

	public PvpRoomInfo? RoomInfo { get; private set; }

	public void SetInfo(PvpRoomInfo? room, TechnicalBattleElement element)
	{
		RoomInfo = room;
		m_NameLabel.text = element != null ? "Lv" + element.lv_limit : string.Empty;
		m_InfoLabel.text = room.HasValue ? room.Value.current_join + "/" + room.Value.maximum_join + " " + room.Value.comment : string.Empty;
	}
}
