using UnityEngine;

public class SkillSelectWindow : UiPanelControl
{
}
