using UnityEngine;

public class RoomMemberListExec : UiPanelControl
{
}
