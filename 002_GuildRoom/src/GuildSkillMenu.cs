using UnityEngine;

public class GuildSkillMenu : UiPanelControl
{
}
