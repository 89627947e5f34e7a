using UnityEngine;

public class TradePartnerContentWindow : UiPanelControl
{
}
