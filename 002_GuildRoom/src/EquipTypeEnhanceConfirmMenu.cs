using UnityEngine;

public class EquipTypeEnhanceConfirmMenu : UiPanelControl
{
}
