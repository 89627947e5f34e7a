using UnityEngine;

public class CopperCoinGashaYesNoWindow : UiPanelControl
{
}
