using UnityEngine;

public class ShopSellConfirmWindow : UiPanelControl
{
}
