/*
 * Holds the player's shortcut slots (skills, items, emotions and the attack, jump, step and boost
 * actions), saves them to PlayerPrefs under keys built from character number and slot index, and
 * draws the current page of six onto shortcutControllers. LoadShortCut rebuilds the slots after
 * fetching the inventory, or uses a fixed or default layout instead, and then
 * ShortcutSkillLearningCheck clears skill slots the character no longer holds. Redraw coroutines
 * fetch the equip list and inventory when they are not given and cache them. Item use, cool times,
 * production material checks and a boarding mode with weapon skills all work on the same slot data
 * and page index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using UnityEngine;
using UnityEngine.Events;



/// <summary>
/// ショートカット管理クラス
/// </summary>
public class ShortCutManager : MonoBehaviour
{
	public static readonly int GM_JOB_ID = 255;	// GM職

	/// <summary>
	/// Number of buttons on one page. Update uses it to tick the controllers, and the cool time
	/// code uses it as the page stride when it maps a slot index to a visible button, so it must
	/// match the length of shortcutControllers.
	/// </summary>
	public static readonly int POKET_ITEM_COUNT = 6;
	/// <summary>
	/// Seconds between automatic equip list refreshes. GetEquipList resets m_EqListUpdateInterval
	/// to this value after each fetch, and Update counts it down.
	/// </summary>
	public static readonly float EQLIST_UPDATE_INTERVAL = 30.0f;

	// Singletonインスタンス
	public static ShortCutManager m_inst;

	/// <summary>
	/// Total number of slots across all pages. Awake sets it to the second value of the
	/// ShortcutPageMax constant times the six buttons, or to 30 when that constant is absent. Every
	/// loop over saved slots uses it as the bound.
	/// </summary>
	public static int SHORTCUT_MAX_COUNT { get; private set; }

	/// <summary>
	/// Up to three 1-based button numbers that asked to use an item this frame, filled from the
	/// front. The first zero ends the filled part. SequentialAwake allocates it, and ItemUseCheck
	/// drains it.
	/// </summary>
	private byte[] ItemUseArray;
	/// <summary>
	/// 1-based button number whose production check starts on the next Update. Zero means nothing
	/// is reserved.
	/// </summary>
	private byte m_CreateExecReservation;
	/// <summary>
	/// Priority of the button whose production check is running. While it is nonzero, Update keeps
	/// that button marked as pressed and SetCreateExecReservation refuses new reservations.
	/// </summary>
	private byte m_CreatingButtonNo;
	/// <summary>
	/// Skill instances still in cool time, kept to one per skill number. SkillCoolingCheck and
	/// SkillCoolingAdd remove expired entries only when they pass over them.
	/// </summary>
	private List<SkillInstance> CoolingSkills;
	private ShortcutMode m_mode;
	/// <summary>
	/// Latest equip list from GetEquipList. ShortCutChange and the item refresh methods pass it to
	/// redraws.
	/// </summary>
	private EquipListResponsePacket m_EqListPacket;
	/// <summary>
	/// Seconds left until Update starts the next equip list fetch. It counts down only while
	/// m_EqListUpdate is true.
	/// </summary>
	private float m_EqListUpdateInterval;
	/// <summary>
	/// False while a GetEquipList fetch is running, so Update does not start a second fetch before
	/// the first one sets the interval again.
	/// </summary>
	private bool m_EqListUpdate;
	/// <summary>
	/// Latest inventory bags, stored by GetInventoryItemList, by the learning check, or by a redraw
	/// that was given a list.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_ItemList;
	/// <summary>
	/// Set by LoadShortCut when the current channel field appears in the recovery-invalid field
	/// table.
	/// </summary>
	private bool isRecoveryInvalidField;
	/// <summary>
	/// Page counts for the normal and emotion bars, loaded from saved settings in Start and changed
	/// through the page max properties.
	/// </summary>
	private int m_NormalShortcutPageMax;
	private int m_EmoShortcutPageMax;
	private Shortcut m_CharaShortcut;
	private EmotionShortcut m_emoCharaShortcut;
	private int m_loginCharaNo;
	private int shortCutIndex;
	private bool isPvpWatching;
	private bool m_DebugSkillFlag;
	private bool m_ShortcutItemUnavailable;
	private bool b_init;
	/// <summary>
	/// Weapon skill table used in boarding mode. Its row count is the page count in that mode, and
	/// it is null outside boarding.
	/// </summary>
	private List<WvWWeaponSkillTableElement> skillList;
	/// <summary>
	/// Slot data built from skillList by CreateWeaponSkillData, one table row per page of six. In
	/// boarding mode SkillCoolTimeSet searches this instead of myCharaShortcut.
	/// </summary>
	private Shortcut weaponSkill;
	/// <summary>
	/// Records which skill items are sealed, so that every redraw can pass the sealed state to the
	/// buttons.
	/// </summary>
	private SealedSkillManager m_sealed_skill_manager = new SealedSkillManager();
	/// <summary>
	/// Default item cool times in seconds. Start overwrites each one when the matching constant
	/// exists, and ItemAllSetCoolTime chooses between them.
	/// </summary>
	private float m_ItemUsedCoolTime = 2f;
	private float m_PvItemUsedCoolTime = 10f;
	private float m_SiegeItemUsedCoolTime = 2f;
	private float m_ShortCutEquipCoolTime = 60f;
	/// <summary>
	/// Invoked at the end of every redraw with the current page index.
	/// </summary>
	private OnUpdateShortCutEvent _onUpdateShortCut = new OnUpdateShortCutEvent();

	public class OnUpdateShortCutEvent : UnityEvent<int> { }
	public OnUpdateShortCutEvent onUpdateShortCut { get { return _onUpdateShortCut; } }

	public ShortcutMode Mode
	{
		// Changing the mode through this property redraws the bar and switches the menu icon, but
		// only when the value actually changes. ChangeBoardingMode writes m_mode directly, so it
		// skips both steps.
		get
		{
			return m_mode;
		}
		set
		{
			if (m_mode != value)
			{
				// 変更する
				m_mode = value;

				// 再描画
				ShortCutButtonUpdate();

				// The icon slot is chosen by casting IconMenu.ShortCut through byte into IconKind.
				// Normal mode shows the off icon, and any other mode shows the on icon.
				GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke((MenuIconDatas.IconKind)(byte)MenuIconDatas.IconMenu.ShortCut,
						(m_mode == ShortcutMode.Normal) ? MenuIconDatas.IconKind.EmotionShortCutOff : MenuIconDatas.IconKind.EmotionShortCutOn);
			}
		}
	}

	public bool IsRecoveryInvalidField
	{
		get { return isRecoveryInvalidField; }
	}

	/// <summary>
	/// 通常ショートカットの最大ページ数を切り替える
	/// </summary>
	public int NormalShortCutPageMax
	{
		// Stores the new normal page count. If the normal bar is showing and the current page no
		// longer exists, it jumps back to page 0. For example, on page 3, setting the count to 3
		// resets to page 0 because 3 >= 3.
		set
		{
			m_NormalShortcutPageMax = value;

			if ((Mode == ShortcutMode.Normal) && (ShortCutIndex >= value))
			{
				ShortCutChange(0);
			}
		}
	}

	/// <summary>
	/// エモーションショートカットの最大ページ数を切り替える
	/// </summary>
	public int EmoShortCutPageMax
	{
		// Same as the normal setter, but it checks against the emotion bar and only acts while
		// Emotion mode is showing.
		set
		{
			m_EmoShortcutPageMax = value;

			if ((Mode == ShortcutMode.Emotion) && (ShortCutIndex >= value))
			{
				ShortCutChange(0);
			}
		}
	}


	/// <summary>
	/// ショートカットの最大ページ数を切り替える
	/// </summary>
	public int ShortcutPageMax
	{
		// Returns the page count of the mode that is showing. In boarding mode it is the weapon
		// table row count, or 0 when no table is set.
		get
		{
			switch (m_mode)
			{
			case ShortcutMode.Normal:
				return m_NormalShortcutPageMax;
			case ShortcutMode.Emotion:
				return m_EmoShortcutPageMax;
			case ShortcutMode.Boarding:
				return skillList != null ? skillList.Count : 0;
			default:
				return m_NormalShortcutPageMax;
			}
		}
		// Boarding and unknown modes store nothing, but the current page is still checked against
		// the given value and sent back to 0 when it is out of range.
		set
		{
			switch (m_mode)
			{
			case ShortcutMode.Normal:
				m_NormalShortcutPageMax = value;
				break;
			case ShortcutMode.Emotion:
				m_EmoShortcutPageMax = value;
				break;
			}

			if (ShortCutIndex >= value)
			{
				ShortCutChange(0);
			}
		}
	}

	/// <summary>
	/// 自キャラのショートカットデータ
	/// </summary>
	public Shortcut myCharaShortcut
	{
		get { return m_CharaShortcut; }
		set { m_CharaShortcut = value; }
	}

	/// <summary>
	/// 自キャラのエモーションショートカットデータ
	/// </summary>
	public EmotionShortcut myEmotionCharaShortcut
	{
		get { return m_emoCharaShortcut; }
		set { m_emoCharaShortcut = value; }
	}

	/// <summary>
	/// ログイン中のキャラクタのキャラクタNo.
	/// </summary>
	public int loginCharaNo
	{
		get
		{
			return m_loginCharaNo;
		}
		// Setting the character number always replaces both shortcut containers with empty ones,
		// even when the number is the same, so all loaded slots are discarded. LoadShortCut writes
		// m_loginCharaNo directly and keeps the containers.
		set
		{
			m_loginCharaNo = value;
			m_CharaShortcut = new Shortcut();
			m_emoCharaShortcut = new EmotionShortcut();
		}
	}

	public int ShortCutIndex
	{
		get
		{
			return shortCutIndex;
		}
		// Every assignment fires changeController.onPageChanged with the raw value. There is no
		// range check here; ShortCutChange clamps afterwards.
		set
		{
			shortCutIndex = value;
			changeController.onPageChanged.Invoke(value);
		}
	}

	/// <summary>
	/// Update, ItemUseCheck and ShortCutButtonUpdateTask address these six controllers by a stored
	/// 1-based number minus one, or by the slot offset within the current page.
	/// </summary>
	public readonly UGUI.SkillTouchButtonController[] shortcutControllers = new UGUI.SkillTouchButtonController[] {
		new UGUI.SkillTouchButtonController(1),
		new UGUI.SkillTouchButtonController(2),
		new UGUI.SkillTouchButtonController(3),
		new UGUI.SkillTouchButtonController(4),
		new UGUI.SkillTouchButtonController(5),
		new UGUI.SkillTouchButtonController(6),
	};
	public readonly UGUI.ChangeTouchButtonController changeController = new UGUI.ChangeTouchButtonController();

	/// <summary>
	/// Also copies the flag into NetManager.isDamageAnnul, so the two values change together.
	/// </summary>
	public bool IsPvpWatching
	{
		get { return isPvpWatching; }
		set
		{
			isPvpWatching = value;
			NetManager.inst.isDamageAnnul = value;
		}
	}

	public bool DebugSkillFlag
	{
		get { return m_DebugSkillFlag; }
		set { m_DebugSkillFlag = value; }
	}

	public bool ShortcutItemUnavailable
	{
		get { return m_ShortcutItemUnavailable; }
		set { m_ShortcutItemUnavailable = value; }
	}

	/// <summary>
	/// Looks up the field of the current channel and returns true for the listed battle rules.
	/// ItemUseCheck's item path uses this to choose the PV item cool time.
	/// </summary>
	private bool isPvRule
	{
		get
		{
			var fieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
			return (
				fieldData.field_rule == FieldVsRule.PVE ||
				fieldData.field_rule == FieldVsRule.PVP ||
				fieldData.field_rule == FieldVsRule.PVP_MESSAGE ||
				fieldData.field_rule == FieldVsRule.FreeFight ||
				fieldData.field_rule == FieldVsRule.GVG ||
				fieldData.field_rule == FieldVsRule.WPvp ||
				fieldData.field_rule == FieldVsRule.AvatarBattle);
		}
	}

	#region SequentialAwake

	/// <summary>
	/// Runs once from Update when the scene init state reaches this manager. It allocates the item
	/// request queue and the cooling list, and arms the equip list countdown at zero.
	/// </summary>
	private void SequentialAwake()
	{
		ItemUseArray = new byte[3];
		CoolingSkills = new List<SkillInstance>();
		m_EqListUpdateInterval = 0f;
	}

	#endregion

	#region Awake

	// Singleton初期化
	// Use this for initialization
	void Awake()
	{
		// Sets the singleton before anything else reads it. The slot count is also fixed here,
		// before Start or any load runs.
		m_inst = this;

		var element = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShortcutPageMax");
		// For example, a constant whose second value is 5 gives 5 × 6 = 30 slots. int.Parse throws
		// if that value is not an integer.
		SHORTCUT_MAX_COUNT = (element != null) ? (int.Parse(element.value[1]) * shortcutControllers.Length) : 30;
	}

	#endregion

	#region Start

	// Use this for initialization
	void Start()
	{
		// Each cool time constant overrides its default only when present. Parsing with the
		// invariant culture makes a '.' decimal point work on any device locale.
		var element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.ITEM_USED_COOL_TIME);
		if (element != null)
		{
			m_ItemUsedCoolTime = float.Parse(element.value[0], CultureInfo.InvariantCulture);
		}

		element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PV_ITEM_USED_COOL_TIME);
		if (element != null)
		{
			m_PvItemUsedCoolTime = float.Parse(element.value[0], CultureInfo.InvariantCulture);
		}

		element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_ITEM_USED_COOL_TIME);
		if (element != null)
		{
			m_SiegeItemUsedCoolTime = float.Parse(element.value[0], CultureInfo.InvariantCulture);
		}

		element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SHORTCUT_EQUIP_COOL_TIME);
		if (element != null)
		{
			m_ShortCutEquipCoolTime = float.Parse(element.value[0], CultureInfo.InvariantCulture);
		}

		// Loads the saved page counts directly into the fields, which bypasses the setters and
		// their page check. This is fine because the page index starts at 0.
		m_NormalShortcutPageMax = CommonApi.LoadShortcutPage();		// 保存されているショートカットバー最大数を読み込む
		m_EmoShortcutPageMax = CommonApi.LoadEmotionShortcutPage();	// 保存されているエモーションショートカットバー最大数を読み込む
	}

	#endregion

	#region Update

	// Update is called once per frame
	void Update()
	{
		// Until the shared scene init reaches this step, Update only waits. Once it does, Update
		// allocates the buffers, moves the shared init state forward so the next component can
		// start, and returns for this frame.
		if (!b_init)
		{
			if (GameSystemBase.isEnableInit(GameSystemBase.sceneInitState.Update_Initialize_Uninitializd))
			{
				SequentialAwake();
				b_init = true;
				GameSystemBase.ProgInitSceneState();
			}
			return;
		}

		// Lets each button run its own per-frame handling before the queued item use and
		// production requests below are served.
		for (int counter = 0; counter < POKET_ITEM_COUNT; counter++)
		{
			shortcutControllers[counter].Update();
		}

		// A nonzero first entry means at least one button asked to use an item this frame.
		if (ItemUseArray[0] > 0)
		{
			ItemUseCheck();
		}

		if (m_CreateExecReservation > 0)
		{
			// The reservation is a 1-based button number. It is cleared right after the check
			// starts, so each reservation runs once.
			CreateMaterialCheckTask(shortcutControllers[m_CreateExecReservation - 1]);
			m_CreateExecReservation = 0;
		}

		// 生産中はショートカットボタンを復帰しない
		if (m_CreatingButtonNo > 0)
		{
			// Keeps the producing button in the pressed state every frame until
			// createMaterialCheckTask clears m_CreatingButtonNo.
			TouchButtonManager.SetNow((TouchButtonManager.ButtonType)m_CreatingButtonNo);
		}


		// Refreshes the equip list every EQLIST_UPDATE_INTERVAL seconds while logged in.
		// GetEquipList clears m_EqListUpdate as soon as it starts, so the countdown pauses until
		// the fetch finishes.
		if (NetManager.inst.isLogin && m_EqListUpdate)
		{
			m_EqListUpdateInterval -= Time.deltaTime;
			if (m_EqListUpdateInterval <= 0f)
			{
				StartCoroutine(GetEquipList());
			}
		}
	}

	#endregion


	/// <summary>
	/// Returns the instance that is still cooling for the same skill number, so callers share its
	/// timers. Otherwise it returns the argument unchanged. Entries found expired before a match
	/// are removed, and counter-- keeps the loop on the element that shifted into the freed
	/// position.
	/// </summary>
	public SkillInstance SkillCoolingCheck(SkillInstance in_skill)
	{
		for (int counter = 0; counter < CoolingSkills.Count; counter++)
		{
			if (Time.time > CoolingSkills[counter].CoolEndTime)
			{
				CoolingSkills.Remove(CoolingSkills[counter]);
				counter--;
				continue;
			}
			else if (CoolingSkills[counter].normalSkill.skill_no == in_skill.normalSkill.skill_no)
			{
				//変更なし
				return CoolingSkills[counter];
			}
		}
		return in_skill;
	}

	/// <summary>
	/// Removes any entry with the same skill number and any expired entry, then appends the new
	/// instance, so the list keeps at most one instance per skill number.
	/// </summary>
	public void SkillCoolingAdd(SkillInstance in_skill)
	{
		for (int counter = 0; counter < CoolingSkills.Count; counter++)
		{
			if (CoolingSkills[counter].normalSkill.skill_no == in_skill.normalSkill.skill_no ||
				Time.time > CoolingSkills[counter].CoolEndTime)
			{
				CoolingSkills.RemoveAt(counter);
				counter--;
			}
		}

		CoolingSkills.Add(in_skill);
	}


	/// <summary>
	/// ショートカットをリセットする
	/// </summary>
	/// <param name="in_shortCutIndex">リセットしたいショートカットのINDEX</param>
	/// <remarks>
	/// リセットに使用したINDEXによっては、セットされていたアイコン情報が変わることがある
	/// もし、Resetしたい値をそのままにしておけない場合は、この関数の呼び出し元にて
	/// アイコン情報の取得、保管、適応を行うようにしてください。
	/// </remarks>
	/// <devlog>
	/// 通常は、入力されたINDEXをPlayerPref情報に格納するのだけど、
	/// もとから入力されたindex以降の値に、シフト演算を行うため、
	/// 保持してた値が、別アイコンに変化しています。
	/// リセットしたいアイコンの情報を格納する時、保管するiconも変わるかもしれないので
	/// そのケアのため。
	/// </devlog>
	public void ShortcutReset(int in_shortCutIndex)
	{
		// プレイヤーの情報を保持する
		ShortcutData saveData = new ShortcutData();
		// Writes an empty slot of kind Non with an empty value for the login character. This
		// replaces both the in-memory slot and its two PlayerPrefs keys.
		ShortcutSave(saveData, ShortcutKind.Non, in_shortCutIndex, string.Empty, m_loginCharaNo);
	}

	/// <summary>
	/// ショートカットのセーブを行う(AwaitCall型)
	/// </summary>
	/// <typeparam name="T">ショートカットのデータ</typeparam>
	/// <param name="data">ショートカットのデータ</param>
	/// <param name="kind">ショートカットの種類</param>
	/// <param name="in_shortCutIndex">登録するショートカットのINDEX</param>
	/// <param name="value">ショートカットのセーブ用クラスに指定するランドマーク値</param>
	public void ShortcutSave<T>(T data, ShortcutKind kind, int in_shortCutIndex, string value, float coolStartTime, float coolEndTime) where T : ShortcutData
	{
		// Saves for the login character and passes the cool time through. The cool time is stored
		// only for Item slots with both times above zero.
		ShortcutSaveImpl(data, kind, in_shortCutIndex, value, m_loginCharaNo, coolStartTime, coolEndTime);
	}

	public void ShortcutSave<T>(T data, ShortcutKind kind, int in_shortCutIndex, string value) where T : ShortcutData
	{
		// Saves for the login character with no cool time.
		ShortcutSaveImpl(data, kind, in_shortCutIndex, value, m_loginCharaNo, 0f, 0f);
	}

	public void ShortcutSave<T>(T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo) where T : ShortcutData
	{
		// Writes the PlayerPrefs keys of the given character. The in-memory slot that changes is
		// still the one in myCharaShortcut.
		ShortcutSaveImpl(data, kind, in_shortCutIndex, value, charaNo, 0f, 0f);
	}

	/// <summary>
	/// Updates the in-memory slot first and then the PlayerPrefs keys. For example, character 12
	/// and slot 7 write "12s_Kind7" and "12ShortCut7". When myCharaShortcut is null, nothing is
	/// written at all.
	/// </summary>
	private void ShortcutSaveImpl<T>(T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo, float coolStartTime, float coolEndTime) where T : ShortcutData
	{
		// デバッグ用
		if (myCharaShortcut == null) { return; }

		// 登録する情報のデータを退避する
		myCharaShortcut.ShortcutSet(in_shortCutIndex, data);

		// プレイヤーの情報を保持する
		PlayerPrefs.SetInt(charaNo + "s_Kind" + in_shortCutIndex, (int)kind);
		// The value is a skill item number, an emotion number or an item unique id, depending on
		// the kind. LoadShortCut parses it back according to the stored kind.
		PlayerPrefs.SetString(charaNo + "ShortCut" + in_shortCutIndex, value);

		// item でクールタイムの切り替わっているものは、クールタイム情報も保存
		if ((kind == ShortcutKind.Item) && (coolStartTime > 0) && (coolEndTime > 0))
		{
			PlayerPrefs.SetFloat(charaNo + "CoolSt" + in_shortCutIndex, coolStartTime);
			PlayerPrefs.SetFloat(charaNo + "CoolEd" + in_shortCutIndex, coolEndTime);
			PlayerPrefs.SetString(charaNo + "EquipSt" + in_shortCutIndex, DateTime.Now.Ticks.ToString());
		}
	}

	/// <summary>
	/// Loginした状態を、ゲームに伝える
	/// </summary>
	/// <returns></returns>
	public IEnumerator LoadShortCut(System.Action dst, int in_charaNo)
	{
		// キャラ変更は、GMワールドに来る前にLoginが完了してないと反映されない、なのでCharaNoが入ってくるので
		// ショートカットLoadにはchar情報はいらない
		int old_charaNo = m_loginCharaNo;
		// Assigned directly rather than through loginCharaNo, so the existing shortcut containers
		// are kept and then refilled below.
		m_loginCharaNo = in_charaNo;

		// Clears any production lock left over from before the load, so that Update stops forcing
		// a button into the pressed state.
		m_CreatingButtonNo = 0;

		// 回復不可な領域かどうかの判定(塒などでリカバリーSkillを使わないため
		var element = GlobalResources.GLOBAL_RESOURCES.recoveryInvalidFieldData.find(NetManager.inst.channelFieldNo);
		// A field counts as recovery-invalid exactly when the table has an entry for it.
		isRecoveryInvalidField = (element != null);

		// ショートカットをごそっと入れ替えているので、アイコンの状態が一致していない可能性があるのでアイコンを追加します
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
		// The icon is added and switched again because the slots are being replaced wholesale, and
		// the icon must show the current mode.
		GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke((MenuIconDatas.IconKind)(byte)MenuIconDatas.IconMenu.ShortCut,
				(Mode == ShortcutMode.Normal) ? MenuIconDatas.IconKind.EmotionShortCutOff : MenuIconDatas.IconKind.EmotionShortCutOn);

		// Returns to Normal mode on a character change. The Mode setter then redraws.
		if (old_charaNo != in_charaNo)
		{
			Mode = ShortcutMode.Normal;
		}

		// インベントリをあらかじめ読み込んでおく
		InventoryListResponsePacket inventoryListResPacket = null;
		// The inventory is needed first, to rebuild item slots and to apply defaults. If no
		// response arrives, the packet stays null, item slots are reset, and defaults are not
		// applied.
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { inventoryListResPacket = inResPacket; },
			new InventoryListRequestPacket());

		// A null container takes the else branch below, which resets every slot and applies the
		// default layout without reading saved data.
		if (myCharaShortcut != null)
		{
			if (inventoryListResPacket != null)
			{
				// 固定ショートカットフィールドの場合は、固定ショートカットをロードして終了
				bool is_fixedShortcutField = SetFixedShortcutData(inventoryListResPacket.inBag);
				if (is_fixedShortcutField)
				{
					yield return ShortcutSkillLearningCheck();
					dst();
					yield break;
				}
			}

			// Counts slots that could not be restored. If it reaches SHORTCUT_MAX_COUNT, nothing
			// was restored and the default layout is applied.
			var invalidCount = 0;
			// True until the reset dialog has been answered once. The flag key is not per
			// character, so one answer covers all characters. Any saved attack, jump, step or
			// boost slot also suppresses the dialog.
			var showDialog = PlayerPrefs.GetInt("ShortcutDefaultDialog") <= 0;
			var skillList = new List<SkillInstance>();
			// This local skillList shadows the boarding field of the same name and lives only for
			// this load.
			for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
			{
				// DBからデータを持ってくる
				byte kind = (byte)PlayerPrefs.GetInt(in_charaNo + "s_Kind" + counter);
				string PlayerPrefsValue = PlayerPrefs.GetString(in_charaNo + "ShortCut" + counter);

				// 格納先変数定義
				switch ((ShortcutKind)kind)
				{
				case ShortcutKind.Skill:
					int parseSkillNo;
					// An unparsable value becomes 0 and goes through the same lookup. If the
					// lookup fails, the slot is reset below.
					if (!int.TryParse(PlayerPrefsValue, out parseSkillNo)) { parseSkillNo = 0; }
					var skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(parseSkillNo);

					if (skillEle != null)
					{
						// スキルインスタンス作成時、同じ参照先を持つことで、クールタイム情報を共有する
						SkillInstance skillInst = skillList.Find(check => check.SkillItemNo == skillEle.skill_item_no);
						if (skillInst == null)
						{
							skillInst = new SkillInstance(skillEle);
							skillList.Add(skillInst);
						}

						// データの反映
						SkillShortcutData resultData = new SkillShortcutData(skillInst);
						SkillInfoCreate(parseSkillNo, ref resultData);

						myCharaShortcut.ShortcutSet(counter, resultData);

						EffectManager.inst.LoadEffectsBySkillItem(skillEle);
					}
					else
					{
						// A skill missing from the table is reset, which also overwrites its saved
						// keys, and counts as invalid.
						ShortcutReset(counter);
						++invalidCount;
					}
					break;

				case ShortcutKind.Item:
					long parseItemUniqueID;
					ItemShortcutData resultItemData = null;

					// resultItemData is created only when the value parses. The parseItemUniqueID
					// > 0 check below keeps a null resultItemData away from the restore code.
					if (!long.TryParse(PlayerPrefsValue, out parseItemUniqueID))
					{
						parseItemUniqueID = 0;
					}
					else
					{
						resultItemData = new ItemShortcutData(parseItemUniqueID);
					}

					if (inventoryListResPacket != null && parseItemUniqueID > 0)
					{
						// データの反映
						ItemInfoCreate(inventoryListResPacket, parseItemUniqueID, ref resultItemData);

						// 装備品が変更登録前の実装で登録されていて、クールタイム判定で装備時間が保存されていたらを加味する
						string equip_start = PlayerPrefs.GetString(in_charaNo.ToString() + "EquipSt" + counter, string.Empty);
						long equip_start_time = 0;
						if (equip_start != string.Empty)
						{
							var parsedEquipStart = long.TryParse(equip_start, out equip_start_time);
							// If parsing fails, equip_start_time stays 0. Its dt_CoolEnd then
							// falls in year 1, so no cool time is restored.
							Debug.Assert(parsedEquipStart, $"EquipStart parse error. No({counter}) Value({equip_start})");
						}

						float temp_coolSt = PlayerPrefs.GetFloat(in_charaNo.ToString() + "CoolSt" + counter, 0);
						float temp_coolEd = PlayerPrefs.GetFloat(in_charaNo.ToString() + "CoolEd" + counter, 0);

						DateTime dt_EquipStart = new DateTime(equip_start_time);
						DateTime dt_CoolEnd = dt_EquipStart.AddSeconds(temp_coolEd - temp_coolSt);

						if (dt_CoolEnd > DateTime.Now && temp_coolSt > 0 && temp_coolEd > 0 && Time.time >= temp_coolSt && Time.time <= temp_coolEd)
						{
							resultItemData.coolStartTime = temp_coolSt;
							resultItemData.coolEndTime = temp_coolEd;
						}

						// The slot is set even when itemInfo stayed null, so the unique id stays
						// registered.
						myCharaShortcut.ShortcutSet(counter, resultItemData);
					}
					else
					{
						// Reached when there is no inventory or the value did not parse to a
						// positive id. The slot is reset and counted as invalid.
						ShortcutReset(counter);
						++invalidCount;
					}

					break;

				case ShortcutKind.Emotion:
					int parseEmotionNo;
					// An unparsable emotion number becomes 0. If it is not found in the emotion
					// table, the slot is reset below.
					if (!int.TryParse(PlayerPrefsValue, out parseEmotionNo)) { parseEmotionNo = 0; }
					EmotionElement emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.find(parseEmotionNo);

					if (emotionElement != null)
					{
						EmotionShortcutData resultEmotionData = new EmotionShortcutData(emotionElement);
						myCharaShortcut.ShortcutSet(counter, resultEmotionData);
					}
					else
					{
						ShortcutReset(counter);
						++invalidCount;
					}

					break;

				case ShortcutKind.Attack:
				case ShortcutKind.Jump:
				case ShortcutKind.Step:
				case ShortcutKind.SkillBoost:
					// A saved special action shows that a layout was set up deliberately, so the
					// reset dialog is never offered in this load.
					showDialog = false;
					int parseSkillItemID;
					if (!int.TryParse(PlayerPrefsValue, out parseSkillItemID)) { parseSkillItemID = 0; }
					SkillItemElement skillItemElement = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(parseSkillItemID);

					if (skillItemElement != null)
					{
						SpecialShortcutData resultSpecialData = new SpecialShortcutData(skillItemElement);
						myCharaShortcut.ShortcutSet(counter, resultSpecialData);
					}
					else
					{
						ShortcutReset(counter);
						++invalidCount;
					}
					break;

				default:
					// Any other kind, including one read from a missing key, is blanked in memory
					// only. Its PlayerPrefs keys are not rewritten, and it counts as invalid.
					++invalidCount;
					ShortcutData resultData2 = new ShortcutData();		// ここでリセット Shortcut側にも書き込み
					myCharaShortcut.ShortcutSet(counter, resultData2);
					break;
				}
			}

			// The emotion bar restores its own slots from PlayerPrefs for the same character.
			myEmotionCharaShortcut.LoadData(in_charaNo);

			//ここでshortcutDataに習得済みのスキルを使用しているのにボタンが無い状態になっていないかを検査しているが
			//ジョブチェンジ時やWALLログイン時にセーブデータの上書きを行っているためログイン時のみで良い説

			yield return ShortcutSkillLearningCheck();

			// Defaults need the inventory, so that default item entries can be matched to owned
			// items.
			if (inventoryListResPacket != null && invalidCount == SHORTCUT_MAX_COUNT)	// 一つもデータが反映されていれば再セットはしない
			{
				SetDefaultShortcutData(inventoryListResPacket.inBag);
			}
			else if (showDialog)
			{
				// Answering yes resets every slot, applies the default layout and redraws. Either
				// answer sets the flag, so the dialog is not shown again.
				YesNoExec.Create(
					res => {
						if (res)
						{
							for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
							{
								ShortcutReset(counter);
							}

							if (inventoryListResPacket != null)
							{
								SetDefaultShortcutData(inventoryListResPacket.inBag);
							}

							ShortCutButtonUpdate();
						}
						PlayerPrefs.SetInt("ShortcutDefaultDialog", 1);
					},
					StringTable.GetStringTable(StringTable.TableData.ShortcutDefaultResetMessage),
					StringTable.GetStringTable(StringTable.TableData.ShortcutDefaultResetTitle))
					.SetPivot(UIWidget.Pivot.Left);
			}

			//ゲーム開始直後はNetManagerの中のNowキャラクタ情報が初期化中
			//キャラクター情報を得られる段階では正しいデータが入っているため、ショートカットボタンの
			//描画がショートカットのロードなどよりも後に行われるようにしています
			ShortCutButtonUpdate();
			// dst runs only after the redraw has been started, on each of the three exits of this
			// coroutine.
			dst();
		}
		else
		{
			// Without a container, a fresh one is created and every slot is reset and saved as
			// empty before the defaults go in.
			myCharaShortcut = new Shortcut();

			for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
			{
				ShortcutReset(counter);
			}

			if (inventoryListResPacket != null)
			{
				SetDefaultShortcutData(inventoryListResPacket.inBag);
			}

			ShortCutButtonUpdate();
			dst();
		}
	}

	/// <summary>
	/// Removes every saved key of the character's slots. Kind and value are removed together, and
	/// only when both exist. The cool time keys are removed one by one.
	/// </summary>
	public void DeleteShortCutData(int in_charaNo)
	{
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (PlayerPrefs.HasKey(in_charaNo.ToString() + "s_Kind" + counter) && PlayerPrefs.HasKey(in_charaNo.ToString() + "ShortCut" + counter.ToString()))
			{
				PlayerPrefs.DeleteKey(in_charaNo.ToString() + "s_Kind" + counter.ToString());
				PlayerPrefs.DeleteKey(in_charaNo.ToString() + "ShortCut" + counter.ToString());
			}
			if (PlayerPrefs.HasKey(in_charaNo.ToString() + "CoolSt" + counter))
			{
				PlayerPrefs.DeleteKey(in_charaNo.ToString() + "CoolSt" + counter.ToString());
			}

			if (PlayerPrefs.HasKey(in_charaNo.ToString() + "CoolEd" + counter.ToString()))
			{
				PlayerPrefs.DeleteKey(in_charaNo.ToString() + "CoolEd" + counter.ToString());
			}

			if (PlayerPrefs.HasKey(in_charaNo.ToString() + "EquipSt" + counter.ToString()))
			{
				PlayerPrefs.DeleteKey(in_charaNo.ToString() + "EquipSt" + counter.ToString());
			}
		}
	}

	/// <summary>
	/// 固定ショートカット情報をセットする
	/// </summary>
	/// <returns>
	/// true:フィールドにセットされている
	/// </returns>
	public bool SetFixedShortcutData(InventoryListResponsePacket.Bag[] _bag)
	{
		// Without a current field there is no fixed layout, and the normal load goes on.
		if (SceneManager.currentField == null) { return false; }

		// 固定ショートカットの設定を取得
		var fixedShortcutSettingsEle =
			GlobalResources.GLOBAL_RESOURCES.fixedShortcutSettingsData.find(SceneManager.currentField.field_no);

		// A field-specific setting takes priority and uses the shared map layout. It returns false
		// when that layout is missing, even though the setting exists.
		if (fixedShortcutSettingsEle.HasValue)
		{
			// マップ固定ショートカットを取得
			var fixedMapShortcut =
				GlobalResources.GLOBAL_RESOURCES.fixedShortcutData.fixedMapShortcut;

			if (fixedMapShortcut != null)
			{
				SetShortcutDataWithoutSave(fixedMapShortcut, _bag);
				return true;
			}

			return false;
		}
		else
		{
			var field = SceneManager.currentField;
			// Otherwise the field's own fixedShortcutNo chooses the layout. It applies only when
			// the scene marks this as a fixed-shortcut field and the number is found.
			if (!SceneManager.isFixedShortcutField) { return false; }

			var shortcutElement = GlobalResources.GLOBAL_RESOURCES.fixedShortcutData.Find(field.fixedShortcutNo);
			if (shortcutElement == null) { return false; }

			SetShortcutDataWithoutSave(shortcutElement, _bag);
			return true;
		}
	}

	/// <summary>
	/// 記録なしでのショートカット登録
	/// </summary>
	/// <param name="_bag"></param>
	public void SetShortcutDataWithoutSave(FixedShortcutElement[] elements, InventoryListResponsePacket.Bag[] _bag)
	{
		// The attack, jump and step entries are looked up lazily, once per call, and reused
		// through ref for every matching element.
		SkillItemElement speAttackEle = null;
		SkillItemElement speJumpEle = null;
		SkillItemElement speStepEle = null;
		List<SkillInstance> skillList = new List<SkillInstance>();

		// ショートカットのクリア
		{
			// Clears every slot in memory only. All of them share one empty object, and no
			// PlayerPrefs keys are touched.
			ShortcutData clearData = new ShortcutData();
			for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
			{
				myCharaShortcut.ShortcutSet(counter, clearData);
			}
		}

		// Each element carries its own target index, so its position in the array only limits how
		// many elements are read. It is not the slot it fills.
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT && counter < elements.Length; counter++)
		{
			switch ((ShortcutKind)elements[counter].kind)
			{
			case ShortcutKind.Item:
				// Items are skipped without inventory. SetItemShortcutData takes the first bag
				// entry with the item number, or nothing if the item is not owned.
				if (_bag == null) { break; }
				var itemShortcutData = SetItemShortcutData(_bag, elements[counter].id);
				if (itemShortcutData != null)
				{
					myCharaShortcut.ShortcutSet(elements[counter].index, itemShortcutData);
				}
				break;
			case ShortcutKind.Skill:
				var skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(elements[counter].id);

				if (skillEle != null)
				{
					SkillInstance skillInst = skillList.Find(check => check.SkillItemNo == skillEle.skill_item_no);
					if (skillInst == null)
					{
						skillInst = new SkillInstance(skillEle);
						skillList.Add(skillInst);
					}
					SkillShortcutData skillShortcutData = new SkillShortcutData(skillInst);
					SkillInfoCreate(skillEle.skill_item_no, ref skillShortcutData);

					myCharaShortcut.ShortcutSet(elements[counter].index, skillShortcutData);
				}
				break;
			case ShortcutKind.Emotion:
				var emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.find(elements[counter].id);

				if (emotionElement != null)
				{
					EmotionShortcutData resultEmotionData = new EmotionShortcutData(emotionElement);
					myCharaShortcut.ShortcutSet(elements[counter].index, resultEmotionData);
				}
				break;
			case ShortcutKind.Attack:
				var attackData = SetSpecialShortcutData(SkillItemElement.SkillTrigger.NormalAttack, ref speAttackEle);
				myCharaShortcut.ShortcutSet(elements[counter].index, attackData);
				break;
			case ShortcutKind.Jump:
				var jumpData = SetSpecialShortcutData(SkillItemElement.SkillTrigger.Jump, ref speJumpEle);
				myCharaShortcut.ShortcutSet(elements[counter].index, jumpData);
				break;
			case ShortcutKind.Step:
				var stepData = SetSpecialShortcutData(SkillItemElement.SkillTrigger.Dash, ref speStepEle);
				myCharaShortcut.ShortcutSet(elements[counter].index, stepData);
				break;
			default:
				break;
			}
		}
		// Redraws once after all slots are placed.
		ShortCutButtonUpdate();
	}

	/// <summary>
	/// Like SetShortcutDataWithoutSave, but every slot is cleared and then saved to PlayerPrefs. A
	/// null or empty element list falls back to the fixed old layout.
	/// </summary>
	public void SetShortcutData(InventoryListResponsePacket.Bag[] _bag, IShortcutElement[] elements)
	{
		// ショートカットのクリア
		{
			ShortcutData clearData = new ShortcutData();
			for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
			{
				// Clears and saves every slot first, so slots not listed in elements end up empty
				// in storage.
				ShortcutSave(clearData, ShortcutKind.Non, counter, string.Empty);
			}
		}

		if (elements != null && elements.Length > 0)
		{
			SkillItemElement speAttackEle = null;
			SkillItemElement speJumpEle = null;
			SkillItemElement speStepEle = null;
			List<SkillInstance> skillList = new List<SkillInstance>();

			for (int counter = 0; counter < SHORTCUT_MAX_COUNT && counter < elements.Length; counter++)
			{
				switch ((ShortcutKind)elements[counter].kind)
				{
				case ShortcutKind.Item:
					if (_bag == null) { break; }
					var itemShortcutData = SetItemShortcutData(_bag, elements[counter].id);
					if (itemShortcutData != null)
					{
						// Items are stored by unique id. A default item the player does not own
						// leaves its slot empty.
						ShortcutSave(itemShortcutData, ShortcutKind.Item, elements[counter].index, itemShortcutData.itemUniqueID.ToString());
					}
					break;
				case ShortcutKind.Skill:
					var skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(elements[counter].id);

					if (skillEle != null)
					{
						SkillInstance skillInst = skillList.Find(check => check.SkillItemNo == skillEle.skill_item_no);
						if (skillInst == null)
						{
							skillInst = new SkillInstance(skillEle);
							skillList.Add(skillInst);
						}
						SkillShortcutData skillShortcutData = new SkillShortcutData(skillInst);
						SkillInfoCreate(skillEle.skill_item_no, ref skillShortcutData);

						ShortcutSave(skillShortcutData, ShortcutKind.Skill, elements[counter].index, skillEle.skill_item_no.ToString());
					}
					break;
				case ShortcutKind.Emotion:
					var emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.find(elements[counter].id);

					if (emotionElement != null)
					{
						EmotionShortcutData resultEmotionData = new EmotionShortcutData(emotionElement);
						ShortcutSave(resultEmotionData, ShortcutKind.Emotion, elements[counter].index, emotionElement.emotion_no.ToString());
					}
					break;
				case ShortcutKind.Attack:
					var attackData = SetSpecialShortcutData(SkillItemElement.SkillTrigger.NormalAttack, ref speAttackEle);
					// The saved kind comes from the special data itself, and the value is the
					// skill item number of the looked-up trigger skill.
					ShortcutSave(attackData, attackData.kind, elements[counter].index, attackData.ele.skill_item_no.ToString());
					break;
				case ShortcutKind.Jump:
					var jumpData = SetSpecialShortcutData(SkillItemElement.SkillTrigger.Jump, ref speJumpEle);
					ShortcutSave(jumpData, jumpData.kind, elements[counter].index, jumpData.ele.skill_item_no.ToString());
					break;
				case ShortcutKind.Step:
					var stepData = SetSpecialShortcutData(SkillItemElement.SkillTrigger.Dash, ref speStepEle);
					ShortcutSave(stepData, stepData.kind, elements[counter].index, stepData.ele.skill_item_no.ToString());
					break;
				default:
					break;
				}
			}
		}
		else
		{
			SetDefaultShortcutData_OldSetting();
		}
	}

	/// <summary>
	/// Fills the emotion bar from the element list through its own save methods. An emotion id
	/// missing from the table resets that slot. A null or empty list resets the whole emotion bar.
	/// </summary>
	public void SetEmotionShortcutData(IEmotionShortcutElement[] elements)
	{
		if (elements != null && elements.Length > 0)
		{
			for (int counter = 0; counter < SHORTCUT_MAX_COUNT && counter < elements.Length; counter++)
			{
				var emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.find(elements[counter].emoId);
				if (emotionElement != null)
				{
					EmotionShortcutData EmotionShortcutData = new EmotionShortcutData(emotionElement);
					myEmotionCharaShortcut.ShortcutSave(EmotionShortcutData, ShortcutKind.Emotion, elements[counter].index, emotionElement.emotion_no.ToString(), m_loginCharaNo);
				}
				else
				{
					myEmotionCharaShortcut.ShortcutReset(elements[counter].index, m_loginCharaNo);
				}
			}
		}
		else
		{
			SetDefaultEmotionShortcutData_OldSetting();
		}
	}

	/// <summary>
	/// Fixed layout used when no element list is given: emotion 1 goes in slot 0, and then attack,
	/// jump and step go on the fourth, fifth and sixth buttons of pages 0 to 4. For example, slot 9
	/// is page 1 (9 / 6), button 3 (9 % 6, zero-based).
	/// </summary>
	private void SetDefaultShortcutData_OldSetting()
	{
		// 表情スキルのデフォルトの取得
		{
			var emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.find(1);
			var emotionShortcutData = new EmotionShortcutData(emotionElement);
			ShortcutSave(emotionShortcutData, ShortcutKind.Emotion, 0, emotionElement.emotion_no.ToString());
		}
		// 基本スキルのデフォルトの取得
		{
			var attackEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.FindSkill(SkillItemElement.SkillTrigger.NormalAttack);
			var speAttack = new SpecialShortcutData(attackEle);

			// The same SpecialShortcutData object is placed in all five attack slots. The jump and
			// step objects below are shared in the same way.
			ShortcutSave(speAttack, ShortcutKind.Attack, 3, attackEle.skill_item_no.ToString());		//4
			ShortcutSave(speAttack, ShortcutKind.Attack, 9, attackEle.skill_item_no.ToString());		//10
			ShortcutSave(speAttack, ShortcutKind.Attack, 15, attackEle.skill_item_no.ToString());		//16
			ShortcutSave(speAttack, ShortcutKind.Attack, 21, attackEle.skill_item_no.ToString());		//22
			ShortcutSave(speAttack, ShortcutKind.Attack, 27, attackEle.skill_item_no.ToString());		//28

			var jumpEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.FindSkill(SkillItemElement.SkillTrigger.Jump);
			var speJump = new SpecialShortcutData(jumpEle);

			ShortcutSave(speJump, ShortcutKind.Jump, 4, jumpEle.skill_item_no.ToString());    //5
			ShortcutSave(speJump, ShortcutKind.Jump, 10, jumpEle.skill_item_no.ToString());   //11
			ShortcutSave(speJump, ShortcutKind.Jump, 16, jumpEle.skill_item_no.ToString());   //17
			ShortcutSave(speJump, ShortcutKind.Jump, 22, jumpEle.skill_item_no.ToString());   //23
			ShortcutSave(speJump, ShortcutKind.Jump, 28, jumpEle.skill_item_no.ToString());   //29

			var stepEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.FindSkill(SkillItemElement.SkillTrigger.Dash);
			var speStep = new SpecialShortcutData(stepEle);

			ShortcutSave(speStep, ShortcutKind.Step, 5, stepEle.skill_item_no.ToString());		//6
			ShortcutSave(speStep, ShortcutKind.Step, 11, stepEle.skill_item_no.ToString());		//12
			ShortcutSave(speStep, ShortcutKind.Step, 17, stepEle.skill_item_no.ToString());		//18
			ShortcutSave(speStep, ShortcutKind.Step, 23, stepEle.skill_item_no.ToString());		//24
			ShortcutSave(speStep, ShortcutKind.Step, 29, stepEle.skill_item_no.ToString());		//30
		}
	}

	/// <summary>
	/// Resets every emotion slot for the login character.
	/// </summary>
	private void SetDefaultEmotionShortcutData_OldSetting()
	{
		// 表情バーのDefault Save先頭初期化
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			myEmotionCharaShortcut.ShortcutReset(counter, m_loginCharaNo);
		}
	}

	/// <summary>
	/// デフォルトのショートカットにリセットする
	/// </summary>
	/// <param name="_bag">インベントリのデータ。nullの場合は装備を復旧しない</param>
	public void SetDefaultShortcutData(InventoryListResponsePacket.Bag[] _bag = null)
	{
		// The same default element array feeds both the normal bar, by kind and id, and the
		// emotion bar, by emoId.
		var defaultElements = GlobalResources.GLOBAL_RESOURCES.defaultShortcutData.elements;
		SetShortcutData(_bag, defaultElements);
		SetEmotionShortcutData(defaultElements);

		// Starts the learning check without waiting for it, so skill defaults the character has
		// not learned are cleared after this method returns.
		StartCoroutine(ShortcutSkillLearningCheck());
	}

	/// <summary>
	/// アイテムIDからアイテムショートカットデータを作成する
	/// </summary>
	/// <param name="_bag"></param>
	/// <param name="_itemNo"></param>
	/// <returns></returns>
	private ItemShortcutData SetItemShortcutData(InventoryListResponsePacket.Bag[] _bag, int _itemNo)
	{
		// Matches by item number, not unique id, and takes the first bag entry that has it.
		// Returns null when the item is not owned.
		for (int index = 0; index < _bag.Length; index++)
		{
			if (_bag[index].itemNo == _itemNo)
			{
				ItemInfo iteminfo = new ItemInfo(_bag[index].itemUniqueNo, _bag[index].itemNo, _bag[index].itemCount);
				ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
				iteminfo.m_itemTexture = item.iconPath;
				iteminfo.m_itemName = item.jpName;

				return new ItemShortcutData(_bag[index].itemUniqueNo) { itemInfo = iteminfo, };
			}
		}
		return null;
	}

	/// <summary>
	/// 通常攻撃、ジャンプ、ダッシュ用
	/// </summary>
	/// <param name="_trigger"></param>
	/// <param name="_ele"></param>
	/// <returns></returns>
	private SpecialShortcutData SetSpecialShortcutData(SkillItemElement.SkillTrigger _trigger, ref SkillItemElement _ele)
	{
		// Looks up the trigger's skill only the first time it is needed in a call. Later elements
		// of that trigger reuse the element through ref.
		if (_ele == null)
		{
			_ele = GlobalResources.GLOBAL_RESOURCES.skillItemData.FindSkill(_trigger);
		}

		SpecialShortcutData resultData = new SpecialShortcutData(_ele);

		return resultData;
	}

	// アイテム情報作成
	public void ItemInfoCreate(InventoryListResponsePacket in_resPacket, long in_itemUniqueID, ref ItemShortcutData itemShortcutData)
	{
		// Searches only the first inBagItemCount bag entries for the unique id. For equipment it
		// returns without setting itemInfo, so the slot keeps a null itemInfo and shows an empty
		// button.
		for (int index = 0; index < in_resPacket.inBagItemCount; index++)
		{
			if (in_resPacket.inBag[index].itemUniqueNo == in_itemUniqueID)
			{
				ItemInfo iteminfo = new ItemInfo(in_resPacket.inBag[index].itemUniqueNo, in_resPacket.inBag[index].itemNo, in_resPacket.inBag[index].itemCount);
				var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
                if (item.isEquipItem)
                {
					return;
                }

				iteminfo.m_itemTexture = item.iconPath;
				iteminfo.m_itemName = item.jpName;

				itemShortcutData.itemInfo = iteminfo;
				break;
			}
		}
	}

	// アイテム情報作成
	public void ItemInfoCreate(InventoryListResponsePacket in_resPacket, long in_itemUniqueID, int in_shortcutIndex)
	{
		// Unlike the ref overload, this saves the slot and makes no equipment check. If the unique
		// id is not in the bag, nothing is saved.
		for (int index = 0; index < in_resPacket.inBagItemCount; index++)
		{
			if (in_resPacket.inBag[index].itemUniqueNo == in_itemUniqueID)
			{
				ItemInfo iteminfo = new ItemInfo(
					in_resPacket.inBag[index].itemUniqueNo,
					in_resPacket.inBag[index].itemNo,
					in_resPacket.inBag[index].itemCount
				);

				var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);

				iteminfo.m_itemTexture = item.iconPath;
				iteminfo.m_itemName = item.jpName;

				ItemShortcutData itemShortcutData = new ItemShortcutData(in_itemUniqueID);
				itemShortcutData.itemInfo = iteminfo;

				ShortcutSave(itemShortcutData, ShortcutKind.Item, in_shortcutIndex, in_itemUniqueID.ToString());
				break;
			}
		}
	}

	// スキル情報作成(SAAとか)
	private void SkillInfoCreate(int in_skillItemNo, ref SkillShortcutData skillShortcutData)
	{
		// Name, level and icon come from the skill item, and the skill point cost and skillNo come
		// from its charge0 normal skill. SkillCoolTimeSet matches on skillNo, while the learning
		// check matches on skillItemNo.
		var skillItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(in_skillItemNo);
		var skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(skillItem.charge0_normal_skill_id);

		SkillInfo skillInfo = new SkillInfo(skillItem.japanese_name, skillItem.skill_level, skill.consume_skill_point, skillItem.icon_texture_name);
		skillInfo.skillNo = skill.skill_no;
		skillInfo.skillItemNo = skillItem.skill_item_no;

		skillShortcutData.skillInfo = skillInfo;
	}


	/// <summary>
	/// Refreshes the inventory and equip list, then updates every slot holding the first bag entry
	/// with this item number. If no bag entry has it, the slots registered for the item number are
	/// reset.
	/// </summary>
	public IEnumerator ItemShortCutUpdate(int in_itemNo)
	{
		// アイテム追加取得時の表示更新用に格納
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { bags = inResPacket.inBag; },
			new InventoryListRequestPacket());
		yield return GetEquipList();

		// 該当アイテムを持ってるのであれば更新
		for (int counter = 0; counter < bags.Length; counter++)
		{
			if (bags[counter].itemNo == in_itemNo)
			{
				// Slots are found by the bag entry's unique id. If none hold it, no redraw
				// happens.
				int[] indexs = myCharaShortcut.GetItemIndexs(bags[counter].itemUniqueNo);
				if (indexs.Length > 0)
				{
					ItemInfo iteminfo = new ItemInfo(bags[counter].itemUniqueNo, bags[counter].itemNo, bags[counter].itemCount);
					var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
					iteminfo.m_itemTexture = item.iconPath;
					iteminfo.m_itemName = item.jpName;

					for (int index = 0; index < indexs.Length; index++)
					{
						ItemShortcutData shortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[indexs[index]];
						shortcutData.itemInfo = iteminfo;
						myCharaShortcut.ShortcutSet(indexs[index], shortcutData);
					}

					ShortCutButtonUpdate(m_EqListPacket, bags);
				}
				// Stops at the first bag entry with the item number, even when other stacks of the
				// same item exist.
				yield break;
			}
		}

		// 所持してないのであれば削除
		List<int> sIndexs = myCharaShortcut.GetItemIndexs(in_itemNo);
		if (sIndexs.Count > 0)
		{
			for (int index = 0; index < sIndexs.Count; index++)
			{
				ShortcutReset(sIndexs[index]);
			}

			ShortCutButtonUpdate(m_EqListPacket, bags);
		}
	}

	public Coroutine itemShortCutUpdate(int[] in_itemNo)
	{
		// Wrapper that runs the array overload as a coroutine on this manager.
		return StartCoroutine(ItemShortCutUpdate(in_itemNo));
	}

	/// <summary>
	/// Array form of the item number refresh. It only updates slots of owned items and never resets
	/// anything, and it redraws once for each item it updates.
	/// </summary>
	public IEnumerator ItemShortCutUpdate(int[] in_itemNo)
	{
		// アイテム追加取得時の表示更新用に格納
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { bags = inResPacket.inBag; },
			new InventoryListRequestPacket());
		yield return GetEquipList();

		for (int indexB = 0; indexB < in_itemNo.Length; indexB++)
		{
			for (int indexA = 0; indexA < bags.Length; indexA++)
			{
				// 該当アイテムを持ってるのであれば更新
				if (bags[indexA].itemNo == in_itemNo[indexB])
				{
					int[] indexs = myCharaShortcut.GetItemIndexs(bags[indexA].itemUniqueNo);
					if (indexs.Length > 0)
					{
						ItemInfo iteminfo = new ItemInfo(bags[indexA].itemUniqueNo, bags[indexA].itemNo, bags[indexA].itemCount);
						var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
						iteminfo.m_itemTexture = item.iconPath;
						iteminfo.m_itemName = item.jpName;

						for (int index = 0; index < indexs.Length; index++)
						{
							ItemShortcutData shortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[indexs[index]];
							shortcutData.itemInfo = iteminfo;
							myCharaShortcut.ShortcutSet(indexs[index], shortcutData);
						}

						ShortCutButtonUpdate(m_EqListPacket, bags);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same flow as the item number overload, but matched by unique id. If the unique id is gone
	/// from the bag, every slot holding it is reset.
	/// </summary>
	public IEnumerator ItemShortCutUpdate(long in_uniqueID)
	{
		// アイテム追加取得時の表示更新用に格納
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { bags = inResPacket.inBag; },
			new InventoryListRequestPacket());
		yield return GetEquipList();

		// 該当アイテムを持ってるのであれば更新
		for (int counter = 0; counter < bags.Length; counter++)
		{
			if (bags[counter].itemUniqueNo == in_uniqueID)
			{
				int[] indexs = myCharaShortcut.GetItemIndexs(in_uniqueID);
				if (indexs.Length > 0)
				{
					ItemInfo iteminfo = new ItemInfo(bags[counter].itemUniqueNo, bags[counter].itemNo, bags[counter].itemCount);
					var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
					iteminfo.m_itemTexture = item.iconPath;
					iteminfo.m_itemName = item.jpName;

					for (int index = 0; index < indexs.Length; index++)
					{
						ItemShortcutData shortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[indexs[index]];
						shortcutData.itemInfo = iteminfo;
						myCharaShortcut.ShortcutSet(indexs[index], shortcutData);
					}

					ShortCutButtonUpdate(m_EqListPacket, bags);
				}
				yield break;
			}
		}

		// 所持してないのであれば削除
		int[] sIndexs = myCharaShortcut.GetItemIndexs(in_uniqueID);
		if (sIndexs.Length > 0)
		{
			foreach (var index in sIndexs)
			{
				ShortcutReset(index);
			}

			ShortCutButtonUpdate(m_EqListPacket, bags);
		}
	}
	/// <summary>
	/// Processes each unique id like the single overload, updating or resetting its slots, but
	/// redraws only once after all of them.
	/// </summary>
	public IEnumerator ItemShortCutUpdate(long[] in_uniqueID)
	{
		// アイテム追加取得時の表示更新用に格納
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { bags = inResPacket.inBag; },
			new InventoryListRequestPacket());
		yield return GetEquipList();

		for (int indexB = 0; indexB < in_uniqueID.Length; indexB++)
		{
			bool foundItem = false;
			// 該当アイテムを持ってるのであれば更新
			for (int indexA = 0; indexA < bags.Length; indexA++)
			{
				if (bags[indexA].itemUniqueNo == in_uniqueID[indexB])
				{
					int[] indexs = myCharaShortcut.GetItemIndexs(in_uniqueID[indexB]);
					if (indexs.Length > 0)
					{
						ItemInfo iteminfo = new ItemInfo(bags[indexA].itemUniqueNo, bags[indexA].itemNo, bags[indexA].itemCount);
						var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
						iteminfo.m_itemTexture = item.iconPath;
						iteminfo.m_itemName = item.jpName;

						for (int index = 0; index < indexs.Length; index++)
						{
							ItemShortcutData shortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[indexs[index]];
							shortcutData.itemInfo = iteminfo;
							myCharaShortcut.ShortcutSet(indexs[index], shortcutData);
						}
					}
					foundItem = true;
					break;
				}
			}
			if (foundItem) { continue; }

			// 所持してないのであれば削除
			int[] sIndexs = myCharaShortcut.GetItemIndexs(in_uniqueID[indexB]);
			if (sIndexs.Length > 0)
			{
				foreach (var index in sIndexs)
				{
					ShortcutReset(index);
				}
			}
		}

		ShortCutButtonUpdate(m_EqListPacket, bags);
	}


	/// <summary>
	/// アイテムショートカットの情報最新化
	/// </summary>
	/// <returns>The short cut update.</returns>
	public IEnumerator AllItemShortCutUpdate()
	{
		// アイテム追加取得時の表示更新用に格納
		InventoryListResponsePacket.Bag[] bags = null;
		// Fetches fresh inventory and equip data, then delegates to AllItemUpdate.
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { bags = inResPacket.inBag; },
			new InventoryListRequestPacket());
		yield return GetEquipList();

		AllItemUpdate(bags, m_EqListPacket);
	}


	/// <summary>
	/// アイテムショートカットの最新化（コルーチぬなし）
	/// </summary>
	/// <param name="bags"></param>
	/// <param name="equipInfo"></param>
	public void AllItemUpdate(InventoryListResponsePacket.Bag[] bags, EquipListResponsePacket equipInfo)
	{
		// Goes through every item slot. A slot whose unique id is still in the bag gets fresh
		// count, icon and name; one whose id is gone is reset and saved as empty. One redraw
		// follows.
		for (int counter = 0; counter < myCharaShortcut.shortcutData.Length; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] is not ItemShortcutData iData) { continue; }

			int idx = Array.FindIndex(bags, bag => iData.itemUniqueID == bag.itemUniqueNo);
			// 所持してるかどうか
			if (idx >= 0)
			{
				var item_info = bags[idx];
				ItemInfo iteminfo = new ItemInfo(item_info.itemUniqueNo, item_info.itemNo, item_info.itemCount);
				var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
				iteminfo.m_itemTexture = item.iconPath;
				iteminfo.m_itemName = item.jpName;

				iData.itemInfo = iteminfo;
				myCharaShortcut.ShortcutSet(counter, iData);
			}
			else
			{
				ShortcutReset(counter);
			}
		}

		ShortCutButtonUpdate(equipInfo, bags);
	}
	/// <summary>
	/// アイテムショートカットの最新化（コルーチぬなし、new List）
	/// </summary>
	/// <param name="bagList"></param>
	/// <param name="equipInfo"></param>
	public void AllItemUpdate(System.Collections.Generic.List<InventoryListResponsePacket.Bag> bagList, EquipListResponsePacket equipInfo)
	{
		// Same as the array overload, but searches a List and converts it to an array for the
		// redraw.
		for (int counter = 0; counter < myCharaShortcut.shortcutData.Length; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] is not ItemShortcutData iData) { continue; }

			int idx = bagList.FindIndex(bag => bag.itemUniqueNo == iData.itemUniqueID);

			// 所持してるかどうか
			if (idx >= 0)
			{
				var item_info = bagList[idx];
				ItemInfo iteminfo = new ItemInfo(item_info.itemUniqueNo, item_info.itemNo, item_info.itemCount);
				var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(iteminfo.m_itemNo);
				iteminfo.m_itemTexture = item.iconPath;
				iteminfo.m_itemName = item.jpName;

				iData.itemInfo = iteminfo;
				myCharaShortcut.ShortcutSet(counter, iData);
			}
			else
			{
				ShortcutReset(counter);
			}
		}

		ShortCutButtonUpdate(equipInfo, bagList.ToArray());
	}


	/// <summary>
	/// 次のショートカットページに切り替える
	/// </summary>
	public void ShortCutChange()
	{
		// Moves to the next page and wraps to 0. For example, with 5 pages, page 4 becomes 5 and
		// then 0.
		ShortCutIndex++;
		if (ShortCutIndex >= ShortcutPageMax)
		{
			ShortCutIndex = 0;
		}

		ShortCutButtonUpdate(m_EqListPacket, m_ItemList);
	}

	/// <summary>
	/// shortcut bar, 引数で指定したindexに変更
	/// </summary>
	public void ShortCutChange(int index)
	{
		// Out-of-range or negative indexes fall back to page 0. The setter fires for the requested
		// index first and then for 0.
		ShortCutIndex = index;
		if (index >= ShortcutPageMax || index < 0)
		{
			ShortCutIndex = 0;
		}

		ShortCutButtonUpdate(m_EqListPacket, m_ItemList);
	}

	/// <summary>
	/// ショートカットボタン再描画（Coroutine化）
	/// </summary>
	public void ShortCutButtonUpdate()
	{
		// Passing nulls makes the task fetch the equip list and inventory itself.
		StartCoroutine(ShortCutButtonUpdateTask(null, null));
	}

	/////////////////////////////////////////////////////////////////////////
	///
	/// ショートカット表示の更新-----------------------------------ここから
	///
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ショートカットの表示更新(EqList、Bag指定あり)
	/// </summary>
	public void ShortCutButtonUpdate(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] ItemList)
	{
		StartCoroutine(ShortCutButtonUpdateTask(EqListPacket, ItemList));
	}

	// 再描画本文
	private IEnumerator ShortCutButtonUpdateTask(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] ItemList)
	{
		// The first slot of the page is the page index times six. It is recomputed after each
		// fetch because the page can change while the coroutine waits.
		int nowIndex = ShortCutGetIndex();

		switch (m_mode)
		{

		case ShortcutMode.Normal:

			// Daq変数を使用しているスレッドもあるので、処理の取得だけ行う
			if (EqListPacket == null)
			{
				// A null packet causes a fetch. The result is read back from m_EqListPacket after
				// the wait.
				yield return GetEquipList();
				EqListPacket = m_EqListPacket;
				nowIndex = ShortCutGetIndex();
			}

			if (ItemList == null)
			{
				yield return GetInventoryItemList();
				ItemList = m_ItemList;
				nowIndex = ShortCutGetIndex();
			}
			else
			{
				// A supplied list is cached in m_ItemList. A supplied equip packet is not cached.
				m_ItemList = ItemList;
			}

			// Button i shows slot nowIndex + i. The slot's class type chooses how it is drawn, and
			// a slot with missing content or an unknown type resets the button.
			for (int index = 0; index < shortcutControllers.Length; index++)
			{
				if (myCharaShortcut.shortcutData[nowIndex].shortCutClassType == ShortCutDataType.SKILL)
				{
					SkillShortcutData skillShortcutData = myCharaShortcut.shortcutData[nowIndex] as SkillShortcutData;

					if ((skillShortcutData != null) && (skillShortcutData.skill != null))
					{
						// Skill buttons also receive the slot's equip-check and forced no-use
						// data, and whether the skill item is sealed.
						shortcutControllers[index].ShortCutSet(skillShortcutData.skill,
						                                       skillShortcutData.skillInfo.textureName,
						                                       skillShortcutData.skill.CoolStartTime,
						                                       skillShortcutData.skill.CoolEndTime,
						                                       skillShortcutData.eqListPacket,
						                                       skillShortcutData.eqListbags,
						                                       skillShortcutData.eqPacketUseTime,
						                                       skillShortcutData.forceNotUseSkillTime,
						                                       m_sealed_skill_manager.IsSealdSkill(skillShortcutData.skillInfo.skillItemNo));
					}
					else
					{
						shortcutControllers[index].ButtonReset();
					}
				}
				else if (myCharaShortcut.shortcutData[nowIndex].shortCutClassType == ShortCutDataType.ITEM)
				{
					ItemShortcutData iteminfo = myCharaShortcut.shortcutData[nowIndex] as ItemShortcutData;

					if ((iteminfo != null) && (iteminfo.itemInfo != null))
					{
						shortcutControllers[index].ShortCutSet(iteminfo.itemInfo, iteminfo.coolStartTime, iteminfo.coolEndTime);
					}
					else
					{
						shortcutControllers[index].ButtonReset();
					}
				}
				else if (myCharaShortcut.shortcutData[nowIndex].shortCutClassType == ShortCutDataType.EMOTION)
				{
					EmotionShortcutData emotionData = myCharaShortcut.shortcutData[nowIndex] as EmotionShortcutData;

					if ((emotionData != null) && (emotionData.emotionEle != null))
					{
						shortcutControllers[index].ShortCutSet(emotionData.emotionEle);
					}
					else
					{
						shortcutControllers[index].ButtonReset();
					}
				}
				else if (myCharaShortcut.shortcutData[nowIndex].shortCutClassType == ShortCutDataType.SPECIAL)
				{
					SpecialShortcutData speData = myCharaShortcut.shortcutData[nowIndex] as SpecialShortcutData;

					if ((speData != null) && (speData.ele != null))
					{
						shortcutControllers[index].ShortCutSet(speData.kind, speData.ele, m_sealed_skill_manager.IsSealdSkill(speData.ele.skill_item_no));
					}
					else
					{
						shortcutControllers[index].ButtonReset();
					}
				}
				else
				{
					shortcutControllers[index].ButtonReset();
				}

				nowIndex++;
			}
			break;

		case ShortcutMode.Emotion:

			// Emotion mode reads the separate emotion container, with the same page offset.
			for (int index = 0; index < shortcutControllers.Length; index++)
			{
				EmotionShortcutData emotionData = myEmotionCharaShortcut.shortcutData[nowIndex] as EmotionShortcutData;

				if ((emotionData != null) && (emotionData.emotionEle != null))
				{
					shortcutControllers[index].ShortCutSet(emotionData.emotionEle);
				}
				else
				{
					shortcutControllers[index].ButtonReset();
				}

				++nowIndex;
			}

			break;

		case ShortcutMode.Boarding:
			// Boarding mode draws weapon skills starting at the same page offset.
			UpdateBoardingShortCut(nowIndex);
			break;
		}

		// Fires after every mode, including when a fetch delayed the redraw.
		onUpdateShortCut.Invoke(ShortCutIndex);
	}

	public void ResetShortcutButton()
	{
		// Clears the visible buttons only. The slot data and saved keys are kept.
		for (int counter = 0; counter < shortcutControllers.Length; counter++)
		{
			shortcutControllers[counter].ButtonReset();
		}
	}

	/////////////////////////////////////////////////////////////////////////
	///
	/// ショートカット関連 ---------------------------------------ここまで
	///
	/////////////////////////////////////////////////////////////////////////


	// shortcutの表示開始位置を（ページ数で加味した）顕在化
	private int ShortCutGetIndex()
	{
		// For example, page 2 starts at slot 2 × 6 = 12.
		return ShortCutIndex * shortcutControllers.Length;
	}

	/// <summary>
	/// 所有しているItemに対してCoolTimeを更新する
	/// </summary>
	/// <param name="sTime"></param>
	/// <param name="isPvRule"></param>
	/// <param name="isEquip"></param>
	/// <param name="equipItem"></param>
	private void ItemAllSetCoolTime(float sTime, bool isPvRule, bool isEquip, ItemElement equipItem)
	{
		// Gives every item slot whose cool time has ended by sTime a new cool time that starts at
		// sTime. Slots still cooling are left alone. Visible buttons are updated at once.
		int startIndex = ShortCutGetIndex();

		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] != null &&
				myCharaShortcut.shortcutData[counter] is ItemShortcutData)
			{
				ItemShortcutData itemData = (ItemShortcutData)myCharaShortcut.shortcutData[counter];
				if (itemData.itemInfo == null) { continue; }
				if (itemData.coolEndTime > sTime) { continue; }

				var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemData.itemInfo.m_itemNo);
				float coolTime = 0f;

				// Pv時は強制クールタイム
				if (isPvRule)
				{
					// Under a PV rule the item's cool time is multiplied. For example, cooltime 3
					// with the PV factor 10 gives 30 seconds.
					coolTime = itemElement.cooltime * m_PvItemUsedCoolTime;
				}
				// 攻城戦では固定クールタイム
				else if (TowerAttackController.m_inst != null)
				{
					// Siege overrides the item's own value with a fixed time. This applies
					// whenever a tower attack controller exists.
					coolTime = m_SiegeItemUsedCoolTime;
				}
				// クールタイムの設定がない場合はデフォルトクールタイム
				else
				{
					// An item with no positive cool time uses the default. For example, a cooltime
					// of 0 gives m_ItemUsedCoolTime, 2 seconds unless Start changed it.
					coolTime = (itemElement.cooltime <= 0) ? m_ItemUsedCoolTime : itemElement.cooltime;
				}

				// 同じアイテムタイプで装備品の場合、かつ、デフォルト以上のクールタイムをもっている場合は
				// Effect表示用のデータを別で減らすかどうかの判定も行うので、あらかじめキープしておく
				bool shortCutEquipEffCheck = false;
				//----- 装備品の変更の場合クールタイムを付与する ここから -----
				if (isEquip &&
						((equipItem.isWeapon && itemElement.isWeapon) ||
							(equipItem.isArmor && equipItem.isHead && itemElement.isArmor && itemElement.isHead) ||
							(equipItem.isArmor && equipItem.isTop && itemElement.isArmor && itemElement.isTop) ||
							(equipItem.isArmor && equipItem.isBottom && itemElement.isArmor && itemElement.isBottom) ||
							(equipItem.isArmor && equipItem.isAccessory && itemElement.isArmor && itemElement.isAccessory) ||
							(equipItem.isArmor && equipItem.isShield && itemElement.isArmor && itemElement.isShield))
					)
				{
					// Reached only for an equipment change where both items share a weapon or
					// armor part type. It then replaces any cool time chosen above. itemUse passes
					// isEquip false, and short-circuiting keeps the null equipItem unread.
					coolTime = m_ShortCutEquipCoolTime;
					shortCutEquipEffCheck = true;
				}
				//---- 装備品の変更の場合クールタイムを付与する ここまで -----

				itemData.coolStartTime = sTime;
				itemData.coolEndTime = sTime + coolTime;
				myCharaShortcut.ShortcutSet(counter, itemData);

				if ((counter >= startIndex) && (counter < startIndex + POKET_ITEM_COUNT))
				{
					// This equals counter - startIndex, the button that shows this slot on the
					// current page.
					int IDX = counter - (POKET_ITEM_COUNT * ShortCutIndex);
					if (shortcutControllers[IDX].kind == ShortcutKind.Item)
					{
						shortcutControllers[IDX].SetCoolTime(sTime, itemData.coolEndTime);
					}
				}

				// Itemがクールタイム中で再表示した場合は、クールタイムの情報を更新する
				if (shortCutEquipEffCheck)
				{
					// Only equipment-change cool times are saved, so LoadShortCut can restore them
					// after a restart.
					ShortcutSave(itemData, itemData.kind, counter, itemData.itemUniqueID.ToString(), itemData.coolStartTime, itemData.coolEndTime);
				}
			}
		}
	}


	/// <summary>
	/// スキルのクールタイムを設定する
	/// </summary>
	/// <param name="sInst"></param>
	/// <param name="inSkillNo"></param>
	/// <param name="sTime"></param>
	/// <param name="eTime"></param>
	public void SkillCoolTimeSet(SkillInstance sInst, int inSkillNo, float sTime, float eTime)
	{
		// Skill numbers of 0 or below are ignored. Slots are matched on skillInfo.skillNo, receive
		// the new instance, and any visible matching button gets the new cool time.
		if (inSkillNo <= 0) { return; }
		int startIndex = ShortCutGetIndex();

		// WvWではスキル下当医部分がWeaponSkillに縦で差し替わって、表示されるので
		// クールタイムも表示中のショートカットから取得する
		Shortcut shortcut = null;
		if( Mode == ShortcutMode.Boarding)
		{
			// In boarding mode the weapon skill slots are searched, because they are what the
			// buttons show.
			shortcut = weaponSkill;
		}
		else
		{
			shortcut = myCharaShortcut;
		}

		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (shortcut.shortcutData[counter] != null && (shortcut.shortcutData[counter].kind == ShortcutKind.Skill))
			{
				SkillShortcutData skillData = (SkillShortcutData)shortcut.shortcutData[counter];
				if (skillData.skillInfo != null && skillData.skillInfo.skillNo == inSkillNo)
				{
					skillData.skill = sInst;
					shortcut.ShortcutSet(counter, skillData);

					if ((counter >= startIndex) && (counter < startIndex + POKET_ITEM_COUNT))
					{
						int IDX = counter - (POKET_ITEM_COUNT * ShortCutIndex);

						// The button is updated only if it still shows a skill, so a stale page
						// mapping cannot push skill timing onto another kind.
						if (shortcutControllers[IDX].kind == ShortcutKind.Skill)
						{
							shortcutControllers[IDX].SetCoolTime(skillData.skill.CoolStartTime, skillData.skill.CoolEndTime);
						}
					}
				}
			}
		}
	}

	//ボタンのプレスキャンセルフラグを立てる
	public void AllButtonCancel()
	{
		for (int counter = 0; counter < shortcutControllers.Length; counter++)
		{
			// Sets the press-cancel flag on all six buttons.
			shortcutControllers[counter].ButtonCancel();
		}
	}

	public void AllItemUseFlag(bool in_useFlag)
	{
		for (int counter = 0; counter < shortcutControllers.Length; counter++)
		{
			// Sets the same item-in-use flag on every button. itemUse clears it on every server
			// result.
			shortcutControllers[counter].isItemUsing = in_useFlag;
		}
	}


	/// <summary>
	/// 複数のボタンが、同じスキルの押下状態になっていないか検査する（ペア所持時に対する対象）
	/// </summary>
	public bool SameButtonPressCheck(UGUI.SkillTouchButtonController in_button)
	{
		// Returns true when another visible skill button with the same skill number is being
		// pressed. A non-skill button, or one without a skill instance, is never reported.
		if (in_button.kind != ShortcutKind.Skill || in_button.skillInstance == null)
		{
			return false;
		}

		for (int counter = 0; counter < shortcutControllers.Length; counter++)
		{
			// 自身は弾く
			if (shortcutControllers[counter].kind != ShortcutKind.Skill || in_button == shortcutControllers[counter])
			{
				continue;
			}

			// 同じスキルが存在しているボタンが押されていると、true
			if (shortcutControllers[counter].isPressing &&
				in_button.skillInstance.normalSkill.skill_no ==
				shortcutControllers[counter].skillInstance.normalSkill.skill_no)
			{
				return true;
			}
		}

		return false;
	}
	private void ItemUseCheck()
	{
		// Picks the queued button with the smallest priority number. For example, queue [4, 2, 0]
		// starts at button 4, switches to 2 because 4 > 2, and stops at the zero.
		UGUI.SkillTouchButtonController shortcutButton = shortcutControllers[ItemUseArray[0] - 1];

		for (int counter = 0; counter < ItemUseArray.Length; counter++)
		{
			if (ItemUseArray[counter] <= 0) { break; }

			if (shortcutButton.priority > ItemUseArray[counter])
			{
				shortcutButton = shortcutControllers[ItemUseArray[counter] - 1];
			}
		}

		// Uses the item only when that button holds item info, then always clears the queue.
		if (shortcutButton != null && shortcutButton.itemInfo != null)
		{
			ItemUse(shortcutButton);
		}

		ItemUseArrayReset();
	}

	public void ItemUseArrayAdd(byte in_priority)
	{
		// When the last entry is filled, the queue is full and the request is dropped. Duplicate
		// priorities are accepted.
		if (ItemUseArray[ItemUseArray.Length - 1] != 0) { return; }

		for (int counter = 0; counter < ItemUseArray.Length; counter++)
		{
			if (ItemUseArray[counter] == 0)
			{
				ItemUseArray[counter] = in_priority;
				return;
			}
		}
	}

	private void ItemUseArrayReset()
	{
		for (int counter = 0; counter < ItemUseArray.Length; counter++)
		{
			// Stops at the first zero, because entries are filled from the front and everything
			// after it is already zero.
			if (ItemUseArray[counter] == 0) { return; }
			ItemUseArray[counter] = 0;
		}
	}

	public Coroutine ItemUse(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		return StartCoroutine(itemUse(in_shortcutButton));
	}

	/// <summary>
	/// Asks the server to use the item by unique id. On OK it lowers the shared count, refreshes
	/// the slots, reports the use to quest progress and starts cool times. On every result it
	/// clears the item-in-use flag.
	/// </summary>
	private IEnumerator itemUse(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		ItemInfo itemInfo = in_shortcutButton.itemInfo;

		InventoryUseResponsePacket m_inventoryUseResPacket = null;
		yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
			inResPacket => { m_inventoryUseResPacket = inResPacket; },
			new InventoryUseRequestPacket(itemInfo.m_itemUniqueID));

		switch (m_inventoryUseResPacket.inResult)
		{
		case InventoryUseResponsePacket.Result.OK:
			// 成功レスポンス
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ItemUsed));	// アイテムを使用した

			// The count is lowered on the button's ItemInfo object. Slots that share that object
			// see the new count without being reloaded.
			itemInfo.m_itemNum--;

			// Slots are looked up by item number, so slots holding other stacks of the same item
			// also receive this ItemInfo.
			List<int> indexs = myCharaShortcut.GetItemIndexs(itemInfo.m_itemNo);

			if (indexs.Count > 0)
			{
				var startIndex = ShortCutGetIndex();

				foreach (int index in indexs)
				{
					ItemShortcutData shortcutData = null;
					if (myCharaShortcut.shortcutData[index] is ItemShortcutData)
					{
						shortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[index];
						shortcutData.itemInfo = itemInfo;
						myCharaShortcut.ShortcutSet(index, shortcutData);
					}
					// Only slots on the current page have a button to refresh. Their button index
					// is the slot minus the page's first slot.
					if (index >= startIndex && index < startIndex + POKET_ITEM_COUNT)
					{
						if (shortcutData != null)
						{
							shortcutControllers[index - startIndex].ShortCutSet(
								shortcutData.itemInfo, shortcutData.coolStartTime, shortcutData.coolEndTime);
						}
						else
						{
							shortcutControllers[index - startIndex].ButtonReset();
						}
					}
				}
			}

			SceneManager.questProgressManager?.SetTargetItemInfo(itemInfo.m_itemNo, -1);

			// Every owned item starts its cool time here, not just the one that was used, and
			// isPvRule chooses the PV multiplier.
			ItemAllSetCoolTime(Time.time, isPvRule, false, null);
			break;

		case InventoryUseResponsePacket.Result.AlreadyUsed:
			// 使用に失敗(もう使っている)
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ItemAlreadyUsed));
			break;

		case InventoryUseResponsePacket.Result.TargetNotFound:
			// あるアイテムがそもそも発見できないなど
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.ItemNotFound));
			break;
		}

		AllItemUseFlag(false);
	}


	/// <summary>
	/// スキルごとにEQPacketの最新値まで現在時刻を間接参照できるようにauto_skill_invalidを設定する
	/// </summary>
	private void SetUsedWeaponCheckEqlistInfo(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] bags, float eqPacketUseTime)
	{
		// 一時的に　受け取ったEqlisteが[物理or魔導]の場合は代理でスキル発動ができる、反映はLoginしなおし

		// 変更予定があるため、共通化処理はしない
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			// Passes the equip list, bags and time to every skill slot and to all six buttons,
			// whatever they currently show.
			if (myCharaShortcut.shortcutData[counter] is not SkillShortcutData ssData) { continue; }
			ssData.UsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);
		}
		if (shortcutControllers != null)
		{
			for (int counter = 0; counter < shortcutControllers.Length; counter++)
			{
				shortcutControllers[counter].SetUsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);
			}
		}
	}
	private void ResetUsedWeaponCheckEqlistInfo()
	{
		// 一時的に　受け取ったEqlisteが[物理or魔導]の場合は代理でスキル発動ができる、反映はLoginしなおし

		// 変更予定があるため、共通化処理はしない
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] is not SkillShortcutData ssData) { continue; }
			// Clears that equip-check data in every skill slot and on every button.
			ssData.ResetUsedWeaponCheckEqlistInfo();
		}
		if (shortcutControllers != null)
		{
			for (int counter = 0; counter < shortcutControllers.Length; counter++)
			{
				shortcutControllers[counter].ResetUsedWeaponCheckEqlistInfo();
			}
		}
	}

	/// <summary>
	/// スキルごとに自動スキルの発動抑制フラグを設定する(AutoSkill処理の最適化用)
	/// </summary>
	public void SetForceNotUseSkill(float forceNotUseSkillTime)
	{
		// 通常攻撃とダッシュ・ジャンプをオートスキルで発動しないように設定する
		// (送りつけのタイミングで中断抑止する操作をしていて、
		//  ブラストスキルチェック→通常攻撃抑制→ダッシュ発動のタイミングでのUpdate
		//  Dashがキャンセルかval_moveがNGで発動しないパターンがあり、
		//  Dash抑制を行うと以降のバックステップボタンの使用ができなくなる。
		//  コントローラー側で判定し直しているので、キー操作からの発動はできます)

		// 変更予定があるため、共通化処理はしない
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] is not SkillShortcutData ssData) { continue; }
			ssData.ForceNotUseSkill(forceNotUseSkillTime);
		}
		if (shortcutControllers != null)
		{
			for (int counter = 0; counter < shortcutControllers.Length; counter++)
			{
				// Only buttons whose visible slot holds skill data get the no-use time. Skill
				// slots on other pages were already set in the loop above.
				if (myCharaShortcut.shortcutData[ShortCutGetIndex() + counter] is SkillShortcutData)
					shortcutControllers[counter].SetForceNotUseSkill(forceNotUseSkillTime);
			}
		}
	}
	private void ResetForceNotUseSkill()
	{
		// 通常攻撃とダッシュ・ジャンプをオートスキルで発動しないように設定する
		// (送りつけのタイミングで中断抑止する操作をしていて、
		//  ブラストスキルチェック→通常攻撃抑制→ダッシュ発動のタイミングでのUpdate
		//  Dashがキャンセルかval_moveがNGで発動しないパターンがあり、
		//  Dash抑制を行うと以降のバックステップボタンの使用ができなくなる。
		//  コントローラー側で判定し直しているので、キー操作からの発動はできます)

		// 変更予定があるため、共通化処理はしない
		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] is not SkillShortcutData ssData) { continue; }
			ssData.ResetForceNotUseSkill();
		}
		if (shortcutControllers != null)
		{
			for (int counter = 0; counter < shortcutControllers.Length; counter++)
			{
				// Clears the no-use time on every skill slot and every button.
				shortcutControllers[counter].ResetForceNotUseSkill();
			}
		}
	}


	private IEnumerator GetEquipList()
	{
		// The flag stays false during the fetch, so Update's countdown cannot start a second
		// fetch. The interval restarts once the packet is stored.
		m_EqListUpdate = false;

		yield return CommonUtil.GetEquipList(list => { m_EqListPacket = list; });
		m_EqListUpdateInterval = EQLIST_UPDATE_INTERVAL;
		m_EqListUpdate = true;
	}

	private IEnumerator GetInventoryItemList()
	{
		// Stores only the bag array from the response into m_ItemList.
		yield return CommonApi.GetInventoryItemListStart(
			(InventoryListResponsePacket list) => { m_ItemList = list.inBag; });
	}

	public bool SetCreateExecReservation(byte value)
	{
		// Accepts a reservation only when nothing is reserved and no production is running. The
		// return value tells the caller whether it was taken.
		if (m_CreatingButtonNo <= 0 && m_CreateExecReservation <= 0)
		{
			m_CreateExecReservation = value;
			return true;
		}
		return false;
	}

	public Coroutine CreateMaterialCheckTask(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		return StartCoroutine(createMaterialCheckTask(in_shortcutButton));
	}

	private IEnumerator createMaterialCheckTask(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		// Locks other reservations for the whole check, including while the count window is open.
		// The lock is released at the end on every path.
		m_CreatingButtonNo = in_shortcutButton.priority;

		// 生産可能かどうか判定
		CreateSkillResult result = CreateSkillResult.Failed;
		int create_count = 0;
		int recipe_no = 0;
		long[] material_uid = null;
		yield return CreateMaterialCheck(
			(res, count, r_no, uids) =>
			{
				result = res;
				create_count = count;
				recipe_no = r_no;
				material_uid = uids;
			},
			in_shortcutButton.skillInstance.normalSkill);

		if (result == CreateSkillResult.OK)
		{
			// コスト消費してスキル発動
			in_shortcutButton.ChargeEffectReset();

			// 連続生産
			if (create_count > 1 && material_uid != null)
			{
				// Sends create_count - 1 CreationStart requests without waiting for their
				// responses. For example, a count of 3 sends 2 requests with the same recipe and
				// materials.
				for (int i = 0; i < create_count - 1; i++)
				{
					CommonApi.CreationStart((CreationResponsePacket res) => { }, false, recipe_no, material_uid);
				}
			}
		}
		else if (result == CreateSkillResult.Not_Possess)
		{
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.CreateMaterialShortage), true);
		}
		else if (result == CreateSkillResult.Stack_Over)
		{
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.CreateStackOver), true);
		}
		else if (result == CreateSkillResult.Inventory_Over)
		{
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.InventoryOver), true);
		}
		else if (result == CreateSkillResult.Material_Lock)
		{
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.CreateMaterialLocked), true);
		}
		else
		{
			// Failed, and any other result, cancels the press without a message.
			in_shortcutButton.pressCancel = true;
		}

		m_CreatingButtonNo = 0;
	}

	public enum CreateSkillResult
	{
		/// <summary>
		/// Results reported by CreateMaterialCheck through its callback.
		/// </summary>
		OK,					// 生産に必要な素材が足りている
		Not_Possess,		// 生産に必要な素材が不足している
		Stack_Over,			// アイテム上限を超えてしまう
		Inventory_Over,		// インベントリ上限を超えてしまう
		Material_Lock,		// 素材がロックされている
		Processing,			// 判定中
		Failed,				// 作成できない
	}

	/// <summary>
	/// 生産スキルが使用可能であるかどうかを、素材の消費を持って判定する（生産スキルでは消費が行われるため）
	/// </summary>
	/// <param name="res">コールバック、生産判定の結果、スキルに対する最大生産数、発動に必要なRecipeNo、素材消費する素材アイテムのUID</param>
	/// <param name="ele"></param>
	/// <returns></returns>
	public IEnumerator CreateMaterialCheck(Action<CreateSkillResult, int, int, long[]> res, SkillElement ele)
	{
		// A missing skill or empty script fails at once, and every outcome is reported through
		// res. Only OK carries a count, recipe and material ids.
		if (ele == null || ele.script == string.Empty)
		{
			res(CreateSkillResult.Failed, 0, 0, null);
			yield break;
		}

		//script.orgから生産対象のレシピ番号を取り出す
		int index = ele.script.IndexOf(' ');
		// Takes the text after the first space as the recipe number. For example, a script of the
		// form "word 120" gives 120. Without a space the whole script is parsed. int.Parse throws
		// on non-numbers.
		string strRecipeNo = ele.script.Substring(index + 1);
		int recipe_no = int.Parse(strRecipeNo);

		if (recipe_no <= 0)
		{
			res(CreateSkillResult.Failed, 0, 0, null);
			yield break;
		}

		//レシピ
		ClientRecipesElement recipe = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(recipe_no);

		//所持アイテム情報取得
		InventoryListResponsePacket m_inventoryListResPacket = null;
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			inResPacket => { m_inventoryListResPacket = inResPacket; },
			new InventoryListRequestPacket());

		//素材アイテム情報格納
		int maxCreateCount = 10;	//1度に作成できる最大個数
		List<long> materialUidList = new List<long>();	//素材をインベントリから取り出すために被服入り情報を格納
		// Materials are read until the first non-positive item number. Each is checked only
		// against the first bag entry with that item number.
		foreach (ClientRecipesElement.CreateMaterialInfo materialInfo in recipe.createMaterialInfos)
		{
			//何のアイテムが必要？
			if (materialInfo.item_no <= 0)
			{
				break;
			}

			//必要素材をインベントリから探す
			bool bretFindMaterial = false;
			foreach (InventoryListResponsePacket.Bag inventoryitem in m_inventoryListResPacket.inBag)
			{
				//アイテムがあったか
				if (materialInfo.item_no == inventoryitem.itemNo)
				{
					//素材アイテム情報格納
					materialUidList.Add(inventoryitem.itemUniqueNo);

					//あったフラグ
					bretFindMaterial = true;

					//素材が足りているか(必要数)
					if (materialInfo.need_count > inventoryitem.itemCount)
					{
						res(CreateSkillResult.Not_Possess, 0, 0, null);
						yield break;
					}

					//素材がロックされている
					if (inventoryitem.locked)
					{
						res(CreateSkillResult.Material_Lock, 0, 0, null);
						yield break;
					}

					//必要素材数が所持素材数を超えていないか(最大生産数)
					int materialmaxcreatecount = inventoryitem.itemCount / materialInfo.need_count;
					maxCreateCount = Math.Min(maxCreateCount, materialmaxcreatecount);

					break;
				}
			}

			//探してもなかった。
			//↓はよく分からないレシピ
			//材料無しで出来上がるレシピもあるとのこと。
			if (!bretFindMaterial)
			{
				//素材が足りない
				res(CreateSkillResult.Not_Possess, 0, 0, null);
				yield break;
			}
		}

		//連続生産回数を入力する
		if (1 < maxCreateCount)
		{
			// The count window is shown only when more than one run is possible. Its callback sets
			// the confirmation and the chosen count.
			bool flg = false;
			var handle = ContinuouslyCreateWindow.Create(
				(result, count) =>
				{
					flg = result;
					maxCreateCount = count;
				},
				maxCreateCount
				).gameObject;
			// Waits one frame at a time until the window object is destroyed. Unity reports
			// destroyed objects as equal to null.
			while (handle != null)
			{
				yield return null;
			}

			if (!flg)
			{
				res(CreateSkillResult.Failed, 0, 0, null);
				yield break;
			}
		}

		//成果物の重量は大丈夫か？
		int maxWeight = 0;			//生成するアイテムの最大重量
		int possessionWeight = 0;	//所持しているアイテムの最大容量

		//生成予定のアイテム重量が容量内か
		foreach (ClientRecipesElement.CreateProductInfo productInfo in recipe.createProductInfos)
		{
			if (productInfo.item_no <= 0)
			{
				break;
			}

			ItemElement itemdata = GlobalResources.GLOBAL_RESOURCES.itemData.find(productInfo.item_no);
			if (itemdata != null &&
				itemdata.weight * maxCreateCount > maxWeight)
			{
				maxWeight = itemdata.weight * maxCreateCount;
			}
		}

		//現在の所持アイテム重量吐出力
		foreach (InventoryListResponsePacket.Bag inventoryitem in m_inventoryListResPacket.inBag)
		{
			// Adds up the weight times the count of every bag entry that has item data.
			ItemElement itemdata = GlobalResources.GLOBAL_RESOURCES.itemData.find(inventoryitem.itemNo);
			if (itemdata != null)
			{
				possessionWeight += itemdata.weight * inventoryitem.itemCount;
			}
		}

		//重量判定
		if (maxWeight + possessionWeight > PlayerController.inst.playerStatus.maxWeight)
		{
			res(CreateSkillResult.Inventory_Over, 0, 0, null);
			yield break;
		}

		//成果物の増え方は画親力
		foreach (ClientRecipesElement.CreateProductInfo productInfo in recipe.createProductInfos)
		{
			//ない
			if (productInfo.item_no <= 0)
			{
				break;
			}

			bool flg = false;
			foreach (InventoryListResponsePacket.Bag inventoryitem in m_inventoryListResPacket.inBag)
			{
				//あったら
				if (productInfo.item_no == inventoryitem.itemNo)
				{
					flg = true;

					//スタック可能数が見れる
					var itemdata = GlobalResources.GLOBAL_RESOURCES.itemData.find(inventoryitem.itemNo);
					int maxStack = itemdata.maxStack;

					//スタック限界じゃないか
					if (inventoryitem.itemCount + ((int)productInfo.max_num) * maxCreateCount > maxStack)//(int)はCastしてるだけ 変更したこと無い
					{
						res(CreateSkillResult.Stack_Over, 0, 0, null);
						yield break;
					}

					break;
				}
			}

			//刃もなくて、インベントリが満杯(増えたら増えたで、その次のスロット、満杯時に一個取り出したら一つ空く)
			if (!flg && m_inventoryListResPacket.inBagItemCount >= m_inventoryListResPacket.inBagFrameCount)
			{
				res(CreateSkillResult.Inventory_Over, 0, 0, null);
				yield break;
			}
		}

		// Reports the possibly reduced run count and the unique ids of the first matching stack of
		// each material.
		res(CreateSkillResult.OK, maxCreateCount, recipe_no, materialUidList.ToArray());
	}

	public IEnumerator ShortcutSkillLearningCheck()
	{
		// Runs the full check, fetching equip list and inventory itself, with no weapon check time
		// and no job change.
		yield return ShortcutSkillLearningCheck(null, null, 0.0f, false);
	}

	/// <summary>
	/// Keeps each skill slot whose skill item is learned, in a slot list or in the bonus list, and
	/// resets the others. It then refreshes weapon check data, clears no-use times and redraws.
	/// </summary>
	public IEnumerator ShortcutSkillLearningCheck(InventoryListResponsePacket.Bag[] bags, EquipListResponsePacket equipResponse, float use_eqlist_time_skillbtn = 0.0f, bool _jobchange = false)
	{
		// 習得済みスキルチェック
		int[] learnSkill = new int[0];
		int[] slotSkill = new int[0];
		int[] reinBonusSkill = new int[0];
		JobStrageRespons.JobStrageInfo[] jobStrageInfos = null;

		yield return CommonApi.LerningSkillLoadListStart(
			(infos, slotInfos, reinBonusInfoS) => {
				learnSkill = infos;
				slotSkill = slotInfos;
				reinBonusSkill = reinBonusInfoS;
			});

		// The job storage list is fetched only on title login or a job change. Otherwise
		// jobStrageInfos stays null and a learned skill is accepted as is.
		if (NetManager.inst.isTitleLogin || _jobchange)
		{
			yield return CommonApi.GetJobStrageList((jobStrages) => {
				jobStrageInfos = jobStrages;
			});
		}

		// A supplied equip packet replaces the cached one. Otherwise it is fetched, which also
		// restarts the periodic refresh countdown.
		if (equipResponse == null)
		{
			// 固定ショートカット適応待ちをスルーするための修正 BUG 1919
			yield return GetEquipList();
		}
		else
		{
			m_EqListPacket = equipResponse;
		}
		if (bags == null)
		{
			yield return GetInventoryItemList();
		}
		else
		{
			m_ItemList = bags;
		}


		// The current job comes from the player's featureNo, and its jobRank is read in the job
		// storage check below.
		JobElement jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID((int)PlayerController.inst.playerStatus.featureNo);

		for (int counter = 0; counter < SHORTCUT_MAX_COUNT; counter++)
		{
			if (myCharaShortcut.shortcutData[counter] is not SkillShortcutData skillData) { continue; }

			// スキル情報が設定されていないもの
			if (skillData.skillInfo == null) { continue; }

			// スキル取得チェック
			bool check = false;
			foreach (int learnSkillNo in learnSkill)
			{
				if (learnSkillNo == skillData.skillInfo.skillItemNo)
				{
					//ジョブチェンジ、現在どのジョブかどうか
					if (jobStrageInfos == null)
					{
						// Without job storage data, being in the learned list is enough.
						check = true;
						break;
					}

					var skilldata = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(learnSkillNo);
					// If the skill item is missing from the table, check stays false and the slot
					// and bonus lists below decide.
					if (skilldata == null) { break; }
					//ジョブで取得したものかチェックの対象になるものを登録するのか？
					if (skilldata.isMasterRegist != 2/*アイテム化したキャラクターで獲得*/)
					{
						check = true;
						//じょぶ習得
						foreach (var jobStrageInfo in jobStrageInfos)
						{
							if (jobStrageInfo.master_skillitem_no == learnSkillNo
								&& jobInfo.jobRank < 2)
							{                              //マスター習得
								// A master skill found in job storage blocks the slot while
								// jobRank is below 2, even though the skill is learned.
								check = false;//アクティブスキルバーに登録できない
								break;
							}
						}
					}
					else
					{
						check = true;
					}
					break;
				}
			}

			// スロットチェック
			if (!check && slotSkill != null)
			{
				foreach (int slotSkillNo in slotSkill)
				{
					if (slotSkillNo == skillData.skillInfo.skillItemNo)
					{
						check = true;
						break;
					}
				}
			}

			//リットーチェック
			if (!check && reinBonusSkill != null)
			{
				foreach (int reringStoneSkillNo in reinBonusSkill)
				{
					if (reringStoneSkillNo == skillData.skillInfo.skillItemNo)
					{
						check = true;
						break;
					}
				}
			}

			if (!check)
			{
				// The reset is also saved, so the skill slot stays empty on the next load.
				ShortcutReset(counter);
			}
		}

		// スキル詳細生成向けに参照したいスロット情報は毎回入ってくるとも限らない
		// (ロード時、ログイン時、ジョブ変更する場合だけ、情報が最新化するイベントがある)
		if (bags != null && use_eqlist_time_skillbtn > 0) { SetUsedWeaponCheckEqlistInfo(m_EqListPacket, bags, use_eqlist_time_skillbtn); }

		// スキルを使用できない時間設定情報の表示解除
		ResetForceNotUseSkill();

		//習得されていないアイテムは詳細を表示しない、取得し直す場合の追加数値で計算しないように、必要な情報も落とす(bags、用　ちょんちょん
		ShortCutButtonUpdate(m_EqListPacket, bags);
	}

	public void SetNormalMode()
	{
		// Goes through the Mode setter, so a real change redraws and switches the icon.
		if (Mode != ShortcutMode.Normal)
		{
			Mode = ShortcutMode.Normal;
		}
	}

	public void SetSealedSkillButton(bool is_sealed, int skill_item_no)
	{
		// The manager keeps the sealed state for future redraws. Visible buttons that hold that
		// skill item are updated right away.
		m_sealed_skill_manager.SetSealedSkill(is_sealed, skill_item_no);
		foreach (var controller in shortcutControllers)
		{
			if (!controller.IsInSkillItem(skill_item_no))
			{
				continue;
			}
			controller.sealedSkill = is_sealed;
		}
	}

	public void ResetSealedSkillButton()
	{
		// Clears every sealed skill and unseals all six buttons.
		m_sealed_skill_manager.ResetSealedSkill();
		foreach (var controller in shortcutControllers)
		{
			controller.sealedSkill = false;
		}
	}

	public void InformSkillBoost(bool isBoost)
	{
		// Only boost slots on the current page are updated. For example, on page 1 (start 6), slot
		// 8 maps to button 2, and slot 14 gives 8 and is skipped.
		var indexes = myCharaShortcut.GetSkillBoostList();
		if (indexes.Count <= 0)
		{
			return;
		}
		int start = ShortCutIndex * shortcutControllers.Length;
		for(int counter = 0; counter < indexes.Count; counter++)
		{
			int res = indexes[counter] - start;
			if (res >= shortcutControllers.Length || res < 0)
			{
				continue;
			}

			shortcutControllers[indexes[counter] - start].SetSkillBoostEnable(isBoost);
		}
	}

	public void ChangeSkill(int target_skill, int new_skill)
	{
		// All slots holding the target skill get one shared SkillShortcutData built from the new
		// number. Each is saved with the new number, followed by one redraw.
		int[] indexs = myCharaShortcut.GetSkillIndexs(target_skill);
		SkillShortcutData change_skill = new SkillShortcutData(new_skill);
		foreach(int index in indexs)
		{
			ShortcutSave(change_skill, ShortcutKind.Skill, index, new_skill.ToString());
		}
		ShortCutButtonUpdate();
	}



	public void ChangeBoardingMode(List<WvWWeaponSkillTableElement> skillList)
	{
		// Writes the field directly, so the Mode setter's redraw and icon switch do not run. This
		// method redraws itself below.
		m_mode = ShortcutMode.Boarding;
		this.skillList = skillList;

		// Removes the emotion toggle icon while boarding. ChangeDeplaning adds it back.
		DispBoardingShortcutChangeButton();
		weaponSkill = new Shortcut();
		CreateWeaponSkillData();

		//ショートカットに表示する部分を変える前に一ページ目にしておく
		ShortCutIndex = 0;
		ShortCutButtonUpdate();
	}

	public void DispBoardingShortcutChangeButton()
	{
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
	}

	public void ChangeDeplaning()
	{
		// Only acts while boarding. It drops the weapon data, restores the icon, and returns to
		// Normal mode at page 0.
		if (Mode != ShortcutMode.Boarding)
		{
			return;
		}
		skillList = null;
		weaponSkill = null;
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);

		SetNormalMode();
		ShortCutChange(0);
	}

	private void CreateWeaponSkillData()
	{
		// スキルインスタンス作成時、同じ参照先を持つことで、クールタイム情報を共有する
		List<SkillInstance> skillList_local = new List<SkillInstance>();

		// Table row i fills page i, and its skill j goes to slot i × 6 + j. For example, the third
		// skill of row 2 lands in slot 14. Unknown skill item numbers leave their slot empty.
		for (int i = 0; i < skillList.Count; i++)
		{
			List<int> skills = skillList[i].skillIDList;
			for (int j = 0; j < skills.Count; j++)
			{
				var skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skills[j]);

				if (skillEle == null) { continue; }

				// Shares one SkillInstance for each skill item across all weapon slots, so cool
				// time shows on every slot that holds it.
				SkillInstance skillInst = skillList_local.Find((check) => { return check.SkillItemNo == skillEle.skill_item_no; });
				if (skillInst == null)
				{
					skillInst = new SkillInstance(skillEle);
					skillList_local.Add(skillInst);
				}

				// データの反映
				SkillShortcutData resultData = new SkillShortcutData(skillInst);
				SkillInfoCreate(skills[j], ref resultData);

				weaponSkill.ShortcutSet(j + i * POKET_ITEM_COUNT, resultData);
			}
		}
	}

	private void UpdateBoardingShortCut(int shortCutIdx)
	{
		for (int count = 0; count < shortcutControllers.Length; count++)
		{
			// Empty weapon slots call Reset on the button rather than ButtonReset.
			SkillShortcutData skillShortcutData = weaponSkill.shortcutData[shortCutIdx] as SkillShortcutData;
			if (skillShortcutData == null)
			{
				shortcutControllers[count].Reset();
			}
			else
			{
				shortcutControllers[count].ShortCutSet(skillShortcutData.skill, skillShortcutData.skill.skillitem);
			}
			++shortCutIdx;
		}
	}

	public SkillInstance GetRegistSkillInstance(int skillNo)
	{
		// Returns the instance of the first skill slot whose instance has this SkillItemNo, or
		// null if none matches. Each slot's class type is checked before it is cast.
		for (int count = 0; count < myCharaShortcut.shortcutData.Length; count++)
		{
			if (myCharaShortcut.shortcutData[count].shortCutClassType != ShortCutDataType.SKILL)
			{
				continue;
			}
			SkillShortcutData skillShortcutData = (SkillShortcutData)myCharaShortcut.shortcutData[count];
			if (skillShortcutData.skill.SkillItemNo != skillNo)
			{
				continue;
			}

			return skillShortcutData.skill;
		}

		return null;
	}

}
