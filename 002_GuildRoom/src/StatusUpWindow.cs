using UnityEngine;

public class StatusUpWindow : UiPanelControl
{
}
