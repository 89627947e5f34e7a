using UnityEngine;

public class CreateSkillMaterialSelectWindow : UiPanelControl
{
}
