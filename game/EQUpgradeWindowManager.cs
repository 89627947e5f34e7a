/*
 * Drives the equipment upgrade screen. Awake loads UI text and sort names, and Start builds the
 * child windows. It then fetches money, equipped items and the contents of the bag, warehouse and
 * two cases, and caches each item's unique data (level, experience, slots) in two dictionaries
 * keyed by unique number. From that data it builds, per inventory, lists of items that can still
 * be upgraded, which the material window filters. The Change* methods switch windows by hiding
 * whatever m_NowOpenWindow holds, and the experience, ratio and price helpers read the shared
 * upgradeTargetItem and the unique dictionaries, so Start must have finished first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The live instance is published in inst during Awake and cleared by AllClose; other code,
/// including CalcExpToMax here, reaches the shared target and caches through inst.
/// </summary>
public class EQUpgradeWindowManager : MonoBehaviour
{
	public static EQUpgradeWindowManager inst;

	// 装備強化専用の情報----------------------

	/// <summary>
	/// 装備中の武器とアクセサリを取得するためのパケット
	/// </summary>
	public EquipListResponsePacket m_EquipPacket;
	/// <summary>
	/// 装備中の表示用装備
	/// </summary>
	public List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo;
	/// <summary>
	/// 装備中の装備一覧
	/// </summary>
	public List<InventoryListResponsePacket.Bag> m_EquipAllItemList;
	/// <summary>
	/// 装備中の武器のユニーク情報
	/// </summary>
	public ItemInfoWeaponResponsePacket m_EQWeaponInfo;
	/// <summary>
	/// 装備中の左手武器のユニーク情報
	/// </summary>
	public ItemInfoWeaponResponsePacket m_LeftEQWeaponInfo;
	/// <summary>
	/// 装備中の左手防具のユニーク情報
	/// </summary>
	public ItemInfoClothingResponsePacket m_LeftEQClothInfo;
	/// <summary>
	/// 装備中の防具のユニーク情報
	/// </summary>
	public List<ItemInfoClothingResponsePacket> m_EQClothInfoList;
	/// <summary>
	/// 装備中の武器のユニーク情報
	/// </summary>
	public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueDict;
	/// <summary>
	/// 装備中の防具のユニーク情報
	/// </summary>
	public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueDict;

	/// <summary>
	/// Each value doubles as an index into inventoryInfoList, possibleUpgradeList and
	/// possibleUpgradeLockList; MAX is the count of those lists and never names one.
	/// </summary>
	public enum ITEMLIST_TYPE
	{
		BAG,
		GARAGE,
		CRYSTALCASE,
		ELEMENTCASE,

		MAX
	};

	/// <summary>
	/// 選択した表示用装備
	/// </summary>
	public EquipSite m_NowSelect;

	/// <summary>
	/// 強化対象のアイテム情報
	/// </summary>
	public InventoryListResponsePacket.Bag upgradeTargetItem { get; set; }
	/// <summary>
	/// 強化対象がクリスタケースにあるからどうか
	/// </summary>
	public bool isTargetInCase { get; set; }

	private bool m_isDetCheck;
	/// <summary>
	/// 防具・武器・防具をチェックするかどうか
	/// </summary>
	public bool isDetCheck { get { return m_isDetCheck; } set { m_isDetCheck = value; } }
	private bool m_isCntCheck;
	/// <summary>
	/// 所持金額をチェックするかどうか
	/// </summary>
	public bool isCntCheck { get { return m_isCntCheck; } set { m_isCntCheck = value; } }
	private bool m_isEQItemCheck;
	/// <summary>
	/// 選択した装備をチェックするかどうか
	/// </summary>
	public bool isEQItemCheck { get { return m_isEQItemCheck; } set { m_isEQItemCheck = value; } }
	private bool m_isRareItemCheck;
	/// <summary>
	/// 選択した装備を除外するかどうか
	/// </summary>
	public bool isRareItemCheck { get { return m_isRareItemCheck; } set { m_isRareItemCheck = value; } }
	private bool m_isBulkUpgrade;
	/// <summary>
	/// 一括強化かどうか
	/// </summary>
	public bool isBulkUpgrade { get { return m_isBulkUpgrade; } set { m_isBulkUpgrade = value; } }

	// 所持アイテム情報
	private List<List<InventoryListResponsePacket.Bag>> inventoryInfoList;
	/// <summary>
	/// Returns the stored list itself, not a copy, so a caller that changes it changes the
	/// manager's data; valid for BAG through ELEMENTCASE once Awake has created the four lists.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> GetInventoryInfo(ITEMLIST_TYPE selectType)
	{
		return inventoryInfoList[(int)selectType];
	}
	// 所持アイテム情報（バッグ用エイリアス）
	public List<InventoryListResponsePacket.Bag> bagList { get { return inventoryInfoList[(int)ITEMLIST_TYPE.BAG]; } }
	// 所持アイテム情報（倉庫用エイリアス）
	public List<InventoryListResponsePacket.Bag> warehouseList { get { return inventoryInfoList[(int)ITEMLIST_TYPE.GARAGE]; } }
	// 所持アイテム情報（クリスタ用エイリアス）
	private List<InventoryListResponsePacket.Bag> crystalcaseList { get { return inventoryInfoList[(int)ITEMLIST_TYPE.CRYSTALCASE]; } }
	// 所持アイテム情報（属性武器用エイリアス）
	private List<InventoryListResponsePacket.Bag> elementcaseList { get { return inventoryInfoList[(int)ITEMLIST_TYPE.ELEMENTCASE]; } }
	// 強化可能アイテム情報
	private List<List<UpgradeItemContainer>> possibleUpgradeList;
	/// <summary>
	/// Per-inventory subset of possibleUpgradeList holding only entries whose bag item is locked;
	/// filled alongside the full list in RegistPossibleUpgradeList.
	/// </summary>
	private List<List<UpgradeItemContainer>> possibleUpgradeLockList;
	/// <summary>
	/// 素材画面表示用アイテムリスト、ロック時は専用リスト
	/// </summary>
	public List<UpgradeItemContainer> GetPossibleUpgradeList(bool isLockOnly, UpgradeFilteringSetting setting, ITEMLIST_TYPE selectType)
	{
		// A fresh list is built so that removing filtered entries below never touches the cached
		// lists.
		List<UpgradeItemContainer> results = new List<UpgradeItemContainer>();

		// The locked-only view exists for the bag and warehouse only; for the crystal and element
		// cases the flag is ignored and the full list is used.
		bool isUseLock = isLockOnly && (selectType == ITEMLIST_TYPE.BAG || selectType == ITEMLIST_TYPE.GARAGE);
		results.AddRange(isUseLock ? possibleUpgradeLockList[(int)selectType] : possibleUpgradeList[(int)selectType]);

		// Keeps only entries whose item element passes the filter settings; an empty source simply
		// yields an empty list.
		results.RemoveAll(check => !setting.CheckEnableFiltering(check.itemElement));

		return results;
	}

	/// <summary>
	/// 強化の増幅効率
	/// </summary>
	private float m_CampaignVal;
	/// <summary>
	/// アストラ往生の強化費倍率
	/// </summary>
	private float m_astra_magnification = 1.0f;

	// 現在開いているウィンドウ
	private GameObject m_NowOpenWindow;

	// 各ウィンドウ
	private EQUpgradeSelectWindow m_SelectWindow;
	private EQUpgradeItemSelectWindow m_ItemSelectWindow;
	private EQUpgradeCountWindow m_CountWindow;
	private EQUpgradeCountOnlyWindow m_CountOnlyWindow;
	private EQUpgradeCheckWindow m_CheckWindow;
	private EQUpgradeResultWindow m_ResultWindow;

	public EQUpgradeItemSelectWindow ItemSelectWindow { get { return m_ItemSelectWindow; } }

	/// <summary>
	/// 所持金
	/// </summary>
	private int m_MyMoney;
	/// <summary>
	/// Set only by the character status reply inside GetItemInfo, so it reflects the money at the
	/// last refresh.
	/// </summary>
	public int HaveMoney { get { return m_MyMoney; } }

	/// <summary>
	/// Keyed by the int value of each TEXT_KEY member; LoadText fills it once in Awake and GetText
	/// reads it.
	/// </summary>
	public CompactDictionary<int, string> m_TextDict;
	/// <summary>
	/// Order and count of members matter: LoadText creates one entry per member name keyed 0 to
	/// n-1, and each later assignment overwrites the entry at the member's numeric value.
	/// </summary>
	public enum TEXT_KEY
	{
		SELECT_TITLE,
		SELECT_RIGHT_TITLE,
		SEL_WEAPON,
		SEL_HEAD,
		SEL_TOPS,
		SEL_BOTTOMS,
		SEL_EQ_NONE,
		SEL_CHK_NON_DET,
		SEL_CHK_CNT,
		SEL_CHK_EQ_ITEM,
		SEL_CHK_EQ_ITEM_DESC,
		SEL_UP_CONF_TITLE,
		SEL_UP_ERR_MSG_MAX,
		SEL_UP_ERR_MSG_CANNOT,
		CLOSE,
		OK,
		BACK,
		CANCEL,
		MAT_RIGHT_TITLE_BAG,
		MAT_RIGHT_TITLE_WAREHOUSE,
		MAT_LEFT_TITLE,
		MAT_MSG,
		MAT_COST_NAME,
		MAT_OK,
		MAT_CAT_USE,
		MAT_CAT_WEAPON,
		MAT_CAT_ARMOR,
		MAT_CAT_COLLECT,
		MAT_CAT_ALL,
		MAT_CAT_AVA_WEAPON,
		MAT_CAT_AVA_ARMOR,
		MAT_ITEM_NONE,
		MAT_SELECT,
		MAT_USE,
		MAT_EQUIP_MSG,
		MAT_NOT_USE,
		MATD_TITLE,
		MAT_MAT_MAX,
		MAT_BAR_MSG_1,
		MAT_BAR_MSG_2,
		MAT_EXP_NAME,
		MAT_CAT_NAME,
		MAT_MSG2,
		MAT_BAG_NAME_1,
		MAT_BAG_NAME_2,
		MAT_BAG,
		MAT_HAVE_MONEY,
		CNT_TITLE,
		CNT_COUNT,
		CNT_SELECT,
		CNT_CANCEL,
		CNT_DELETE,
		CONF_TITLE,
		CONF_UPG_EQ,
		CONF_UPG_ITEM,
		CONF_UPG_COST,
		CONF_UPG_PROB,
		CONF_MSG,
		CONF_UPGRADE,
		CONF_CANCEL,
		SUCCESS_TITLE,
		SUCCESS_MSG,
		FAIL_TITLE,
		FAIL_MSG,
		FAIL_ITEM_NONE,
		FAIL_MONEY_LOW,
		BS_TITLE,
		BS_ITEM_BACK,
		BS_WAREHOUSE,
		ITD_EQ_CAN_SEX,
		ITD_EQ_CAN_LV,
		ITD_EQ_CAN_JOB,
		ITD_KIND,
		ITD_WEAPON,
		ITD_ARMOR,
		ITD_HEAD,
		ITD_TOPS,
		ITD_BOTTOMS,
		ITD_ACCESSARY,
		ITD_USE,
		ITD_COLLECT,
		ITD_QUEST,
		ITD_AVATAR_WEAPON,
		ITD_AVATAR_ARMOR,
		ITD_MAN,
		ITD_WOMAN,
		ITD_MAX_STACK,
		ITD_WEIGHT,
		ITD_EXP,
		ITD_MAX_LV,
	}

	/// <summary>
	/// ソートの新旧使い分け
	/// </summary>
	private bool m_useNewFilterSort;
	public bool IsUseNewFilterSort {
		get {
			return m_useNewFilterSort;
		}
	}

	private void LoadText()
	{
		m_TextDict = new CompactDictionary<int, string>();
		// Seeds a placeholder entry for every member so each key exists before the string table
		// lookups below assign the real text; a member with no assignment below keeps the
		// placeholder.
		for (int i = 0; i < Enum.GetNames(typeof(TEXT_KEY)).Length; ++i)
		{
			string bufStr = "aa";
			m_TextDict.Add(i, bufStr);
		}
		m_TextDict[(int)TEXT_KEY.SELECT_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_TITLE);
		m_TextDict[(int)TEXT_KEY.SELECT_RIGHT_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_EQUIP);
		m_TextDict[(int)TEXT_KEY.SEL_WEAPON] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_TYPE_WEAPON);
		m_TextDict[(int)TEXT_KEY.SEL_HEAD] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_HEADGEAR);
		m_TextDict[(int)TEXT_KEY.SEL_TOPS] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_BODYARMOR);
		m_TextDict[(int)TEXT_KEY.SEL_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_LOWERARMOR);
		m_TextDict[(int)TEXT_KEY.SEL_EQ_NONE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_EQUIP_NONE);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_NON_DET] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SPECIAL);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_CNT] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CHECK_MONEY);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SELECT_MATERIAL);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM_DESC] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CAN_SELECT_MAX);
		m_TextDict[(int)TEXT_KEY.SEL_UP_CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CONFIRM);
		m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_MAX] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MAX_STATUS);
		m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_CANNOT] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CANNOT_PROCESS);
		m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.DECIDE_CLOSE);
		m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.DECIDE_OK);
		m_TextDict[(int)TEXT_KEY.BACK] = StringTable.GetStringTable(StringTable.TableData.DECIDE_BACK);
		m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.SELECT_NO);

		m_TextDict[(int)TEXT_KEY.MAT_RIGHT_TITLE_BAG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_BAG_MENU);
		m_TextDict[(int)TEXT_KEY.MAT_RIGHT_TITLE_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_BAG_MENU);
		m_TextDict[(int)TEXT_KEY.MAT_LEFT_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MATERIAL_SELECT);
		m_TextDict[(int)TEXT_KEY.MAT_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_PROCESS);
		m_TextDict[(int)TEXT_KEY.MAT_COST_NAME] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MONEY);
		m_TextDict[(int)TEXT_KEY.MAT_OK] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MAT_BTN_DONE);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_USE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SORT_USE);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_WEAPON] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SORT_WEAPON);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_ARMOR] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_ARMOR);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_COLLECT] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SORT_COLLECT);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_ALL] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SORT_ALL);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_AVATAR_WEAPON);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_AVA_ARMOR] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_AVATAR_ARMOR);
		m_TextDict[(int)TEXT_KEY.MAT_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_NO_EQUIP);
		m_TextDict[(int)TEXT_KEY.MAT_SELECT] = StringTable.GetStringTable(StringTable.TableData.SYS_UI_MENU_SELECT);
		m_TextDict[(int)TEXT_KEY.MAT_USE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_BTN_USE);
		m_TextDict[(int)TEXT_KEY.MAT_EQUIP_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_OBJ_EQUIP);
		m_TextDict[(int)TEXT_KEY.MAT_NOT_USE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_NOT_USE);
		m_TextDict[(int)TEXT_KEY.MATD_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MATERIAL_SELECT);
		m_TextDict[(int)TEXT_KEY.MAT_MAT_MAX] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MAT_MAX);
		m_TextDict[(int)TEXT_KEY.MAT_BAR_MSG_1] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_REMAINING);
		m_TextDict[(int)TEXT_KEY.MAT_BAR_MSG_2] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_AFTER);
		m_TextDict[(int)TEXT_KEY.MAT_EXP_NAME] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_AP);
		m_TextDict[(int)TEXT_KEY.MAT_CAT_NAME] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_EQU_CATEGORY);
		m_TextDict[(int)TEXT_KEY.MAT_MSG2] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MAT_MSG_1);
		m_TextDict[(int)TEXT_KEY.MAT_BAG_NAME_1] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_EQ_SKILL);
		m_TextDict[(int)TEXT_KEY.MAT_BAG_NAME_2] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_EQ_SUCCESS);
		m_TextDict[(int)TEXT_KEY.MAT_BAG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_EQ_BAG);
		m_TextDict[(int)TEXT_KEY.MAT_HAVE_MONEY] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_HAVE_MONEY);
		m_TextDict[(int)TEXT_KEY.CNT_TITLE] = StringTable.GetStringTable(StringTable.TableData.BULK_COUNT);
		m_TextDict[(int)TEXT_KEY.CNT_COUNT] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CNT);
		m_TextDict[(int)TEXT_KEY.CNT_SELECT] = StringTable.GetStringTable(StringTable.TableData.SYS_UI_MENU_SELECT);
		m_TextDict[(int)TEXT_KEY.CNT_CANCEL] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CNT_CANCEL);
		m_TextDict[(int)TEXT_KEY.CNT_DELETE] = StringTable.GetStringTable(StringTable.TableData.SHOP_SALE);
		m_TextDict[(int)TEXT_KEY.CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CONFIRM_TITLE);
		m_TextDict[(int)TEXT_KEY.CONF_UPG_EQ] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_PROCESS_TARGET);
		m_TextDict[(int)TEXT_KEY.CONF_UPG_ITEM] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_USE_MAT);
		m_TextDict[(int)TEXT_KEY.CONF_UPG_COST] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MONEY);
		m_TextDict[(int)TEXT_KEY.CONF_UPG_PROB] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_PROBABILITY);
		m_TextDict[(int)TEXT_KEY.CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_PROCESS);
		m_TextDict[(int)TEXT_KEY.CONF_UPGRADE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_PROCESS_DECIDE);
		m_TextDict[(int)TEXT_KEY.CONF_CANCEL] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_PROCESS_CANCEL);
		m_TextDict[(int)TEXT_KEY.SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_COMPLETE);
		m_TextDict[(int)TEXT_KEY.SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_SUCCESS);
		m_TextDict[(int)TEXT_KEY.FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_FAIL);
		m_TextDict[(int)TEXT_KEY.FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_FAILURE);
		m_TextDict[(int)TEXT_KEY.FAIL_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MAT_NO_EQUIP);
		m_TextDict[(int)TEXT_KEY.FAIL_MONEY_LOW] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_NO_GOLD);
		m_TextDict[(int)TEXT_KEY.BS_TITLE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_MATERIAL_SELECT);
		m_TextDict[(int)TEXT_KEY.BS_ITEM_BACK] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CANCEL_2);
		m_TextDict[(int)TEXT_KEY.BS_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_CANCEL_3);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.SHOP_SEX);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.SHOP_LV);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.SHOP_JOB);
		m_TextDict[(int)TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_KIND);
		m_TextDict[(int)TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SELECT_WEAPON);
		m_TextDict[(int)TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.SELECT_ARMOR);
		m_TextDict[(int)TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.SHOP_DETAIL_HEAD);
		m_TextDict[(int)TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.SHOP_DETAIL_TOP);
		m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.SHOP_DETAIL_BUST);
		m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.SHOP_DETAIL_ACCESSORY);
		m_TextDict[(int)TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.SELECT_USE);
		m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_COLLECT);
		m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_QUEST);
		m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_AVATAR_ARMOR);
		m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_AVATAR_WEAPON);
		m_TextDict[(int)TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.SHOP_SEX_MAN);
		m_TextDict[(int)TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.SHOP_SEX_WOMAN);
		m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.ITRM_DETAIL_STACK);
		m_TextDict[(int)TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_WEIGHT);
		m_TextDict[(int)TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_EXP);
		m_TextDict[(int)TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_MAX_LV);
	}

	/// <summary>
	/// Plain lookup by the key's int value; every TEXT_KEY member has an entry once LoadText has
	/// run.
	/// </summary>
	public string GetText(TEXT_KEY key)
	{
		return m_TextDict[(int)key];
	}

	/// <summary>
	/// ソート種別の名前保存用
	/// </summary>
	private Dictionary<SortFilterUtil.UpgradeSortKind, string> sortNameDic;

	/// <summary>
	/// 名前逆引き
	/// </summary>
	public SortFilterUtil.UpgradeSortKind GetSortKind(string sortName)
	{
		// Linear reverse lookup over the display names; if two kinds ever shared a name, whichever
		// the dictionary enumerates first would be returned.
		foreach (var kvp in sortNameDic)
		{
			if (kvp.Value == sortName)
			{
				return kvp.Key;
			}
		}

		// A name that matches no entry falls back to OLDER.
		return SortFilterUtil.UpgradeSortKind.OLDER;
	}

	/// <summary>
	/// 名前リスト作成
	/// </summary>
	public List<string> GetSortNameList()
	{
		// Names come out in the dictionary's enumeration order; GetSortKind maps a chosen name
		// back to its kind.
		List<string> sortNames = new List<string>();

		foreach (var kvp in sortNameDic)
		{
			sortNames.Add(kvp.Value);
		}

		return sortNames;
	}

	/// <summary>
	/// キーのソート名登録
	/// </summary>
	private void CreateSortNameDic()
	{
		// Rebuilt from the string table on each call; Dictionary.Add throws on a repeated key, so
		// each kind is listed once.
		sortNameDic = new Dictionary<SortFilterUtil.UpgradeSortKind, string>();
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.OLDER, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_INDEX));
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.CATEGORY, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_KIND));
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.RANK_ASC, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_RARELITY_ASC));
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.RANK_DESC, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_RARELITY_DESC));
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.LEVEL_ASC, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_LEVEL_ASC));
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.LEVEL_DESC, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_LEVEL_DESC));
		sortNameDic.Add(SortFilterUtil.UpgradeSortKind.SETTING, StringTable.GetStringTable(StringTable.TableData.SORT_NAME_FILTERING)); // 絞り込みソート
	}

	private void Awake()
	{
		// Text is loaded before anything else so GetText works for code running later in this
		// frame.
		LoadText();

		// Published before Start runs, so code reached from the windows and from CalcExpToMax can
		// find the manager.
		inst = this;
		UIManager.MainUIVisible = false;

		// 情報初期化
		m_EquipPacket = null;
		m_EQWeaponInfo = null;
		m_LeftEQWeaponInfo = null;
		m_LeftEQClothInfo = null;
		m_EQClothInfoList = new List<ItemInfoClothingResponsePacket>();
		// One null slot per clothing position from HEAD to BOOTS; ArmorInfoGet later writes slots
		// 0, 1 and 2 for head, body and boots.
		for (int i = (int)ItemElement.ClothingPosition.HEAD; i <= (int)ItemElement.ClothingPosition.BOOTS; ++i)
		{
			m_EQClothInfoList.Add(null);
		}
		m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();

		m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

		m_EquipAllItemList = new List<InventoryListResponsePacket.Bag>();

		possibleUpgradeList = new List<List<UpgradeItemContainer>>();
		inventoryInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		possibleUpgradeLockList = new List<List<UpgradeItemContainer>>();
		// One empty list per ITEMLIST_TYPE so every type's int value is a valid index before any
		// data arrives.
		for (int i = 0; i < (int)ITEMLIST_TYPE.MAX; i++)
		{
			possibleUpgradeList.Add(new List<UpgradeItemContainer>());
			inventoryInfoList.Add(new List<InventoryListResponsePacket.Bag>());
			possibleUpgradeLockList.Add(new List<UpgradeItemContainer>());
		}

		var campaignVal = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_UPGRADE_CAMPAIGN_VAL);
		if (campaignVal != null)
		{
			// The constant holds a whole-number percentage, so dividing by 100 gives the price
			// multiplier, e.g. 80 becomes 0.8; without the constant PriceCalc charges 1.0 per
			// experience point.
			int val = int.Parse(campaignVal.value[0]);
			m_CampaignVal = val / 100f;
		}
		else
		{
			m_CampaignVal = 1.0f;
		}

		// アストラ往生への倍率
		var astra_mag = GlobalResources.GLOBAL_RESOURCES.constData.Find("BuildupCostAstraMagnification");
		if (astra_mag != null)
		{
			// Parsed with the invariant culture, so a value such as 1.5 reads the same on every
			// device locale; when the constant is missing the field keeps its initializer of 1.0.
			float.TryParse(astra_mag.value[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_astra_magnification);
		}

		// Decided once per screen; the material window reads it through IsUseNewFilterSort.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_EQ_UPG_ITEM_SELECT);
		CreateSortNameDic();
	}

	/// <summary>
	/// Windows are created first, then a connecting dialog covers the network loading in
	/// GetItemInfo, and only after every request has finished is the dialog removed and the select
	/// window opened.
	/// </summary>
	private IEnumerator Start()
	{
		// 生成
		CreateWindow();

		//通信中
		CommonUtilBase.CreateConnectDialog();

		// インベントリ情報の初期化
		yield return GetItemInfo();

		CommonUtilBase.DeleteConnectDialog();

		// 最初のウィンドウを開く
		StartCoroutine(m_SelectWindow.Init(false, false));
		// Recording the open window here is what lets every Change* method hide it; those methods
		// assume this line has run.
		m_NowOpenWindow = m_SelectWindow.gameObject;
	}

	/// <summary>
	/// 生成
	/// </summary>
	private void CreateWindow()
	{
		// The select window comes from its own factory and gets the manager explicitly; the others
		// are instantiated from prefabs under the 2D UI root and stay hidden until a Change*
		// method shows them.
		m_SelectWindow = EQUpgradeSelectWindow.Create();
		m_SelectWindow.manager = this;

		m_ItemSelectWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeItemSelectWindow").GetComponent<EQUpgradeItemSelectWindow>();
		m_ItemSelectWindow.gameObject.SetActive(false);

		m_CountWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeCountWindow").GetComponent<EQUpgradeCountWindow>();
		m_CountWindow.gameObject.SetActive(false);

		m_CountOnlyWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeCountOnlyWindow").GetComponent<EQUpgradeCountOnlyWindow>();
		m_CountOnlyWindow.gameObject.SetActive(false);

		m_CheckWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeCheckWindow").GetComponent<EQUpgradeCheckWindow>();
		m_CheckWindow.gameObject.SetActive(false);

		m_ResultWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeResultWindow").GetComponent<EQUpgradeResultWindow>();
		m_ResultWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// アイテム情報初期化
	/// </summary>
	public IEnumerator GetItemInfo()
	{
		// Equipped references and both unique caches are reset, so each call rebuilds from scratch
		// rather than adding to old data.
		m_EQWeaponInfo = null;
		m_LeftEQWeaponInfo = null;
		m_LeftEQClothInfo = null;

		m_EquipUpgradeItemInfo.Clear();

		m_WeaponUniqueDict.Clear();
		m_ClothUniqueDict.Clear();

		// Each request below starts as soon as it is created and is kept here; they run side by
		// side and are awaited together further down.
		List<Coroutine> coroutineList = new List<Coroutine>();

		coroutineList.Add(
			// お財布へ
			NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				(charaStatus) =>
				{
					m_MyMoney = charaStatus.inHaveMoney;
				}, new ChrStatRequestPacket()
			)
		);

		// 装備しているアイテムの情報を一括で取ってくる
		coroutineList.Add(
			NetManager.inst.ExchangePacket<EquipListResponsePacket>(
				(equipList) =>
				{
					m_EquipPacket = equipList;
				},
				new EquipListRequestPacket()
			)
		);

		// Inventory lists are emptied before the listing requests are started, so their callbacks
		// append to empty lists and a refresh does not double entries.
		for (int i = 0; i < (int)ITEMLIST_TYPE.MAX; i++)
		{
			inventoryInfoList[i].Clear();
		}

		coroutineList.Add(
			// 所持品一覧
			CommonApi.ListupBagStart(
				(bags, capacity) =>
				{
					bagList.AddRange(bags); 
				}
			)
		);

		coroutineList.Add(
			// 倉庫一覧
			CommonApi.ListupGarageStart(
				(bags, capacity) => 
				{ 
					warehouseList.AddRange(bags); 
				})
		);

		coroutineList.Add(
			// クリスタケース一覧
			CommonApi.ListupCrystalCaseStart(
				(bags, capacity) =>
				{
					crystalcaseList.AddRange(bags);
				}
			)
		);

		coroutineList.Add(
			// 属性武器ケース一覧
			CommonApi.ListupElementCaseStart(
				(bags, capacity) =>
				{
					elementcaseList.AddRange(bags);
				}
			)
		);

		// Waits on each stored coroutine in turn; since all are already running, the loop ends
		// when the slowest one has finished.
		for (int coroIdx = 0, coroCnt = coroutineList.Count; coroIdx < coroCnt; ++coroIdx)
		{
			yield return coroutineList[coroIdx];
		}
		coroutineList.Clear();

		// 装備しているアイテムの情報を取得する
		for (int i = (int)ItemElement.ClothingPosition.WEAPON; i <= (int)ItemElement.ClothingPosition.BOOTS; ++i)
		{
			InventoryListResponsePacket.Bag temp = new InventoryListResponsePacket.Bag();

			for (int j = 0; j < bagList.Count; ++j)
			{
				if (bagList[j].itemUniqueNo == m_EquipPacket.inEquipItemList[i])
				{
					temp = bagList[j];
					break;
				}
			}

			m_EquipUpgradeItemInfo.Add(temp);
		}

        // Collects every bag entry worn as equipment or as an avatar item; BulkUpgradeWindow keeps
        // these out of the materials.
        m_EquipAllItemList.Clear();
        for ( int i = 0;i < bagList.Count;++i )
        {
            // 装備している物かどうか
            for (int j = 0; j < m_EquipPacket.inEquipItemList.Length; ++j)
            {
                if (bagList[i].itemUniqueNo == m_EquipPacket.inEquipItemList[j])
                {
                    m_EquipAllItemList.Add(bagList[i]);
                }
            }

			// アバター
			for ( int j = 0;j < m_EquipPacket.avatarItemList.Length;++j )
			{
				if ( bagList[i].itemUniqueNo == m_EquipPacket.avatarItemList[j])
				{
					m_EquipAllItemList.Add(bagList[i]);
				}
			}

			// Bag items without master data are left as they are and get no unique info.
			ItemElement targetItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(bagList[i].itemNo);
			if (targetItem == null)
			{
				continue;
			}
			// The element is copied out, given its master data and 1-based position, and stored
			// back; only the stored copy carries these fields in the list.
			var bag = bagList[i];
			bag.itemElement = targetItem;
			bag.index = i + 1;   // ソート用に元リストのindex持たせておく
			bagList[i] = bag;

			// Unique info for bag items is taken locally through the ref overloads, with no extra
			// request and no waiting.
			if (targetItem.itemKind == (int)ItemElement.ItemKind.WEAPON)
			{
				WeaponInfoGet(ref bag);
			}
			else if (targetItem.itemKind == (int)ItemElement.ItemKind.CLOTHING)
			{
				ArmorInfoGet(ref bag);
			}

		}

        List <Coroutine> coroList = new List<Coroutine>();

        // The loop starts at GARAGE because the bag was handled above; garageIdx >= i holds only
        // for the warehouse, whose unique info is built locally, while each crystal or element
        // case item starts its own server request coroutine.
        int garageIdx = (int)ITEMLIST_TYPE.GARAGE;

		for ( int i = (int)ITEMLIST_TYPE.GARAGE;i < (int)ITEMLIST_TYPE.MAX;++i )
		{
            for (int j = 0; j < inventoryInfoList[i].Count;++j)
            {
				ItemElement targetItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(inventoryInfoList[i][j].itemNo);

				var temp = inventoryInfoList[i][j];
				temp.itemElement = targetItem;
                // これListの付け替え保存しないと意味がないことが発覚
                temp.index = j + 1;
                // ソート用に元リストのindex持たせておく
                inventoryInfoList[i][j] = temp;


                if (targetItem.itemKind == (int)ItemElement.ItemKind.WEAPON)
                {
                    if (garageIdx >= i)
                    {
						WeaponInfoGet(ref temp);
                    }
                    else
                    {
						coroList.Add(StartCoroutine(WeaponInfoGet(inventoryInfoList[i][j].itemUniqueNo)));
                    }
                }
                else if (targetItem.itemKind == (int)ItemElement.ItemKind.CLOTHING)
                {
                    if (garageIdx >= i)
                    {
						ArmorInfoGet(ref temp);
                    }
                    else
                    {
						coroList.Add(StartCoroutine(ArmorInfoGet(inventoryInfoList[i][j].itemUniqueNo)));
                    }
                }
			}
		}

        // Waits for every per-item request to store its reply, so both dictionaries are complete
        // before the candidate lists are rebuilt.
        for (int coroIdx = 0, coroCnt = coroList.Count; coroIdx < coroCnt; ++coroIdx)
        {
            yield return coroList[coroIdx];
        }
        coroList.Clear();

        // Both candidate lists are rebuilt for all four inventories from the refreshed data.
        for (int i = 0; i < (int)ITEMLIST_TYPE.MAX; i++)
		{
			possibleUpgradeList[i].Clear();
			possibleUpgradeLockList[i].Clear();
			RegistPossibleUpgradeList(inventoryInfoList[i], (ITEMLIST_TYPE)i);
		}
	}

	/// <summary>
	/// アイテム更新
	/// </summary>
	private void RegistPossibleUpgradeList(List<InventoryListResponsePacket.Bag> registInfoList, ITEMLIST_TYPE registType)
	{
		for (int i = 0; i < registInfoList.Count; ++i)
		{
            // Items without unique data have no level or experience to raise, so they are never
            // candidates.
            if (registInfoList[i].itemElement.isEquipUniqueInfo == false)
			{
				continue;
			}
			// An item whose max upgrade level is 2 or less is not offered.
			if (registInfoList[i].itemElement.upgMaxLv <= 2)
			{
				continue;
			}

			bool isRegist = true;
			UpgradeItemContainer container = new UpgradeItemContainer();
			container.itemInfo = registInfoList[i];

			bool upgradeMax = false;
			// The callback runs synchronously inside GetItemUniqueInfo, so isRegist and upgradeMax
			// are set before the check below.
			GetItemUniqueInfo((weapon, cloth) =>
				{
					if (weapon != null)
					{
						container.weaponUniqueInfo = weapon;
						// At the max level an item normally counts as full, but an Astra-capable
						// item stays a candidate until its stock ratio reaches 100; e.g. max level
						// 10, current level 10 and a ratio of 60 leave upgradeMax false.
						upgradeMax = (weapon.inUpgradeCount == container.itemElement.upgMaxLv);
						if (upgradeMax && container.itemElement.isAstra)
						{// アストラ往生可能な装備
						 // 銅像込みの可能経験値
							byte arousal = container.itemInfo.arousal_count.HasValue ? container.itemInfo.arousal_count.Value : (byte)0;
							upgradeMax = (GetExpRatio(weapon.inUpgradeCount, weapon.Exp, container.itemInfo.itemElement, arousal) >= 100);
						}
					}
					else if (cloth != null)
					{
						container.clothUniqueInfo = cloth;
						upgradeMax = (cloth.inUpgradeCount == container.itemElement.upgMaxLv);
						if (upgradeMax && container.itemElement.isAstra)
						{// アストラ往生可能な装備
						 // 銅像込みの可能経験値
							byte arousal = container.itemInfo.arousal_count.HasValue ? container.itemInfo.arousal_count.Value : (byte)0;
							upgradeMax = (GetExpRatio(cloth.inUpgradeCount, cloth.Exp, container.itemInfo.itemElement, arousal) >= 100);
						}
					}
					else
					{
						// Accessories and other items for which neither packet is returned are
						// dropped.
						isRegist = false;
					}
				},
				registInfoList[i].itemUniqueNo,
				registInfoList[i].itemElement);
			if (isRegist == false || upgradeMax == true)
			{
				continue;
			}
			// Every candidate goes into the full list; locked ones are also added to the
			// locked-only list read by GetPossibleUpgradeList.
			possibleUpgradeList[(int)registType].Add(container);
			if (registInfoList[i].locked == true)
			{
				possibleUpgradeLockList[(int)registType].Add(container);
			}
		}
	}

	/// <summary>
	/// 武器のユニーク情報取得
	/// </summary>
	private IEnumerator WeaponInfoGet(long UniqueNo)
	{
		ItemInfoWeaponResponsePacket weaponRes = null;

		// Sends the info request, then listens to every incoming packet and keeps only a weapon
		// reply with the same unique number, so replies for other items are ignored.
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);
		PacketRecieveHandler handler = (packetType, packet) =>
		{
			if (packet is ItemInfoWeaponResponsePacket
				&& ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
			{
				weaponRes = (ItemInfoWeaponResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;

		// Yields one frame at a time until the matching reply arrives; the handler stays
		// subscribed until then.
		while (weaponRes == null)
		{
			yield return null;
		}

		// Removing the handler stops this closure from seeing further packets once the reply is
		// in.
		NetManager.inst.packetRecieveEvent -= handler;

		// Stored under the requested number, which is how GetItemUniqueInfo, IsRareItemCheck and
		// CalcurateUpgradeExp find it later.
		m_WeaponUniqueDict.Add(UniqueNo, weaponRes);

		// Also recorded as the main or left-hand equipped weapon when the number matches that
		// equipment position.
		if (UniqueNo == m_EquipPacket.inEquipItemList[(int)ItemElement.ClothingPosition.WEAPON])
		{
			m_EQWeaponInfo = weaponRes;
		}
		else if (UniqueNo == m_EquipPacket.inEquipItemList[(int)ItemElement.ClothingPosition.LHAND])
		{
			m_LeftEQWeaponInfo = weaponRes;
		}
	}

	private void WeaponInfoGet(ref InventoryListResponsePacket.Bag item)
	{
		// 見た目武器優先
        var weaponRes = CommonUtil.GetDisguiseWeaponUniquePacket(ref item);

        // Same registration as the coroutine version, but the packet is returned synchronously,
        // preferring the disguise weapon.
        m_WeaponUniqueDict.Add(item.itemUniqueNo, weaponRes);

        var inEquipItemList = m_EquipPacket.inEquipItemList;

        if (item.itemUniqueNo == inEquipItemList[(int)ItemElement.ClothingPosition.WEAPON])
		{
			m_EQWeaponInfo = weaponRes;
		}
		else if (item.itemUniqueNo == inEquipItemList[(int)ItemElement.ClothingPosition.LHAND])
		{
			m_LeftEQWeaponInfo = weaponRes;
		}
    }

	/// <summary>
	/// 防具のユニーク情報取得
	/// </summary>
	private IEnumerator ArmorInfoGet(long UniqueNo)
	{
		ItemInfoClothingResponsePacket clothRes = null;

		NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);
		PacketRecieveHandler handler = (packetType, packet) =>
		{
			if (packet is ItemInfoClothingResponsePacket
				&& ((ItemInfoClothingResponsePacket)packet).inUniqueNo == UniqueNo)
			{
				clothRes = (ItemInfoClothingResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;

		while (clothRes == null)
		{
			yield return null;
		}

		NetManager.inst.packetRecieveEvent -= handler;

		m_ClothUniqueDict.Add(UniqueNo, clothRes);

		// Routes the reply by the equipped item's sub-kind: an equipped accessory becomes the
		// left-hand armor, and head, body and boots fill slots 0, 1 and 2; other sub-kinds and
		// unequipped items are only cached in the dictionary.
		foreach (var equip in m_EquipUpgradeItemInfo)
		{
			if (equip.itemUniqueNo == UniqueNo)
			{
				var equipItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(equip.itemNo);
				switch (equipItem.itemsubKind)
				{
					case (int)ItemElement.ClothingSubKind.ACCESSORY:   // エル試作品
						m_LeftEQClothInfo = clothRes;
						break;
					case (int)ItemElement.ClothingSubKind.HEAD:
						m_EQClothInfoList[0] = clothRes;
						break;
					case (int)ItemElement.ClothingSubKind.BODY:
						m_EQClothInfoList[1] = clothRes;
						break;
					case (int)ItemElement.ClothingSubKind.BOOTS:
						m_EQClothInfoList[2] = clothRes;
						break;
				}
			}
		}
	}

	private void ArmorInfoGet(ref InventoryListResponsePacket.Bag item)
	{
        // 見た目防具優先
        var clothRes = CommonUtil.GetDisguiseClothUniquePacket(ref item);

        // Same registration and routing as the coroutine version, with the packet returned
        // synchronously, preferring the disguise armor.
        m_ClothUniqueDict.Add(item.itemUniqueNo, clothRes);

		foreach (var equip in m_EquipUpgradeItemInfo)
		{
			if (equip.itemUniqueNo == item.itemUniqueNo)
			{
				var equipItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(equip.itemNo);
				switch (equipItem.itemsubKind)
				{
					case (int)ItemElement.ClothingSubKind.ACCESSORY:   // エル試作品
						m_LeftEQClothInfo = clothRes;
						break;
					case (int)ItemElement.ClothingSubKind.HEAD:
						m_EQClothInfoList[0] = clothRes;
						break;
					case (int)ItemElement.ClothingSubKind.BODY:
						m_EQClothInfoList[1] = clothRes;
						break;
					case (int)ItemElement.ClothingSubKind.BOOTS:
						m_EQClothInfoList[2] = clothRes;
						break;
				}
			}
		}
	}

	/// <summary>
	/// 全ウィンドウを閉じる
	/// </summary>
	public void AllClose()
	{
		// 金剛力錬成のメニュー画面を開く
		CommonApiBase.CreateUi(
			GameConstants.UI_ROOT_PATH,
			"ui/EquipEvolutionMenu/UpgradeUISelectMenu",
			false);

		// 各ウィンドウ破棄
		Destroy(m_SelectWindow.gameObject);
		Destroy(m_ItemSelectWindow.gameObject);
		Destroy(m_CountWindow.gameObject);
		Destroy(m_CheckWindow.gameObject);
		Destroy(m_ResultWindow.gameObject);
		Destroy(m_CountOnlyWindow.gameObject);

		// inst is cleared before the manager destroys itself, so later lookups through inst see
		// null instead of a destroyed object.
		inst = null;
		// 自身を破棄
		Destroy(gameObject);
	}

	/// <summary>
	/// アップグレード確認画面へ移行
	/// </summary>
	public void ChangeUpgradeCheckWindow(int price, int exp)
	{
		// The current window is hidden first, so in bulk mode only the warning dialog is on screen
		// until it is confirmed.
		m_NowOpenWindow.gameObject.SetActive(false);

		if (isBulkUpgrade)
		{
			// 連続強化したらここが出てくるんだよ
			OKWindowWithFrame okWindow = OKWindowWithFrame.Create(false);
			okWindow.SetModal();
			okWindow.SetMsg(StringTable.GetStringTable(StringTable.TableData.SYS_UI_MENU_SELECTED_WARNING),
							StringTable.GetStringTable(StringTable.TableData.SYS_UI_MENU_OK),
							StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_BULK_CLOSE));

			// The check window opens, and m_NowOpenWindow moves to it, only when OK is clicked;
			// until then m_NowOpenWindow still points at the hidden window.
			okWindow.ClickAction +=
				() =>
				{
					m_CheckWindow.gameObject.SetActive(true);
					m_CheckWindow.Init(price, exp);

					m_NowOpenWindow = m_CheckWindow.gameObject;
				};
		}
		else
		{
			m_CheckWindow.gameObject.SetActive(true);
			m_CheckWindow.Init(price, exp);

			m_NowOpenWindow = m_CheckWindow.gameObject;
		}
	}

	/// <summary>
	/// 装備強化ベースウィンドウオープン
	/// </summary>
	public void ChangeUpgradeSelectWindow(bool isAftarUpgrade, bool isBackWnd)
	{
		// Both flags pass straight to the select window's Init coroutine.
		m_NowOpenWindow.gameObject.SetActive(false);

		m_SelectWindow.gameObject.SetActive(true);
		StartCoroutine(m_SelectWindow.Init(isAftarUpgrade, isBackWnd));

		m_NowOpenWindow = m_SelectWindow.gameObject;
	}
	/// <summary>
	/// 装備強化結果ウィンドウへ移行
	/// </summary>
	public void ChangeUpgradeSuccessWindow(bool isGreatSuccess)
	{
		m_NowOpenWindow.gameObject.SetActive(false);

		m_ResultWindow.gameObject.SetActive(true);
		StartCoroutine(m_ResultWindow.Init(isGreatSuccess));

		m_NowOpenWindow = m_ResultWindow.gameObject;
	}
	/// <summary>
	/// 素材選択ウィンドウへ移行
	/// </summary>
	public void ChangeItemSelectWindow(bool isInit)
	{
		// Any manual move to material selection ends bulk mode, so ChangeUpgradeCheckWindow no
		// longer shows the bulk warning.
		m_isBulkUpgrade = false;

		m_NowOpenWindow.gameObject.SetActive(false);

		m_ItemSelectWindow.gameObject.SetActive(true);
		if (isInit == true)
		{
			// Compared before m_NowOpenWindow is reassigned below: coming from the select window
			// runs a full Init, and coming from any other window only refreshes it; with isInit
			// false the window is shown unchanged.
			if (m_NowOpenWindow != m_SelectWindow.gameObject)
			{// 素材再選択
				inst.ItemSelectWindow.WindowUpdate();
			}
			else
			{// 次の素材選択
				m_ItemSelectWindow.Init();
			}
		}

		m_NowOpenWindow = m_ItemSelectWindow.gameObject;
	}
	/// <summary>
	/// まとめて装備強化
	/// </summary>
	public IEnumerator BulkUpgradeWindow()
	{
		// Bulk mode is set first so that ChangeUpgradeCheckWindow, when reached, shows the bulk
		// warning.
		m_isBulkUpgrade = true;

		m_ItemSelectWindow.Init();

		// Unique numbers of every worn and avatar item, used below to skip them as materials.
		List<long> equips = new List<long>();
		foreach (var item in m_EquipAllItemList)
		{
			equips.Add(item.itemUniqueNo);
		}

		int itemNo = upgradeTargetItem.itemNo;
		byte arousal = upgradeTargetItem.arousal_count.HasValue ? upgradeTargetItem.arousal_count.Value : (byte)0;

		// 必要な取得経験値
		int calcExp = CalcExpToMax(itemNo, arousal, upgradeTargetItem.upgrade_count);

		// Walks the bag in order, skipping items without master data, items that are not
		// equipment, worn or unsellable items, locked items, already upgraded ones, rare ones and
		// the target itself.
		foreach (var item in bagList)
		{
			var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if (itemElement == null)
			{
				continue;
			}

			if (itemElement.itemKind != (int)ItemElement.ItemKind.WEAPON &&
				itemElement.itemKind != (int)ItemElement.ItemKind.CLOTHING)
			{
				continue;
			}

			if (equips.Contains(item.itemUniqueNo) || itemElement.isSale == 0)
			{
				continue;
			}

			if (item.locked)
			{
				continue;
			}

			if (IsUpgradeItemCheck(item, itemElement))
			{
				continue;
			}

			if (IsRareItemCheck(item, itemElement))
			{
				continue;
			}

			if (upgradeTargetItem.itemUniqueNo == item.itemUniqueNo)
			{
				continue;
			}

			int upgExp = CalcurateUpgradeExp(item);
			// Greedy fill: the remaining need is checked before subtracting, so the last material
			// can overshoot. E.g. a need of 100 with materials worth 60 each takes two (100, 40,
			// then -20) and stops at the third. A need of -1 from CalcExpToMax breaks on the first
			// eligible item.
			if (calcExp > 0)
			{
				calcExp -= upgExp;
				this.ItemSelectWindow.MaterialList.Add(item);
			}
			else
			{
				break;
			}
		}

		// With nothing selected only a notice is shown and bulk mode stays set; otherwise
		// experience and cost are computed and the decide step runs.
		if (this.ItemSelectWindow.MaterialList.Count <= 0)
		{
			OkWindowExec.Create(
						(res) =>
						{
						},
						StringTable.GetStringTable(StringTable.TableData.EQUIP_UPGRADE_NO_MATERIAL),
						StringTable.GetStringTable(StringTable.TableData.SELECT_OK));
		}
		else
		{
			// 決定を行う
			this.ItemSelectWindow.CalculateExpAndCost();
			yield return this.ItemSelectWindow.ExcecDecide();
		}

	}

	/// <summary>
	/// カウントウィンドウへ
	/// </summary>
	public void ChangeCountWindow(EQUpgradeItemBar bar, int maxCount, EQUpgradeCountWindow.WINDOW_MODE mode)
	{
		// m_NowOpenWindow is moved to the count window before it is activated; the bar and max
		// count are assigned ahead of Init(mode).
		m_NowOpenWindow.gameObject.SetActive(false);
		m_NowOpenWindow = m_CountWindow.gameObject;
		m_NowOpenWindow.gameObject.SetActive(true);

		m_CountWindow.ItemBar = bar;
		m_CountWindow.MaxCnt = maxCount;
		m_CountWindow.Init(mode);
	}

	/// <summary>
	/// 銅像アイテムのCountWindowへ移行
	/// </summary>
	public void ChangeCountOnlyWindow(EQUpgradeItemBar bar, int maxCount, EQUpgradeCountOnlyWindow.WINDOW_MODE mode)
	{
		// Same switch as ChangeCountWindow, but for the count-only window.
		m_NowOpenWindow.gameObject.SetActive(false);
		m_NowOpenWindow = m_CountOnlyWindow.gameObject;
		m_NowOpenWindow.gameObject.SetActive(true);

		m_CountOnlyWindow.ItemBar = bar;
		m_CountOnlyWindow.MaxCnt = maxCount;
		m_CountOnlyWindow.Init(mode);
	}

	/// <summary>
	/// 必要ゼニー計算（経験値合計）
	/// </summary>
	/// <returns>必要ゼニー</returns>
	public int PriceCalc(int totalEXP)
	{
		int PriceExp = 0;
		// Cost is total experience times the campaign multiplier, floored: with a multiplier of
		// 0.8, 125 experience costs 100, and 126 also costs 100 (100.8 floored).
		PriceExp = Mathf.FloorToInt((totalEXP * m_CampaignVal));
		return PriceExp;
	}

	/// <summary>
	/// 決戦兵器・属性武器用のバー
	/// </summary>
	public void SetUpgradeItemInfoDispBar(EQUpgradeDispItemBar bar, int upGradeExp = 0, System.Action<int, int> dst = null)
	{
		ItemElement tergetItem = upgradeTargetItem.itemElement;
		bar.SetItemInfo(upgradeTargetItem.itemElement, upgradeTargetItem, false);
		// A target held in the case gets a fixed case icon instead of its own item icon.
		if (isTargetInCase == true)
		{
			bar.SetIcon("crysta");
		}
		else
		{
			bar.SetItemIcon(tergetItem);
		}

		int exp = 0;
		int upgradeCnt = 0;

		ItemInfoWeaponResponsePacket weaponInfo = null;
		ItemInfoClothingResponsePacket clothInfo = null;

		// One packet is set for weapons and for non-accessory armor; for anything else both stay
		// null, and exp and level remain 0.
		GetupgradeTargetUniqueInfo((weapon, cloth) =>
			{
				weaponInfo = weapon;
				clothInfo = cloth;
			});

		if (weaponInfo != null)
		{
			bar.SetWeaponUniInfo(upgradeTargetItem, weaponInfo);
			exp = weaponInfo.Exp;
			upgradeCnt = weaponInfo.inUpgradeCount;
		}
		else if (clothInfo != null)
		{
			bar.SetClothUniInfo(upgradeTargetItem, clothInfo);
			exp = clothInfo.Exp;
			upgradeCnt = clothInfo.inUpgradeCount;
		}

		byte arousal = upgradeTargetItem.arousal_count.HasValue ? upgradeTargetItem.arousal_count.Value : (byte)0;
		int ratio = GetExpRatio(upgradeCnt, exp, tergetItem, arousal);

		bar.SetExp(upgradeCnt, ratio);

		// The bar works out the value after adding upGradeExp; that value and the current exp go
		// to dst when one is given.
		int gradeExp = bar.SetUpgradeExp(upgradeCnt, exp, upGradeExp, tergetItem.itemNo, arousal);

		if (dst != null)
		{
			dst(gradeExp, exp);
		}
	}

	/// <summary>
	/// バーの長さを返す
	/// </summary>
	/// <param name="upgradeCnt">現在の強化数値</param>
	/// <param name="exp">保持している経験地</param>
	/// <returns>バーの長さ</returns>
	public static int GetExpRatio(int upgradeCnt, int exp, ItemElement item, int arousalCount)
	{
		// Returns how far exp has filled the current level, as a floored percentage.
		int barScale = 0;
		ItemLevelElement startLv = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCnt);
		ItemLevelElement endLv = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCnt + 1);
		if (startLv != null && endLv != null)
		{
			// E.g. level rows with exp 100 and 300 give 200 for the level; an arousal count of 2
			// scales it to 288 (200 × 1.2²), and exp 144 gives floor(144 / 288 × 100) = 50.
			int useLvs = endLv.exp - startLv.exp;
			if (arousalCount > 0)
			{
				useLvs = (int)(useLvs * Mathf.Pow(1.2f, arousalCount));
			}
			barScale = Mathf.FloorToInt(((float)exp / (float)useLvs) * 100f);
		}

		// At or past the max level, Astra-capable items ignore the level table and report the
		// stock experience percentage instead; otherwise a missing level row leaves the result at
		// 0.
		if (item != null && upgradeCnt >= item.upgMaxLv && item.isAstra)
		{// 可能経験値は追加分込み
			barScale = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(item.itemLv, exp);
		}
		return barScale;
	}

	/// <summary>
	/// ターゲット装備のユニーク情報を取る
	/// </summary>
	public void GetupgradeTargetUniqueInfo(System.Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst)
	{
		// A null callback makes this a no-op.
		if (dst == null)
		{
			return;
		}

		GetItemUniqueInfo(dst, upgradeTargetItem.itemUniqueNo, upgradeTargetItem.itemElement);
	}

	/// <summary>
	/// アイテムのユニーク情報を取る
	/// </summary>
	public void GetItemUniqueInfo(System.Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, long uniqueID, ItemElement item)
	{
		if (dst == null)
		{
			return;
		}

		// Weapons read the weapon dictionary and non-accessory armor the clothing dictionary;
		// accessories and other kinds get two nulls. The callback runs once, synchronously.
		if (item.isWeapon)
		{
			dst(m_WeaponUniqueDict[uniqueID], null);
		}
		else if (item.isArmor && !item.isAccessory)
		{
			dst(null, m_ClothUniqueDict[uniqueID]);
		}
		else
		{
			dst(null, null);
		}
	}

	/// <summary>
	/// 素材にできないアイテムチェック
	/// </summary>
	public bool IsUpgradeItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		// True means the item may not be a material. && binds tighter than ||, so level 1 with Exp
		// 0 passes, while level 1 with Exp 5 or any level above 1 is excluded. Kinds other than
		// weapon and clothing always pass.
		if (itemElement.itemKind == (int)ItemElement.ItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket targetInfo = m_WeaponUniqueDict[item.itemUniqueNo];

			if (targetInfo.Exp > 0 && targetInfo.inUpgradeCount == 1 || // 強化可能アイテムは元から選んでいるので、強化されていないか、強化がデフォルトのものだけを選んでいる場合は除外する
				targetInfo.inUpgradeCount > 1)
			{
				return true;
			}
		}
		else if (itemElement.itemKind == (int)ItemElement.ItemKind.CLOTHING)
		{
			ItemInfoClothingResponsePacket targetInfo = m_ClothUniqueDict[item.itemUniqueNo];

			if (targetInfo.Exp > 0 && targetInfo.inUpgradeCount == 1 || // 強化可能アイテムは元から選んでいるので、強化されていないか、強化がデフォルトのものだけを選んでいる場合は除外する
				targetInfo.inUpgradeCount > 1)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 希少装備チェック
	/// </summary>
	public bool IsRareItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		// ドレス・エルブレス以外の希少度が「エピック」以上のもの除外
		// 強化石は除外しないように設定
		if ((itemElement.rare >= (int)ItemElement.RARITY.RARE_EPIC && !itemElement.isEnhanceStoneItem) ||
			(item.arousal_count.HasValue && item.arousal_count.Value > 0) || item.monster_type > 0)
		{
			// Reached when rarity is epic or higher (enhance stones excepted), the arousal count
			// is above 0, or monster_type is above 0.
			return true;
		}

		// Weapons are also excluded when uneven_reduce is not 1, when element_no is above 0, or
		// when any slot holds an item; armor gets the same element and slot checks.
		if (itemElement.itemKind == (int)ItemElement.ItemKind.WEAPON)
		{
			// 属性武器除外
			if (item.uneven_reduce != 1)
			{
				return true;
			}

			ItemInfoWeaponResponsePacket targetInfo = m_WeaponUniqueDict[item.itemUniqueNo];

			if (targetInfo.element_no > 0)
			{
				return true;
			}

			bool isRepair = false;

			for (int i = 0; i < targetInfo.slot_item_no.Length; i++)
			{
				if (targetInfo.slot_item_no[i] > 0)
				{
					isRepair = true;
					break;
				}
			}

			if (isRepair)
			{
				return true;
			}
		}
		else if (itemElement.itemKind == (int)ItemElement.ItemKind.CLOTHING)
		{
			ItemInfoClothingResponsePacket targetInfo = m_ClothUniqueDict[item.itemUniqueNo];

			if (targetInfo.element_no > 0)
			{
				return true;
			}

			bool isRepair = false;

			for (int i = 0; i < targetInfo.slot_item_no.Length; i++)
			{
				if (targetInfo.slot_item_no[i] > 0)
				{
					isRepair = true;
					break;
				}
			}

			if (isRepair)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 一括強化の強化値から必要な経験値を概算
	/// </summary>
	public int CalcExpToMax(int itemNo, byte arousal_count, int baseLv)
	{
		int exp = 0;	// 初期経験値
		int lv = 0;		// 現在のレベル
		ItemInfoWeaponResponsePacket weaponInfo = null;
		ItemInfoClothingResponsePacket clothInfo = null;

		// Current experience and level come from the target's unique info, read through inst; the
		// baseLv parameter is used only in the Astra branch below.
		EQUpgradeWindowManager.inst.GetupgradeTargetUniqueInfo((weapon, cloth) =>
			{
				weaponInfo = weapon;
				clothInfo = cloth;
			});

		if (weaponInfo != null)
		{
			exp = weaponInfo.Exp;
			lv = weaponInfo.inUpgradeCount;
		}
		else if (clothInfo != null)
		{
			exp = clothInfo.Exp;
			lv = clothInfo.inUpgradeCount;
		}
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

		int allCost = -exp;	// 全体必要量から現在の経験値を引いておく
		int nextLv = lv + 1;
		ItemLevelElement nowLevel = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(lv);
		ItemLevelElement nxtLevel = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(nextLv);
		// With no level row above the current one the result is -1, which BulkUpgradeWindow treats
		// as no need.
		if (nxtLevel == null)
		{
			return -1;
		}
		// 銅像の倍率
		float arousalMagnification = (arousal_count > 0)
			? Mathf.Pow(1.2f, arousal_count)
			: 1.0f;

		// Adds whole-level costs, each scaled by 1.2 per arousal, until the next row is missing or
		// past upgMaxLv. E.g. level 3 with exp 50, table exp 100, 200 and 350 for levels 3 to 5,
		// and max 5: start at -50, add 100 and 150, and return 200 once level 6 passes the max.
		while (true)
		{
			int needExp = (int)((nxtLevel.exp - nowLevel.exp) * arousalMagnification);
			allCost += needExp;
			nextLv++;

			nowLevel = nxtLevel;
			nxtLevel = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(nextLv);
			if (nxtLevel == null || item.upgMaxLv < nextLv)
			{
				// Astra items add the stock experience ceiling for their item level; when baseLv
				// already equals the max level, the sum is replaced by that ceiling minus the
				// current exp.
				if (item.isAstra)
				{
					ItemAstraStockExpElement astraExp = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.Find(item.itemLv);
					if (item.upgMaxLv == baseLv)
					{// 初期値場合は最大で良い
						allCost = astraExp.exp_max - exp;
					}
					else
					{
						allCost += astraExp.exp_max;
					}
					return allCost;
				}
				return allCost;
			}
		}
	}

	/// <summary>
	/// 素材として使った際のアイテムの経験値合計を求める。
	/// </summary>
	public int CalcurateUpgradeExp(InventoryListResponsePacket.Bag item)
	{
		ItemElement selectItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		int calcExp = 0;

		// Starts from the material's base upgExp; the same item number as the target scales it by
		// 1.5, and the same kind and sub-kind by 1.25, each floored.
		calcExp = selectItem.upgExp;
		ItemElement targetItem = upgradeTargetItem.itemElement;
		if (item.itemNo == upgradeTargetItem.itemNo)
		{
			calcExp = Mathf.FloorToInt(calcExp * 1.500f);
		}
		else if (selectItem.itemKind == targetItem.itemKind &&
				 selectItem.itemsubKind == targetItem.itemsubKind)
		{
			calcExp = Mathf.FloorToInt(calcExp * 1.250f);
		}

		// A third of the material's accumulated experience is then added. E.g. upgExp 40 on the
		// same item gives 60; with unique Exp 20 on a level whose table exp is 100, floor(120 / 3)
		// = 40 brings it to 100. Other kinds get no such bonus.
		if (selectItem.itemKind == (int)ItemElement.ItemKind.WEAPON)
		{
			var weapon = m_WeaponUniqueDict[item.itemUniqueNo];
			// Expは次のレベルへの残り経験値なので、当該レベルへの経験値を足してください
			int baseExp = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(weapon.inUpgradeCount).exp;
			calcExp += Mathf.FloorToInt((m_WeaponUniqueDict[item.itemUniqueNo].Exp + baseExp) / 3.0f);
		}
		else if (selectItem.itemKind == (int)ItemElement.ItemKind.CLOTHING)
		{
			var cloth = m_ClothUniqueDict[item.itemUniqueNo];
			// Expは次のレベルへの残り経験値なので、当該レベルへの経験値を足してください
			int baseExp = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(cloth.inUpgradeCount).exp;
			calcExp += Mathf.FloorToInt((m_ClothUniqueDict[item.itemUniqueNo].Exp + baseExp) / 3.0f);
		}

		return calcExp;
	}
}
