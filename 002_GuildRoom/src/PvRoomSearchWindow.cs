using UnityEngine;

public class PvRoomSearchWindow : UiPanelControl
{
}
