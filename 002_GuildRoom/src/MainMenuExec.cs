/*
 * Main menu of the field's main UI (MainUI._mainMenu): one button per window that the player opens
 * themselves (each a public method below, pressed by its button; a manager prefab is asked for its
 * component, which it holds). UIManagerKind names the party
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

	/// <summary>The party menu: recruiting parties and recruiting, or the party's members.</summary>
	public void OnParty()
	{
		PartyWindowManager.Create().GetComponent<PartyWindowManager>();
	}

	/// <summary>The party join button (PARTY_JOIN): joins a recruiting party.</summary>
	public void OnPartyJoin()
	{
		PartyEasyJoinManager.Create().GetComponent<PartyEasyJoinManager>();
	}

	/// <summary>The party accept button (PARTY_ACCEPT): starts or stops recruiting.</summary>
	public void OnPartyAccept()
	{
		PartyEasyAcceptManager.Create().GetComponent<PartyEasyAcceptManager>();
	}
}
