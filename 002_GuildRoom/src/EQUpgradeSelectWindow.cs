using UnityEngine;

public class EQUpgradeSelectWindow : UiPanelControl
{
}
