using UnityEngine;

public class SkillTypeSelectWindow : UiPanelControl
{
}
