using UnityEngine;

public class PvRoomPassInputWindow : UiPanelControl
{
}
