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

	/// <summary>Saying a line (RemarkWindow: the keyboard in the chosen chat type, or the whisper window).</summary>
	public void OnChat()
	{
		CommonUtilBase.StartCoroutine(Remark(new RemarkWindow()));
	}

	/// <summary>A whisper to a friend (RemarkWindow in the whisper type opens WisperChatExec); the chosen chat type is kept.</summary>
	public void OnWhisper()
	{
		CommonUtilBase.StartCoroutine(Whisper());
	}

	static System.Collections.IEnumerator Whisper()
	{
		var chat = GameSystem.inst.chatDatas;
		var type = chat.remarkType;
		chat.remarkType = ChatType.WHIS;
		yield return Remark(new RemarkWindow());
		chat.remarkType = type;
	}

	/// <summary>The chat log (DetailChatExec): the lines said and heard, filtered by chat type.</summary>
	public void OnChatLog()
	{
		CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/DetailChatWindow").GetComponent<DetailChatExec>();
	}

	/// <summary>The options (OptionWindowManager opens the option select window and the setting windows), as the title's option button opens them.</summary>
	public void OnOption()
	{
		((UnityEngine.GameObject)Instantiate(UnityEngine.Resources.Load("ui/OptionWindow/OptionWindowManager"))).GetComponent<OptionWindowManager>();
	}

	/// <summary>The emotions (EmotionMenuExec), registered on a shortcut; the window waits for the release check started here.</summary>
	public void OnEmotion()
	{
		CommonUtilBase.StartCoroutine(EmotionMenuExec.EmotionReleaseCheckTask());
		EmotionMenuExec.Create(res => { });
	}

	/// <summary>The voice chat settings (VoiceChatWindow): receiving, its volume and sending.</summary>
	public void OnVoiceChat()
	{
		VoiceChatWindow.Create();
	}

	/// <summary>Runs the remark window, which reads its keyboard each frame, until it is done (on the common
	/// coroutine object: the main menu is hidden while the whisper window is open).</summary>
	static System.Collections.IEnumerator Remark(RemarkWindow remark)
	{
		bool done = false;
		remark.StartWindow(() => done = true);
		while (!done)
		{
			remark.Update();
			yield return null;
		}
	}

	/// <summary>The bag to throw items away from.</summary>
	public void OnItemDestroy()
	{
		IndividualItemDestroyBagWindow.Create(res => { });
	}

	/// <summary>Item use: the bag's first item of use (kind 1), several at once (ItemMultiUseWindow), each one sent
	/// by the item use request as the shortcuts send it; an item of the gender change (its subkind) runs that change
	/// (ChangeGenderController) instead. With no such item nothing opens.</summary>
	public void OnItemUse()
	{
		CommonUtilBase.StartCoroutine(ItemUse());
	}

	static System.Collections.IEnumerator ItemUse()
	{
		InventoryListResponsePacket list = null;
		yield return CommonApi.GetInventoryItemListStart(res => list = res);
		foreach (var bag in list != null ? list.inBag : new InventoryListResponsePacket.Bag[0])
		{
			var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			if (item != null && item.itemKind == (int)ItemElementBase.NewItemKind.consume)
			{
				UIManager.MainUIVisible = false;
				ItemMultiUseWindow.Create(res => UIManager.MainUIVisible = true, UseItems, bag);
				yield break;
			}
		}
	}

	static System.Collections.IEnumerator UseItems(InventoryListResponsePacket.Bag bag, int count)
	{
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
		if (item.itemsubKind == ITEM_ITEMSUBKIND.GENDER_CHANGE)
		{
			bool closed = false;
			ChangeGender.ChangeGenderController.Create(changed => closed = true, item, bag.itemUniqueNo);
			while (!closed)
			{
				yield return null;
			}
			yield break;
		}
		for (int i = 0; i < count; i++)
		{
			InventoryUseResponsePacket response = null;
			yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(res => response = res, new InventoryUseRequestPacket(bag.itemUniqueNo));
			if (response == null || response.inResult != InventoryUseResponsePacket.Result.OK)
			{
				yield break;
			}
		}
	}

	/// <summary>The recycle point menu.</summary>
	public void OnRecyclePoint()
	{
		RecyclePoint.RecyclePointTopMenu.Create().GetComponent<RecyclePoint.RecyclePointTopMenu>();
	}

	/// <summary>The crystal and element cases, opened from the menu.</summary>
	public void OnCase()
	{
		CaseSelectMenu.CreateMainMenu(null);
	}

	/// <summary>The equipment: the bag's weapons and clothing, each put on, or taken off when worn
	/// (EquipSetPartsController); the main UI comes back once it is closed.</summary>
	public void OnEquip()
	{
		UIManager.MainUIVisible = false;
		UIManager.inst.StartCoroutine(ShowMainUIWhenGone(EquipSetPartsController.Create().gameObject));
	}

	/// <summary>The pet windows: the main UI is hidden, and comes back once they are closed.</summary>
	public void OnPet()
	{
		UIManager.MainUIVisible = false;
		UIManager.inst.StartCoroutine(ShowMainUIWhenGone(PetWindowManager.Create().gameObject));
	}

	static System.Collections.IEnumerator ShowMainUIWhenGone(UnityEngine.GameObject window)
	{
		while (window != null)
		{
			yield return null;
		}
		UIManager.MainUIVisible = true;
	}

	/// <summary>The pet collection: the pets one has had, and those still to find.</summary>
	public void OnPetCollection()
	{
		PetCollectionMenu.Create();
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

	/// <summary>The collect book of one's own character: its categories and their registered items.</summary>
	public void OnCollectBook()
	{
		CollectBookMenuManager.Open(NetManager.inst.mainPlayer.playerNo);
	}

	/// <summary>The mob book: the mobs by field, race and element, named once defeated.</summary>
	public void OnMobBook()
	{
		UIManager.MainUIVisible = false;
		new MobBook.UIFactory(new MobBook.OperationFactory(), () => UIManager.MainUIVisible = true).Start();
	}

	/// <summary>The fixed chat messages (three sets of bars: a message and a stamp each), kept when it closes.</summary>
	public void OnFixedChatSetting()
	{
		UIManager.MainUIVisible = false;
		OptionChatSettingInputWindow.Create(() => UIManager.MainUIVisible = true);
	}

	/// <summary>The unit campaigns (UnitCampaignData): a bar shows its campaign. Apply and the URL button send nothing:
	/// the first commit holds no request for them.</summary>
	public void OnUnitCampaign()
	{
		UIManager.MainUIVisible = false;
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/UnitCampaign/UnitCampaignWindow").GetComponent<UnitCampaignWindow>();
		window.onClickBar = window.SetDetailElement;
		window.onClickApply = () => { };
		window.onClickUrl = () => { };
		window.onClickClose = () =>
		{
			Destroy(window.gameObject);
			UIManager.MainUIVisible = true;
		};
		var campaigns = GlobalResources.GLOBAL_RESOURCES.unitCampaignData.elements;
		window.SetElements(System.Array.ConvertAll(campaigns, e => new UnitCampaignControl.UnitCampaignBarData { element = e }));
		window.SetFocus();
	}

	/// <summary>The rescue board: the rooms of quests one has taken or cleared that ask for help (the main UI hides
	/// while it is open, as its main screen button does).</summary>
	public void OnRescueBoard()
	{
		UIManager.MainUIVisible = false;
		RescueBoard.Ctrl.RescueBoardController.Create(() => UIManager.MainUIVisible = true);
	}

	/// <summary>The guilds that apply to the siege alliance that one's guild made: each accepted or refused.</summary>
	public void OnSiegeAllianceApply()
	{
		UIManager.MainUIVisible = false;
		SiegeAllianceGuildApplyWindow.Create(res => UIManager.MainUIVisible = true);
	}

	/// <summary>One's guild in its siege alliance: its members, and taking it out of the alliance (with no guild: says so).</summary>
	public void OnSiegeAllianceInfo()
	{
		UIManager.inst.StartCoroutine(SiegeAllianceInfo());
	}

	static System.Collections.IEnumerator SiegeAllianceInfo()
	{
		var alliance = default(AllianceData);
		yield return CommonApi.SiegeGetAllianceInfo(info => alliance = info);
		UIManager.MainUIVisible = false;
		if (alliance.guild_no == 0)
		{
			// a character with no guild has no guild in an alliance to show
			OkWindowExec.Create(res => UIManager.MainUIVisible = true, StringTable.GetStringTable(StringTable.TableData.GST_GUILD_DISMISSED_LINE1), StringTable.GetStringTable(StringTable.TableData.GST_GUILD_DISMISSED_LINE2));
			yield break;
		}
		SiegeAllianceGuildInfoWindow.Create(res => UIManager.MainUIVisible = true, alliance.guild_no, alliance.alli_no);
	}
}
