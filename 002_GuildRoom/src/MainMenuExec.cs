/*
 * Main menu. UIManagerKind names the party windows that the menu's UI manager keeps: the party
 * join request and the party accept.
 */
public class MainMenuExec : UiPanelControl
{
	public enum UIManagerKind
	{
		PARTY_JOIN,
		PARTY_ACCEPT,
	}
}
