using UnityEngine;

public class EquipLvUnlimitWindow : UiPanelControl
{
}
