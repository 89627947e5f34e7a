using UnityEngine;

public class ChatLogMenuWindow : UiPanelControl
{
}
