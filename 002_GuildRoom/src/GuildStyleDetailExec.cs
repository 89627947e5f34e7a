using UnityEngine;

public class GuildStyleDetailExec : UiPanelControl
{
}
