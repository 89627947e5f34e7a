using UnityEngine;

public class PvRoomDetailWindow : UiPanelControl
{
}
