/*
 * Static helpers on CommonApi, grouped by feature, that mostly wrap one server exchange each: they
 * send a request packet or named command, wait in the returned coroutine, and pass the response or
 * a field of it to the caller's callback. A second group reads local option flags from
 * PlayerPrefs, writing each flag's default the first time it is read so later reads are stable.
 * The shortcut-page helpers combine the two: they fetch course info from the server, look up page
 * limits in the shared const table, and clamp the saved page counts. The remaining helpers are
 * pure calculations: fitting player names to a label, rental cost, remaining-time text and preview
 * shader swapping.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

 
public partial class CommonApi : CommonUtil
{
    #region アイテム

    /// <summary>
    /// Requests one item's status and hands the whole response to dst; unlike the other wrappers it
    /// uses the trapping exchange with a match test.
    /// </summary>
    public static UnityEngine.Coroutine GetItemStatusStart(System.Action<GetItemStatusResponse> dst, long item_uid)
	{
		// The second delegate is the match test passed to ExchangePacketWithTrap and returns true
		// only for a response whose item_uid equals the requested one, so a status reply for
		// another item does not complete this call.
		return NetManager.inst.ExchangePacketWithTrap(
			delegate (GetItemStatusResponse obj)
			{
				dst(obj);
			},
			new GetItemStatusRequest(item_uid),
			delegate (GetItemStatusResponse obj)
			{
				return (obj.item_uid == item_uid);
			}
		);
	}

    /// <summary>
    /// Sends the target item, cost item and three stacks of material items in one request and
    /// reports both the server result code and the response's sucess flag to dst.
    /// </summary>
    public static UnityEngine.Coroutine BuildArosalStart(System.Action<ServerApiResult, bool> dst, long tgt_item_uid, long cost_item_uid, AmountStackInfo[] oab_itemS, AmountStackInfo[] stone_itemS, AmountStackInfo[] spc_itemS)
	{
		return NetManager.inst.ExchangePacket<BuildArosalResponse>(
			delegate(BuildArosalResponse obj)
			{
				dst(obj.result, obj.sucess);
			},
			new BuildArosalRequest(tgt_item_uid, cost_item_uid, oab_itemS, stone_itemS, spc_itemS)
		);
	}

	/// <summary>
	/// Runs one gacha draw for gacha_no, with do_set passed through unchanged, and hands the whole
	/// response to dst.
	/// </summary>
	public static UnityEngine.Coroutine GameGachaDoStart(System.Action<GameGachaDoResponse> dst, int gacha_no, bool do_set) {
		return NetManager.inst.ExchangePacket<GameGachaDoResponse>(
			delegate (GameGachaDoResponse obj) {
				dst(obj);
			},
			new GameGachaDoRequest(gacha_no, do_set)
		);
	}

	/// <summary>
	/// 抽選対象アイテムのリストを返す
	/// </summary>
	// 返す格納物がint[]のため廃止
	[Obsolete]
	public static UnityEngine.Coroutine GameGachaListLineupStart(System.Action<int[]> dst, int gacha_no) {
		// Reduces each lineup entry to its item_no, keeping server order, so an empty lineup
		// yields an empty array rather than null.
		return NetManager.inst.ExchangePacket<GameGachaListLineupResponse>(
			delegate (GameGachaListLineupResponse obj) {
				// ID配列の生成
				int[] itemNos = new int [obj.dataS.Length];
				for (int i = 0; i < itemNos.Length; i++) {
					itemNos[i] = obj.dataS[i].item_no;
				}
				// コールバック
				dst(itemNos);
			},
			new GameGachaListRequest(gacha_no)
		);
	}

	/// <summary>
	/// Same request as the obsolete variant but passes the full LineupData array through without
	/// projecting it.
	/// </summary>
	public static UnityEngine.Coroutine GameGachaListLineupStart_New(System.Action<GameGachaListLineupResponse.LineupData[]> dst, int gacha_no) {
		return NetManager.inst.ExchangePacket<GameGachaListLineupResponse>(
			delegate (GameGachaListLineupResponse obj)
			{
				dst(obj.dataS);
			},
			new GameGachaListRequest(gacha_no)
		);
	}

	#endregion

	#region ギルドチャット
	/// <summary>
	/// Uses the named-command channel rather than a packet: the first string in the reply is parsed
	/// as an int and cast to ServerApiResult, so a non-numeric first field makes int.Parse throw
	/// before dst runs.
	/// </summary>
	public static UnityEngine.Coroutine GetRecentChatLog(System.Action<ServerApiResult> dst, long last_history_no) {
		return GameCommandApi.CallCommand(
			delegate (string[] res) {
				dst((ServerApiResult)int.Parse(res[0]));
			},
			"GetRecentChatLog", new object[] { last_history_no }
		);
	}
	#endregion

	#region アイテム強化
    /// <summary>
    /// Asks the server to apply enhancement type enhanceTypeID to the item with this unique id and
    /// reports only the result code.
    /// </summary>
    public static UnityEngine.Coroutine ItemTypeEnhances(System.Action<ServerApiResult> dst, long targetItemUniqueID, int enhanceTypeID)
    {
        return NetManager.inst.ExchangePacket<ItemTypeEnhancesResponse>(
            delegate(ItemTypeEnhancesResponse obj) {
                dst(obj.result);
            },
            new ItemTypeEnhancesRequest(targetItemUniqueID, enhanceTypeID)
        );
    }
    #endregion

	#region ショートカットページ

	/// <summary>
	/// Coroutine that works out how many shortcut pages the account may use: logs in if needed,
	/// refreshes course info, then picks the course or default limit.
	/// </summary>
	public static IEnumerator GetShortcutPageMax(System.Action<int> dst, MonoBehaviour parent)
	{
		// Remembered so EndAuth further down runs only when this coroutine started the auth itself
		// and never ends a session someone else opened.
		bool needLogin = !NetManager.inst.isAuthLogin;
		if (needLogin)
		{
			yield return NetManager.inst.StartAuth();
		}

		// Course info is refreshed and fully awaited first because the course check below reads
		// AccountInfo.inst.user_course_types.
		yield return parent.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((bool obj) => { }, parent));

		// Starts from the built-in default so dst still receives a valid count if the callback
		// below does not assign one.
		int shortcutPageMax = (int)GameConstants.eConstDefineValue.ShortcutPageMax.Default;

		yield return MyPageCourseInfo.GetEnableCourseType_1Day((int ret) =>
		{
			// The const table, when it has a ShortcutPageMax row, overrides both built-in limits;
			// the row holds the default and course limits at separate indexes.
			var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShortcutPageMax");
			int default_sc_max = (int)GameConstants.eConstDefineValue.ShortcutPageMax.Default;
			int course_sc_max = (int)GameConstants.eConstDefineValue.ShortcutPageMax.Course;
			if (constElement != null)
			{
				default_sc_max = int.Parse(constElement.value[(int)GameConstants.eConstDefineValueIndex.ShortcutPageMax.Default]);
				course_sc_max = int.Parse(constElement.value[(int)GameConstants.eConstDefineValueIndex.ShortcutPageMax.Course]);
			}
			// Any account that passes IsCouseType_All_ for the returned course type gets the
			// course limit; every other case gets the default limit.
			if (MyPageCourseInfo.IsCouseType_All_(ret)) 
			{
				shortcutPageMax = course_sc_max;
			}
			else 
			{
				shortcutPageMax = default_sc_max;
			}
		}, AccountInfo.inst.user_course_types);
		if (needLogin)
		{
			NetManager.inst.EndAuth();
		}

		dst(shortcutPageMax);

		yield break;
	}

	/// <summary>
	/// Unlike most loaders below, the On default is only the fallback of GetInt and is not written
	/// back to PlayerPrefs.
	/// </summary>
	public static bool LoadSleepStop()
    {
        return PlayerPrefs.GetInt("OptionControlSleepStop", (int)GameConstants.eOptionCtrlSleepStop.On) == (int)GameConstants.eOptionCtrlSleepStop.On;
    }

    /// <summary>
    /// Reads the saved normal shortcut page count, seeding it from the const table or the built-in
    /// default on first use.
    /// </summary>
    public static int LoadShortcutPage()
    {
        int shortcutPage = PlayerPrefs.GetInt("OptionControlShortcutPage");
        // A stored 0 is treated the same as a missing key, because GetInt without a fallback
        // returns 0 for both; a saved value of 0 is therefore replaced by the default on the next
        // read.
        if (shortcutPage == default)
        {
			var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShortcutPageMax");
			shortcutPage = constElement != null ? int.Parse(constElement.value[(int)GameConstants.eConstDefineValueIndex.ShortcutPageMax.Default]) : (int)GameConstants.eConstDefineValue.ShortcutPageMax.Default;
			PlayerPrefs.SetInt("OptionControlShortcutPage", shortcutPage);
        }
        return shortcutPage;
    }

	/// <summary>
	/// Same logic as LoadShortcutPage but for the emotion shortcut page count, which has its own
	/// key and is clamped separately.
	/// </summary>
	public static int LoadEmotionShortcutPage()
    {
        int shortcutPage = PlayerPrefs.GetInt("OptionControlEmotionShortcutPage");
        if (shortcutPage == default)
        {
			var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShortcutPageMax");
			shortcutPage = constElement != null ? int.Parse(constElement.value[(int)GameConstants.eConstDefineValueIndex.ShortcutPageMax.Default]) : (int)GameConstants.eConstDefineValue.ShortcutPageMax.Default;
			PlayerPrefs.SetInt("OptionControlEmotionShortcutPage", shortcutPage);
        }
        return shortcutPage;
    }

	/// <summary>
	/// Runs GetShortcutPageMax on parent and then lowers both saved page counts to the new maximum
	/// when they exceed it; counts are never raised here.
	/// </summary>
	public static UnityEngine.Coroutine UpdateShortcutPageMax(System.Action<int> dst, MonoBehaviour parent)
	{
		return parent.StartCoroutine(CommonApi.GetShortcutPageMax((int ret) =>
		{
			int shortcutPage = LoadShortcutPage();
			// For example a maximum of 3 with a saved count of 5 saves 3 and pushes it to a live
			// ShortCutManager; a saved count of 2 is left as is.
			if (ret < shortcutPage)
			{
				shortcutPage = ret;
				PlayerPrefs.SetInt("OptionControlShortcutPage", shortcutPage);
				// The manager may not exist yet, for instance outside the field; the saved value
				// is still updated so it is picked up on the next read.
				if (ShortCutManager.m_inst != null) {
					ShortCutManager.m_inst.NormalShortCutPageMax = shortcutPage;
				}
			}
			int emoshortcutPage = LoadEmotionShortcutPage();
			if (ret < emoshortcutPage)
			{
				emoshortcutPage = ret;
				PlayerPrefs.SetInt("OptionControlEmotionShortcutPage", emoshortcutPage);
				if (ShortCutManager.m_inst != null) {
					ShortCutManager.m_inst.EmoShortCutPageMax = emoshortcutPage;
				}
			}
			// Only the normal page count is reported back; the clamped emotion count is written to
			// PlayerPrefs and the manager only.
			dst(shortcutPage);
		}, parent));
	}

	#endregion

    /// <summary>
    /// Like the other flag loaders below, writes the On value when the key is missing, then returns
    /// whether the stored int equals On.
    /// </summary>
    public static bool LoadEmotionShortcutIconEnable()//感情のショートカットアイコン表示
    {
        string key = "OptionControlEmotionShortcutIconEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eConstDefineValue.Emo_SC.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eConstDefineValue.Emo_SC.On);
        return enable;
    }

	public static bool LoadQuestAcceptIconEnable()//クエストのショートカットアイコン表示
    {
        string key = "OptionControlQuestAcceptIconEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eConstDefineValue.Quest_SC.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eConstDefineValue.Quest_SC.On);
        return enable;
    }

	public static bool LoadHomeReturnIconEnable()//Home帰還のショートカットアイコン表示
    {
        string key = "OptionControlHomeReturnIconEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eConstDefineValue.HomeReturn_SC.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eConstDefineValue.HomeReturn_SC.On);
        return enable;
    }

    /// <summary>
    /// Asks the server for the main player's own profile and reports its release_enabled flag; dst
    /// gets false if the profile callback never assigns a value.
    /// </summary>
    public static IEnumerator LoadProfileInspectionReleaseEnable(System.Action<bool> dst)//プロフィール公開設定
    {
        bool isRelease = false;
        yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo profile) => {
            isRelease = profile.release_enabled;
        }, NetManager.inst.mainPlayer.playerNo);
        dst.Invoke(isRelease);
        yield break;
    }

    /// <summary>
    /// The key also carries the name display setting; the stored int is compared with the life bar
    /// On value.
    /// </summary>
    public static bool LoadMyLifeBarEnable()//自分のライフバー表示
    {
        string key = "OptionControlMyLifeBarAndNameEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eMyLifeBarControl.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eMyLifeBarControl.On);
        return enable;
    }

	public static bool LoadLifeBarIconEnable()//ライフバーのアイコン表示
	{
        string key = "OptionControlLifeBarIconEnbale";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionCtrlLifeBarIcon.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionCtrlLifeBarIcon.On);
        return enable;
	}

	public static bool LoadStampIconEnable()//スタンプON/OFFのアイコン表示
	{
        string key = "OptionControlStampIconEnbale";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionCtrlStampIcon.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionCtrlStampIcon.On);
        return enable;
	}

	public static bool LoadPartyBarEnable()//パーティ表示
	{
		string key = "OptionControlPartyBarEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlPartyBarState.Visible_On);
		}

		bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlPartyBarState.Visible_On);
		return enable;
	}

	public static bool LoadShowDropEnable()//アイテムドロップ表示
	{
		string key = "OptionControlShowDropEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			// Unlike most flags here this one defaults to Off, so the first read returns false.
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlShowDrop.Off);
		}

		bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlShowDrop.On);
		return enable;
	}

	public static bool LoadUserRaidNotifyEnable()//ユーザーレイド出現通知
	{
		string key = "OptionControlUserRaidNotifyEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlUserRaidNotify.On);
		}

		bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlUserRaidNotify.On);
		return enable;
	}

	public static bool LoadGuerrillaQuestNotifyEnable()//ゲリラクエスト出現通知
	{
		string key = "OptionControlGuerrillaQuestNotifyEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlGuerrillaQuestNotify.On);
		}

		bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlGuerrillaQuestNotify.On);
		return enable;
	}

	public static bool LoadSiegeNotifyEnable()//攻城戦出現通知
	{
		string key = "OptionControlSiegeNotifyEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlSiegeNotify.On);
		}

		bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlSiegeNotify.On);
		return enable;
	}

	/// <summary>
	/// Returns the stored receive type as a raw int instead of a bool, so callers compare it
	/// against the eOptionControlPushNotifyType values themselves.
	/// </summary>
	public static int LoadUserPushNotifyReceiveType()
    {
        string key = "OptionControlPushNotifyReceiveType";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlPushNotifyType.Default); //初期値はオール
        }
 
        return PlayerPrefs.GetInt(key);
    }

	public static bool LoadInspectionDispEnable()//検証ウィンドウ表示
	{
        string key = "OptionControlInspectionDispEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlInspection.On);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlInspection.On);
        return enable;
	}

	/// <summary>
	/// Defaults to off, so screenshots leave NPC and monster names hidden until the user enables
	/// it.
	/// </summary>
	public static bool LoadScreenshotNPCMonsterNameEnable()//スクリーンショット作成時にNPCとモンスター名を表示を行うか
	{
		string key = "OptionControlScreenshotNPCMonsterNameEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlScreenshotNPCMonsterName.off);
		}

		return PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlScreenshotNPCMonsterName.on;
	}

	public static bool LoadScreenshotLogEnable()//ログON/OFFボタン
	{
		string key = "OptionControlScreenshotLogEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
			PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlScreenShot.on);
		}

		return PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlScreenShot.on;
	}

	public static bool LoadScreenshotShutterSoundEnable()//シャッター音を鳴らすか
	{
		string key = "OptionControlScreenshotShutterSoundEnable";

		if (PlayerPrefs.HasKey(key) == false)
		{
            // Shares the screenshot enum with the log flag but keeps its own key, so the two
            // switches are stored independently.
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlScreenShot.on);
		}

		return PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlScreenShot.on;
	}

	/// <summary>
	/// The missing key is seeded with the Default member but the result is compared with On, so the
	/// first read is true only if those two members hold the same value.
	/// </summary>
	public static bool LoadBlackListDispSettingEnable()//ブラックリスト解除表示
	{
        string key = "OptionControlBlackListDispSettingEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key,(int)GameConstants.eOptionControlBlackListDisp.Default);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlBlackListDisp.On);
        return enable;
	}

	/// <summary>
	/// Same seeding as the black list flag: Default is written and On is tested.
	/// </summary>
	public static bool LoadGuideLineDipsEnable()//ガイドラインパネル表示
	{
        string key = "OptionControlGuideLineDipsEnable";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlGuidelineDisp.Default);
        }
 
        bool enable = (PlayerPrefs.GetInt(key) == (int)GameConstants.eOptionControlGuidelineDisp.On);
        return enable;
	}

	/// <summary>
	/// Returns the raw stored state so callers can tell first and later visits apart by comparing
	/// against the salon enum.
	/// </summary>
	public static int LoadSalonIsFirst()//サロンに初めて訪れたかチェックする設定
	{
        string key = "HairSalonIsFirst";
 
        if (PlayerPrefs.HasKey(key) == false)
        {
            PlayerPrefs.SetInt(key, (int)GameConstants.eOptionControlSalonIsFirst.Default);
        }
 
        return PlayerPrefs.GetInt(key);
	}

	/// <summary>
	/// Each player gets its own key by appending the player number, e.g. player 12 uses
	/// LastLoginedServer-12.
	/// </summary>
	public static void SaveLastLoginServer(int playerNo, int serverGroupNo)
	{
		var key = "LastLoginedServer-" + playerNo;
		PlayerPrefs.SetInt(key, serverGroupNo);
	}

	/// <summary>
	/// Does not write defaultNo back, so an unsaved player keeps getting whatever default the
	/// caller supplies.
	/// </summary>
	public static int LoadLastLoginServer(int playerNo, int defaultNo)
	{
		var key = "LastLoginedServer-" + playerNo;
		return PlayerPrefs.GetInt(key, defaultNo);
	}

	public static void SaveLastLoginChannel(int playerNo, int channelNo)
	{
		var key = "LastLoginedChannel-" + playerNo;
		PlayerPrefs.SetInt(key, channelNo);
	}

	public static int LoadLastLoginChannel(int playerNo, int defaultNo)
	{
		var key = "LastLoginedChannel-" + playerNo;
		return PlayerPrefs.GetInt(key, defaultNo);
	}

	/// <summary>
	/// The fallback is 0 unless the caller passes another value; nothing is stored on a miss.
	/// </summary>
	public static int LoadLastLoginField(int playerNo, int defaultNo = 0)
	{
		var key = "LastLoginedField-" + playerNo;
		return PlayerPrefs.GetInt(key, defaultNo);
	}

	public static void SaveLastLoginField(int playerNo, int fieldNo)
	{
		var key = "LastLoginedField-" + playerNo;
		PlayerPrefs.SetInt(key, fieldNo);
	}

	/**
	 * スキルブーストの設定を取得
	 */
	public static int LoadSkillBoostSetting() {
		// On first read every skill boost option is enabled and that value is persisted; later
		// reads return whatever SetSkillBoostSetting last wrote.
		var key = "SkillBoostSetting";

		if (PlayerPrefs.HasKey(key) == false) {
			//初期は全て取得可能
			PlayerPrefs.SetInt(key,(int)GameConstants.eOptionControlSkillBoostSettingFlag.All);
		}

		return PlayerPrefs.GetInt(key);
	}

	/**
	 * スキルブーストの設定を保存
	 */
	public static void SetSkillBoostSetting(int settingID) {
		// Stores the value as given, with no check that it is a valid flag combination.
		PlayerPrefs.SetInt("SkillBoostSetting", settingID);
	}

	/// <summary>
	/// Sends an argument-free reset request and reports only the result code.
	/// </summary>
	public static UnityEngine.Coroutine EventCharacterReset(System.Action<ServerApiResult> dst) {
		return NetManager.inst.ExchangePacket<EventCharacterResetResponse>(
			delegate (EventCharacterResetResponse obj)
			{
				dst(obj.result);
			},
			new EventCharacterResetRequest());
	}

	/// <summary>
	/// アバター更新(最低限の装備をしていない場合は更新しない)
	/// </summary>
	public static IEnumerator UpdatePlayerAvater(System.Action dst)
	{
		// Without a player controller there is no avatar to update, so the coroutine ends without
		// calling dst.
		if (PlayerController.inst == null)
		{
			yield break;
		}

		// Both lists start as null and stay null unless their callbacks run; they are handed to
		// SetAvatarTask as they are.
		EquipListResponsePacket equip_response = null;
		InventoryListResponsePacket.Bag[] bag_items = null;

		// 装備リスト
		yield return CommonApi.GetEquipList(
			delegate(EquipListResponsePacket list) {
				equip_response = list;
			}
		);

		// バッグアイテムリスト
		yield return CommonApi.GetInventoryItemListStart(
			delegate(InventoryListResponsePacket list) {
				bag_items = list.inBag;
			}
		);

		// 着せ替えに反映
		yield return PlayerController.inst.StartCoroutine(
			AvatarUtil.SetAvatarTask(PlayerController.inst, equip_response, bag_items)
		);

		dst();
	}

    #region 共通ウィンドウ

    /// <summary>
    /// Each call builds a new director and lets it assemble a window from the builder; this method
    /// holds no window state itself.
    /// </summary>
    public static ICommonWindow CreateCommonWindow(ICommonWindowBuilder builder)
    {
        CommonWindowDirector _director = new CommonWindowDirector();
        ICommonWindow window = _director.Create(builder);
        return window;
    }

    #endregion

	#region クリスタルケース

	/// <summary>
	/// Moves amount units of an item from src_inventory into the crystal case, paying with
	/// cost_item_uid, and reports only the result code.
	/// </summary>
	public static UnityEngine.Coroutine CrystalCaseCrystallizeStart(System.Action<ServerApiResult>dst, long item_uid, int amount, InventoryType src_inventory, long cost_item_uid)
	{
		return NetManager.inst.ExchangePacket<CrystalCaseCrystallizeResponse>(
			delegate (CrystalCaseCrystallizeResponse obj) {
				dst(obj.result);
			},
			new CrystalCaseCrystallizeRequest(item_uid, amount, src_inventory, cost_item_uid)
		);
	}

	/// <summary>
	/// クリスタル化解除
	/// 結晶化済みアイテムを復元してインベントリに戻す
	/// </summary>
	/// <param name="dst">callback</param>
	/// <param name="item_uid">アイテムUID</param>
	/// <param name="amount">解除する数量</param>
	/// <param name="dst_inventory">復元先インベントリのタイプ</param>
	/// <returns></returns>
	public static UnityEngine.Coroutine CrystalCaseRestoreStart(System.Action<ServerApiResult> dst, long item_uid, int amount, InventoryType dst_inventory, long cost_item_uid)
	{
		return NetManager.inst.ExchangePacket<CrystalCaseRestoreResponse>(
			delegate (CrystalCaseRestoreResponse obj) {
				dst(obj.result);
			},
			new CrystalCaseRestoreRequest(item_uid, amount, dst_inventory, cost_item_uid)
		);
	}

	/// <summary>
	/// クリスタルケース内のアイテム情報を取得する
	/// </summary>
	/// <param name="dst">callback</param>
	/// <returns></returns>
	public static UnityEngine.Coroutine ListupCrystalCaseStart(System.Action<InventoryListResponsePacket.Bag[], int> dst)
	{
		// Reports the stored items together with the case capacity so callers can show free slots.
		return NetManager.inst.ExchangePacket<CrystalCaseListResponse>(
			delegate (CrystalCaseListResponse obj) {
				dst(obj.dataS, obj.capacity);
			},
			new CrystalCaseListRequest()
		);
	}

	/// <summary>
	/// クリスタルケース拡張情報を取得
	/// </summary>
	public static UnityEngine.Coroutine CrystalCaseGetAddStatusStart(System.Action<CrystalCaseGetAddStatusResponse> dst)
	{
		// Hands the whole add-status response to dst.
		return NetManager.inst.ExchangePacket<CrystalCaseGetAddStatusResponse>(
			delegate(CrystalCaseGetAddStatusResponse obj) {
				dst(obj);
			},
			new CrystalCaseGetAddStatusRequest()
		);
	}

	#endregion

	#region ニコニコチーム

	/// <summary>
	/// Hands the whole team detail response to dst.
	/// </summary>
	public static UnityEngine.Coroutine GetNicoTeamDetailList(System.Action<NicoTeamGetTeamDetailResponse> dst)
	{
		return NetManager.inst.ExchangePacket<NicoTeamGetTeamDetailResponse>(
			delegate (NicoTeamGetTeamDetailResponse obj) {
				dst(obj);
			},
			new NicoTeamGetTeamDetailRequest()
		);
	}

	#endregion

	#region ニコ生連携
	/// <summary>
	/// Sends the given cookie string to the server for checking and returns only the info part of
	/// the response.
	/// </summary>
	public static UnityEngine.Coroutine IsAuthenticationCookie(System.Action<AuthenticationCookieResponse.AuthenticationCookieInfo> dst, string cookie)
	{
		return NetManager.inst.ExchangePacket<AuthenticationCookieResponse>(
			delegate (AuthenticationCookieResponse obj) {
				dst(obj.info);
			},
			new AuthenticationCookieRequest(cookie)
		);
	}

	/// <summary>
	/// Requests a seed from the server and returns only its info part.
	/// </summary>
	public static UnityEngine.Coroutine AuthenticationSeed(System.Action<AuthenticationSeedResponse.AuthenticationSeedInfo> dst)
	{
		return NetManager.inst.ExchangePacket<AuthenticationSeedResponse>(
			delegate (AuthenticationSeedResponse obj) {
				dst(obj.info);
			},
			new AuthenticationSeedRequest()
		);
	}
	#endregion ニコ生連携

	#region ギルド新入団員歓迎

	/// <summary>
	/// The response type differs from the element type: recommended guild recruits come back as
	/// GuildRecruitListRespons.GuildRecruitInfo entries.
	/// </summary>
	public static UnityEngine.Coroutine GuildListRecruitRecommended(System.Action<GuildRecruitListRespons.GuildRecruitInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<GuildRecruitListRecommendedRespons>(
			delegate(GuildRecruitListRecommendedRespons obj) {
				dst(obj.infoS);
			},
			new GuildRecruitListRecommended()
		);
	}

	#endregion ギルド新入団員歓迎

	#region 送信メール
	/// <summary>
	/// Sends one message with title and body to the whole guild and reports only the result code.
	/// </summary>
	public static UnityEngine.Coroutine GuildAllMail(System.Action<ServerApiResult> dst, string title, string message)
	{
		return NetManager.inst.ExchangePacket<GuilAllMailResponsePacket>(
			delegate (GuilAllMailResponsePacket obj) {
				dst(obj.result);
			},
			new GuildAllMailRequestPacket(title, message)
		);
	}

	/// <summary>
	/// Sends the same message to every player number in send_list in one request.
	/// </summary>
	public static UnityEngine.Coroutine FriendMailMultiPost(System.Action<ServerApiResult> dst, int[] send_list, string title, string message)
	{
		return NetManager.inst.ExchangePacket<FriendMailMultiPostResponsePacket>(
			delegate (FriendMailMultiPostResponsePacket obj) {
				dst(obj.result);
			},
			new FriendMailMultiPostRequestPacket(send_list, title, message)
		);
	}
	#endregion

	#region ボイスほか

	/// <summary>
	/// Reports the account's voice ids as a plain int array.
	/// </summary>
	public static UnityEngine.Coroutine AccountVoiceList(System.Action<int[]> dst)
	{
		return NetManager.inst.ExchangePacket<AccountVoiceListResponsePacket>(
			delegate(AccountVoiceListResponsePacket obj) {
				dst(obj.voice_id);
			},
			new AccountVoiceListRequestPacket()
		);
	}

	/// <summary>
	/// Reports the account's emotion ids as a plain int array.
	/// </summary>
	public static UnityEngine.Coroutine AccountEmotionListRequestPacket(System.Action<int[]> dst)
	{
		return NetManager.inst.ExchangePacket<AccountEmotionListResponsePacket>(
			delegate(AccountEmotionListResponsePacket obj) {
				dst(obj.emotion_id);
			},
			new AccountEmotionListRequestPacket()
		);
	}

	/// <summary>
	/// Sent through RequestCommand with no callback, so the caller gets no result and does not
	/// wait.
	/// </summary>
	public static void SendPlayVoice(int voice_id)
	{
		GameCommandApi.RequestCommand("PlayVoice", new object[] { voice_id });
	}

	#endregion ボイスほか

	#region プレイヤー名

	/// <summary>
	/// 複数プレイヤー名を省略関数
	/// </summary>
	/// <returns></returns>
    public static string GetMultiAddressNameOmission(string[] player_names, UILabel label)
    {
        // Null or empty input, or no label, yields an empty string instead of throwing.
        string omission = string.Empty;
		if (player_names == null || player_names.Length == 0 || label == null)
		{
			return omission;
		}
		var font = label.font;
		var max_size = label.lineWidth;
		var comma = ",";
		// Widths are measured with the label's font, encoding and symbol style and scaled by the
		// label's x scale so they compare directly with lineWidth.
		var comma_lenght = font.CalculatePrintedSize(comma, label.supportEncoding, label.symbolStyle).x * label.transform.localScale.x;
		var ommit = "...";
		var ommit_lenght = font.CalculatePrintedSize(ommit, label.supportEncoding, label.symbolStyle).x * label.transform.localScale.x;
		var name_lenghts = new float[player_names.Length];
		for(int i = 0; i < name_lenghts.Length; i++)
		{
			name_lenghts[i] = font.CalculatePrintedSize(player_names[i], label.supportEncoding, label.symbolStyle).x * label.transform.localScale.x;
		}
		// display_max ends as the index of the last name that fits; the first name always counts,
		// even if it is wider than the label.
		int display_max = 0;
		var sum_lenght = 0.0f;
		
		//文字の長さを取得して指定の枠内に入るかを判断する
		for(int i = 0; i < name_lenghts.Length; i++)
		{
			display_max = i;
			sum_lenght += name_lenghts[i];

			// Each step checks whether the next name and its comma still fit, also reserving room
			// for the ellipsis when at least one more name would follow it.
			if (i + 1 < name_lenghts.Length)
			{
				var one_more = sum_lenght;
				one_more += comma_lenght;
				one_more += name_lenghts[i + 1];
				
				if (i + 2 < name_lenghts.Length)
				{
					one_more += ommit_lenght;
				}
			
				// With widths A=B=C=30, comma 5, ellipsis 15 and lineWidth 80: step 0 needs
				// 30+5+30+15=80 and fits; step 1 needs 65+5+30=100 and stops, so display_max is 1.
				if (one_more <= max_size)
				{
					sum_lenght += comma_lenght;
				}
				else
				{
					break;
				}
			}
		}

		//枠に入る分の名前を結合する
		for(int i = 0; i < display_max; i++)
		{
			omission += player_names[i];

			if (i + 1 < player_names.Length)
			{
				omission += comma;
			}
		}
		omission += player_names[display_max];

		//最後にプレイヤーが続くかを判定して"。。。を追加"
		if (display_max < player_names.Length - 1)
		{
			omission += ommit;
		}

		return omission;
    }

    #endregion プレイヤー名

    #region メール

	/// <summary>
	/// メール受信の通知処理
	/// </summary>
	/// <param name="notify_type">新規もしくは更新の引数</param>
	public static void NotifyMailRecieveTask(MailNotifyWindow.NotifyType notify_type)
    {
		// Returns early on WvW or sport servers when server info exists, or whenever notifications
		// are disabled, whatever the server.
		if (ServerInfo.currentServerInfo != null
		&& (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) 
		   || GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo))
		   || GameSystemBase.NotifyEnable == false)
		{
			return;
		}
        //プッシュ通知
		var message_text = StringTable.GetStringTable(StringTable.TableData.BATTLESERVER_BLOCK_MESSAGE_TEXT_SPORT_01);
		// The notice text is queued as a MAIL message, then the menu icon is added and the window
		// flag set, so all three indicators show for one notify call.
		TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(message_text, ApplyMessage.TYPE.MAIL));
        //アイコン通知
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.Mail);
		//ウィンドウ通知
		MailNotifyWindow.SetNotifyFlag(notify_type, true);
	}
    #endregion

    #region 子供部屋
    //ギルド共用施設リース料金算出
    public static int CalculateGuildFacilityRentalGP(int rental_gp_par_day, int rental_day)
    {
		/*
        (1泊あたりの料金 * 日数) - ((1泊あたりの料金 * 日数) * (日数/70))
	    */
		var _sale_day = 70f;
		
		//係数が奇数だったらInt.ParseでエラーになりDefault.constDataテーブルのデータがが空欄だとデフォルト値の70を使ってくれないので追加、プラス念のためにInt.TryParseも使う。
		//普通にInt.Parseで解釈されるデータなら問題ない
        var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUIlD_ROOM_RENTAL_COST_BASE_VALUE);
        
		// The const row is used only when present with a non-empty first value; an unparsable
		// value falls back to 70 through the TryParse branch.
		if(constElement != null && !string.IsNullOrEmpty(constElement.value[0]))
		{
            if(!float.TryParse(constElement.value[0] , NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _sale_day))    _sale_day = 70f;
		}

        int _base_cost = rental_gp_par_day * rental_day;
        // rental_day is divided by a float, so the discount ratio keeps its fraction: 100 GP per
        // day for 7 days gives 700 minus (int)(700*0.1)=70, so 630.
        int _reduce = (int)(rental_gp_par_day * rental_day * (rental_day / _sale_day));
        // The reduction grows with the number of days; at 70 days it equals the base cost and the
        // result is 0.
        return _base_cost - _reduce;
    }
    #endregion

	#region リタイム残り時間
	/// <summary>
	/// Builds a remaining-time label in days, hours or minutes, always rounding up to the next
	/// whole unit.
	/// </summary>
	public static string  GetRestTimeText(System.TimeSpan rest_time, bool is_date_indication)
	{
		string _rest_time_text = string.Empty;
		// Day units are used only when is_date_indication is set; otherwise anything of an hour or
		// more is shown in hours.
		if (rest_time.TotalHours >= 1)
		{
			if (is_date_indication && rest_time.TotalDays >= 1)
			{
				// 1Day以上の場合は'○ Day(s)'と表示
				_rest_time_text = string.Format(StringTable.GetStringTable(StringTable.TableData.HomeNotify_04_03), (int)rest_time.TotalDays + 1);
			}
			else 
			{
				// 1時間以上の場合は'○時間'と表示
				_rest_time_text = string.Format(StringTable.GetStringTable(StringTable.TableData.HomeNotify_04_02), (int)rest_time.TotalHours + 1);
			}
		}
		else
		{
			// 1時間未満の場合は'○分'と表示
			int _minute = (int)rest_time.TotalMinutes;
			// Any positive remainder under a minute still shows as 1 (30 seconds gives
			// (int)0.5+1=1), while zero or negative time shows 0.
			if (rest_time.TotalSeconds > 0)
			{
				_minute = _minute + 1;
			}
			else
			{
				_minute = 0;
			}
			_rest_time_text = string.Format(StringTable.GetStringTable(StringTable.TableData.HomeNotify_04_01), _minute);
		}

		return _rest_time_text;
	}
	#endregion

	#region プレビューObjectシェーダー差し替え
	/// <summary>
	/// Gives every renderer under preview_object its own copied materials and swaps in the preview
	/// shader where one is registered.
	/// </summary>
	public static void ChangePreviewShader(GameObject preview_object)
	{
		var render_objes = preview_object.GetComponentsInChildren<Renderer>();
		if (render_objes != null) {
			foreach (var render_obj in render_objes) {
				if (render_obj.materials != null) {
					// materialから各Materialが複製されている
					var _sh_objs = new Material[render_obj.materials.Length];
					// Each index is handled on its own, so the reverse loop order does not change
					// the result; materials without a preview shader keep their original shader.
					for (int j = _sh_objs.Length - 1; j >= 0; j--) {
						_sh_objs[j] = new Material(render_obj.materials[j]);
						// レンダーテクスチャ出力用シェーダを取得
						var _pre_shader = avatargen.shaders.GetPrevModelShader(_sh_objs[j].shader.name);
						if (_pre_shader != null) {
							// 各Materialに対しシェーダを上書き
							_sh_objs[j].shader = _pre_shader;
						}
					}
					// レンダラに新Materialをセット
					render_obj.materials = _sh_objs;
				}
			}
		}
	}
	#endregion

	#region リーグ
	/// <summary>
	/// リーグユーザー状態一取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueDataInitStart(System.Action<LeagueDataInitResponse> dst)
	{
		// Hands the whole league init response to dst.
		return NetManager.inst.ExchangePacket<LeagueDataInitResponse>(
			delegate(LeagueDataInitResponse obj) {
				dst(obj);
			},
			new LeagueDataInitRequest()
		);
	}
	/// <summary>
	/// リーグキャラ状態取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueStatusGetStart(System.Action<LeagueStatusGetResponse> dst)
	{
		// Passes -1 as the character number, unlike the overload below that sends a given
		// character.
		return NetManager.inst.ExchangePacket<LeagueStatusGetResponse>(
			delegate(LeagueStatusGetResponse obj) {
				dst(obj);
			},
			new LeagueStatusGetRequest(-1)
		);
	}
	/// <summary>
	/// リーグキャラ状態取得(指定キャラ)
	/// </summary>
	public static UnityEngine.Coroutine LeagueStatusGetStart(System.Action<LeagueStatusGetResponse> dst, int character_no)
	{
		return NetManager.inst.ExchangePacket<LeagueStatusGetResponse>(
			delegate(LeagueStatusGetResponse obj) {
				dst(obj);
			},
			new LeagueStatusGetRequest(character_no)
		);
	}
	/// <summary>
	/// リーグエントリー
	/// </summary>
	public static UnityEngine.Coroutine LeagueEntryStart(System.Action<LeagueEntryResponse> dst, int entryRule)
	{
		return NetManager.inst.ExchangePacket<LeagueEntryResponse>(
			delegate(LeagueEntryResponse obj) {
				dst(obj);
			},
			new LeagueEntryRequest(entryRule)
		);
	}
	/// <summary>
	/// リーグエントリーキャンセル
	/// </summary>
	public static UnityEngine.Coroutine LeagueEntryCancelStart(System.Action<LeagueEntryCancelResponse> dst)
	{
		return NetManager.inst.ExchangePacket<LeagueEntryCancelResponse>(
			delegate(LeagueEntryCancelResponse obj) {
				dst(obj);
			},
			new LeagueEntryCancelRequest()
		);
	}
	/// <summary>
    /// ランキング情報一取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueGetPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type)
	{
		// The boolean selects the previous term: false here for the current ranking, true in the
		// Last variants; these overloads fix the last argument at 1.
		return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
			delegate(LeaguePvRankingResponse obj) {
				dst(obj);
			},
			new LeaguePvRankingRequest((int)type, false, 1)
		);
	}
	/// <summary>
	/// 前期ランキング情報一取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueGetLastPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type)
	{
		return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
			delegate(LeaguePvRankingResponse obj) {
				dst(obj);
			},
			new LeaguePvRankingRequest((int)type, true, 1)
		);
	}
	/// <summary>
    /// ランキング情報一取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueGetPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type, int featureNo)
	{
		// Same as the two-argument version but lets the caller choose featureNo instead of 1.
		return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
			delegate(LeaguePvRankingResponse obj) {
				dst(obj);
			},
			new LeaguePvRankingRequest((int)type, false, featureNo)
		);
	}
	/// <summary>
	/// 前期ランキング情報一取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueGetLastPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type, int featureNo)
	{
		return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
			delegate(LeaguePvRankingResponse obj) {
				dst(obj);
			},
			new LeaguePvRankingRequest((int)type, true, featureNo)
		);
	}
	/// <summary>
	/// 参加中のリーグ一覧取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueListEntryStart(System.Action<LeagueListEntryResponse> dst)
	{
		// Hands the whole list of entered leagues to dst.
		return NetManager.inst.ExchangePacket<LeagueListEntryResponse>(
			delegate(LeagueListEntryResponse obj) {
				dst(obj);
			},
			new LeagueListEntryRequest()
		);
	}
	/// <summary>
	/// リーグマッチング状態を取得
	/// </summary>
	public static UnityEngine.Coroutine LeagueGetMatchingInfoStart(System.Action<LeagueMatchingInfoResponse> dst)
	{
		// Hands the whole matching info response to dst.
		return NetManager.inst.ExchangePacket<LeagueMatchingInfoResponse>(
			delegate(LeagueMatchingInfoResponse obj) {
				dst(obj);
			},
			new LeagueMatchingInfoRequest()
		);
	}
	#endregion
}
