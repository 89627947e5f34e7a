using UnityEngine;

public class WvWReturnLobbyWindow : UiPanelControl
{
}
