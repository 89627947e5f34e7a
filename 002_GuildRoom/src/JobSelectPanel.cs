using UnityEngine;

public class JobSelectPanel : UiPanelControl
{
}
