using UnityEngine;

public class PvRoomCountResultWindow : UiPanelControl
{
}
