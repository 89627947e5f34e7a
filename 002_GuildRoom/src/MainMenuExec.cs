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

	/// <summary>The status screen (as the level-up icon opens it).</summary>
	public void OnStatus()
	{
		StatusWindowManager.Create();
	}

	/// <summary>The status effects active on the character.</summary>
	public void OnStatusEffect()
	{
		UIManager.MainUIVisible = false;
		MyPageStatusEffectWindow.Create(res => UIManager.MainUIVisible = true);
	}

	/// <summary>The character's profile (it hides the main UI itself).</summary>
	public void OnProfile()
	{
		CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ProfileWindow/ProfileWindow").GetComponent<ProfileWindow>();
	}

	/// <summary>The character reset: its window asks, resets and closes through its window manager (the prefab's own).</summary>
	public void OnCharacterReset()
	{
		UIManager.MainUIVisible = false;
		WindowManager.Create(res => UIManager.MainUIVisible = true, "ui/CharacterResetWindow/CharacterResetWindow").gameObject.GetComponent<CharacterResetWindow>();
	}

	/// <summary>The skill menu, with the skill screen that its windows read.</summary>
	public void OnSkill()
	{
		UIManager.MainUIVisible = false;
		UnityEngine.GameObject manager = new UnityEngine.GameObject("SkillWindowManager");
		manager.AddComponent<SkillWindowManager>();
		SkillMenuWindow.Create(res =>
		{
			Destroy(manager);
			UIManager.MainUIVisible = true;
		});
	}

	/// <summary>The mail list.</summary>
	public void OnMail()
	{
		MailMenuWindow.Create();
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

	/// <summary>The help book: its released topics, each opened in the web view.</summary>
	public void OnHelp()
	{
		HelpBookManager.m_inst.Create();
	}

	/// <summary>The information window: the notices of the client's settings.</summary>
	public void OnInformation()
	{
		UIManager.MainUIVisible = false;
		InformationExec.Create(res => UIManager.MainUIVisible = true);
	}

	/// <summary>The debug menu (its panels draw on the GUI pass), where the settings allow debug: a development server.</summary>
	public void OnDebugMenu()
	{
		if (!GameSystemBase.isDevelopServer)
		{
			return;
		}
		CommonApi.CreateDebugMenu();
	}

	/// <summary>The inspection ranking: the players by their inspection, and one's own rank.</summary>
	public void OnInspectionRanking()
	{
		InspectionRanking.InspectionRankingWindow.Create();
	}

	/// <summary>The achievements: their categories, each category's list and an achievement's reward.</summary>
	public void OnAchievement()
	{
		AchievementCategoryMenu.Create();
	}
}
