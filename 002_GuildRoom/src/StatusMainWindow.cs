using UnityEngine;

public class StatusMainWindow : UiPanelControl
{
}
