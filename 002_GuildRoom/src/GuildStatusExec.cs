using UnityEngine;

public class GuildStatusExec : UiPanelControl
{
}
