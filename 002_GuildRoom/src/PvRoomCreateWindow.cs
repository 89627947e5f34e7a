using UnityEngine;

public class PvRoomCreateWindow : UiPanelControl
{
}
