using UnityEngine;

public class WvWFixedChatSelectWindow : UiPanelControl
{
}
