using UnityEngine;

public class WarehouseDepositWindow : UiPanelControl
{
}
