using UnityEngine;

public class WvWLogoutWindow : UiPanelControl
{
}
