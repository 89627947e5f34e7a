using UnityEngine;

public class EQUpgradeResultWindow : UiPanelControl
{
}
