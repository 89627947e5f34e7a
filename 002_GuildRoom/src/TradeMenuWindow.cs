using UnityEngine;

public class TradeMenuWindow : UiPanelControl
{
}
