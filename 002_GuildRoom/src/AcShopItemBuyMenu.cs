using UnityEngine;

public class AcShopItemBuyMenu : UiPanelControl
{
}
