using UnityEngine;

public class WarehouseDrawerWindow : UiPanelControl
{
}
