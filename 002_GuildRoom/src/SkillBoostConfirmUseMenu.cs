using UnityEngine;

public class SkillBoostConfirmUseMenu : UiPanelControl
{
}
