using UnityEngine;

public class TradeItemDetailWindow : UiPanelControl
{
}
