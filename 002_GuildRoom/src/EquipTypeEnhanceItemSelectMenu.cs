using UnityEngine;

public class EquipTypeEnhanceItemSelectMenu : UiPanelControl
{
}
