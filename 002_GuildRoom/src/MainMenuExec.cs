/*
 * Main menu of the field's main UI (MainUI._mainMenu): one button per window that the player opens
 * themselves (each a public method below, pressed by its button). UIManagerKind names the party
 * windows that the menu's UI manager keeps: the party join request and the party accept.
 */
public class MainMenuExec : UiPanelControl
{
	public enum UIManagerKind
	{
		PARTY_JOIN,
		PARTY_ACCEPT,
	}

	/// <summary>The guild menu: info, members, status, level up (GuildMenuExec).</summary>
	public void OnGuild()
	{
		GuildManager.m_inst.GuildMenuCreate();
	}

	/// <summary>The guild board: recommended guilds, search and recruiting (GuildBoardMenu).</summary>
	public void OnGuildBoard()
	{
		GuildManager.m_inst.GuildBoardMenuCreate();
	}
}
