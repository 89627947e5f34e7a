using UnityEngine;

public class GuildProfileExec : UiPanelControl
{
}
