using UnityEngine;

public class BlackListDetailWindow : UiPanelControl
{
}
