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

	/// <summary>The bag to throw items away from (job 20).</summary>
	public void OnItemDestroy()
	{
		IndividualItemDestroyBagWindow.Create(res => { });
	}

	/// <summary>The recycle point menu (job 20).</summary>
	public void OnRecyclePoint()
	{
		RecyclePoint.RecyclePointTopMenu.Create();
	}

	/// <summary>The crystal and element cases, opened from the menu (job 19).</summary>
	public void OnCase()
	{
		CaseSelectMenu.CreateMainMenu(null);
	}

	/// <summary>The pet windows (job 21).</summary>
	public void OnPet()
	{
		PetWindowManager.Create();
	}
}
