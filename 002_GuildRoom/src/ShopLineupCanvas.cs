using UnityEngine;

public class ShopLineupCanvas : UiPanelControl
{
}
