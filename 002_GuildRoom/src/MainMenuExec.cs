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

	/// <summary>The friend list.</summary>
	public void OnFriend()
	{
		FriendManager.m_inst.Create();
	}

	/// <summary>The mail list.</summary>
	public void OnMail()
	{
		MailMenuWindow.Create();
	}
}
