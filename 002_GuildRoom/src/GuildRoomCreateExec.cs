using UnityEngine;

public class GuildRoomCreateExec : UiPanelControl
{
}
