/*
 * Runs a storage screen made of two list windows (m_Deposit and m_Drawer), two count-entry windows
 * and a count-only window, all created and linked to this manager in Start. ChangeToDeposit and
 * ChangeToDrawer hide both lists and show the matching count window. DepositTask and DrawerTask
 * call the server and show the result in a modal dialog or a short notice. They also adjust quest
 * item counts, then return through ChangeToMain, which reloads both lists. Display strings live in
 * m_TextDict keyed by TEXT_KEY, and category and sort names live in two lookup dictionaries. Sort
 * kinds are read from PlayerPrefs at start and written back in CloseAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WarehouseWindowManager : MonoBehaviour
{
	/// <summary>
	/// Members are used only through their int value as keys of m_TextDict, and LoadText fills
	/// those keys by number. Inserting or reordering members therefore changes which string each
	/// name reads.
	/// </summary>
	public enum TEXT_KEY
	{
		DPM_TITLE,
		DPM_CAT,
		DPM_ALL,
		DPM_USE,
		DPM_EQ,
		DPM_WEAPON,
		DPM_ARMOR,
		DPM_COLLECT,
		DPM_AVATAR_WEAPON,
		DPM_AVATAR_ARMOR,
		DPM_WEIGHT,
		DPM_FRAME,

		DPMD_TITLE,
		DPMD_NO_DEP,

		DRM_TITLE,
		DRM_CAT,
		DRM_ALL,
		DRM_USE,
		DRM_EQ,
		DRM_WEAPON,
		DRM_ARMOR,
		DRM_COLLECT,
		DRM_AVATAR_WEAPON,
		DRM_AVATAR_ARMOR,
		DRM_FRAME,

		DPC_TITLE,
		DPC_COUNT,
		DPC_OK,

		DPCD_TITLE,
		DPCD_SUCCESS_MSG,
		DPCD_FULL_MSG,
		DPCD_FAIL_MSG,

		DRC_TITLE,
		DRC_COUNT,
		DRC_OK,

		DRCD_TITLE,
		DRCD_SUCCESS_MSG,
		DRCD_STACKOVER_MSG,
		DRCD_FULL_MSG,

		BAR_ITEM_NONE,

		OK,
		CANCEL,
		CLOSE,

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
		ITD_MAX_LV
	}

	/// <summary>
	/// PlayerPrefs keys under which the two lists' sort kinds are kept as ints between sessions.
	/// </summary>
	const string SORT_SETTING_DEPOSIT_KEY = "WareHouseDepositSortSetting";
	const string SORT_SETTING_DRAWER_KEY = "WareHouseDrawerSortSetting";

	GameObject m_DepositCountObj;
	WarehouseDepositCountWindow m_DepositCountCom;

	GameObject m_DrawerCountObj;
	WarehouseDrawerCountWindow m_DrawerCountCom;

	WarehouseDepositWindow m_Deposit;
	WarehouseDrawerWindow m_Drawer;

	/// <summary>
	/// Keys for the category name lookup and for the per-category item lists passed to
	/// CreateFilterList. SORT_FILTER gets a name only when the new filter sort is enabled, and MAX
	/// is never added here.
	/// </summary>
	public enum ItemKind
	{
		ALL,
		USE,
		WEAPON,
		CLOTH,
		COLLECT,
		AVA_WEAPON,
		AVA_CLOTH,
		SORT_FILTER,
		MAX,
	}

	/// <summary>
	/// The name-list and name-to-kind methods below read these, so a name the UI shows maps back to
	/// its kind only through an exact string match against these values.
	/// </summary>
	CompactDictionary<ItemKind, string> m_CatNameDic;
	CompactDictionary<SortFilterUtil.SortKind, string> m_SortNameDic;
	WarehouseCountOnlyWindow m_countOnly;
	/// <summary>
	/// X positions of the two count windows, first computed in CreateWindow and recomputed each
	/// time a count window is opened.
	/// </summary>
	float m_DespoitCountPosX;
	float m_DrawerCountPosX;
	UIFocusableComponent m_MainFocusCom;
	bool m_useNewFilterSort;

	public CompactDictionary<int, string> m_TextDict;

	/// <summary>
	/// Starts with an empty handler, so CloseAll can invoke it without a null check even when
	/// nobody subscribed.
	/// </summary>
	public event Action OnClose = () => { };

	public WarehouseCountOnlyWindow CountOnlyWindow { get { return m_countOnly; } }
	/// <summary>
	/// Both flags read the storage-side window, including when DepositTask checks IsOpenDetail.
	/// </summary>
	public bool IsOpenDetail { get { return m_Drawer.IsOpenDetail; } }
	public bool IsSelectCount { get { return m_Drawer.IsSelectCount; } }

	/// <summary>
	/// Cleared at the end of ChangeToMain.
	/// </summary>
	public bool isClickBarTask { get; set; }

	public bool IsClose { get; set; }

	public bool IsUseNewFilterSort
	{
		get { return m_useNewFilterSort; }
	}

	/// <summary>
	/// Instantiating the prefab runs Awake, so texts and dictionaries are ready when this returns.
	/// Start, which builds the windows, runs later.
	/// </summary>
	public static WarehouseWindowManager Create()
	{
		UnityEngine.Object loadObj = Resources.Load("ui/Warehouse/WarehouseWindowManager");
		GameObject newObj = (GameObject)Instantiate(loadObj);
		return newObj.GetComponent<WarehouseWindowManager>();
	}
	
	private void Awake()
	{
		IsClose = false;
		LoadText();
		// Must be set before CreateCategoryDic, which reads it to decide whether the SORT_FILTER
		// category exists.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_GARAGE);
		CreateCategoryDic();
		CreateSortDic();
	}
	
	/// <summary>
	/// Runs as a coroutine: it builds the windows, applies the saved sort kinds, starts both list
	/// loads and keeps the connect dialog up until both report IsInit.
	/// </summary>
	private IEnumerator Start()
	{
		CreateWindow();
		UIManager.MainUIVisible = false;
		// Runs after CreateWindow so m_Deposit and m_Drawer exist, and before their Init
		// coroutines are started.
		LoadSortSetting();

		// Both lists load at the same time as separate coroutines hosted on this object.
		StartCoroutine(m_Deposit.Init());
		StartCoroutine(m_Drawer.Init());
		
		CommonUtilBase.CreateConnectDialog();
		
		// Polls once per frame; the connect dialog is removed only after both lists have finished.
		while (m_Deposit.IsInit == false || m_Drawer.IsInit == false)
		{
			yield return null;
		}

		CommonUtilBase.DeleteConnectDialog();

	}

	void LoadText()
	{
		m_TextDict = new CompactDictionary<int, string>();

		int cnt = System.Enum.GetNames(typeof(TEXT_KEY)).Length;

		// Adds one entry for every TEXT_KEY member, so keys 0 to count-1 exist before the numbered
		// writes below replace them. A key not reassigned below keeps the initial string.
		for (int i = 0; i < cnt; i++)
		{
			m_TextDict.Add(i, "aa");
		}

		//--メイン部分
		m_TextDict[0] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_TITLE); //"個別預け"
		// Keys are written as numbers rather than TEXT_KEY names, so each index here is what a
		// (int)TEXT_KEY cast reads elsewhere. With 64 members the keys run from 0 to 63.
		m_TextDict[1] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_CATEGORY);//"カテゴリ"
		m_TextDict[10] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_NUMBER);//"個数"
		m_TextDict[11] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_WEIGHT);//"重さ"
		m_TextDict[2] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_ALL); //"すべて"
		m_TextDict[3] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_RESS); //"素材"
		m_TextDict[7] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_COLLECTION); //"収集品"
		m_TextDict[4] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITMAIN_EQ); //"装備"
		m_TextDict[8] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_AV_WEAPON); //"武器(装飾品)"
		m_TextDict[9] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_AV_ARMOR);//"防具(装飾品)
		m_TextDict[5] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_WEAPON); //"武器"
		m_TextDict[6] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_ARMOR);//"アーマー"
		m_TextDict[12] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITDETAIL_TITLE); //"預ける"
		m_TextDict[13] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITDETAIL_NO_DEP); //"預けることはできません"
		m_TextDict[14] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_TITLE); //"持ち物"
		m_TextDict[24] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_WAREHOUSE); //"倉庫"
		m_TextDict[15] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_CATEGORY); //"カテゴリ"
		m_TextDict[16] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_ALL); //"すべて"
		m_TextDict[17] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_RESS); //"素材"
		m_TextDict[18] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_EQ); //"装備"
		m_TextDict[21] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_COLLECTION); //"収集品"
		m_TextDict[22] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_AV_WEAPON); //"武器(装飾品)"
		m_TextDict[23] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_AV_ARMOR);//"防具(装飾品)
		m_TextDict[19] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_WEAPON); //"武器"
		m_TextDict[20] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_ARMOR);//"アーマー"

		m_TextDict[25] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNT_TITLE); //"アイテム数"
		m_TextDict[26] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNT_COUNT); //"個数を入力してください。"
		m_TextDict[27] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNT_OK); //"OK"

		//預ける個数入力ウィンドウのテキスト
		m_TextDict[28] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNTDETAIL_TITLE); //"預ける"
		// The success texts take two format arguments; the tasks below fill them with the item
		// name and the moved count.
		m_TextDict[29] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNTDETAIL_SUCCESS); //"{0} / {1} 個　預けました"
		m_TextDict[30] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNTDETAIL_FULL); //"倉庫に空きがないため、預けることができません"
		m_TextDict[31] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNTDETAIL_FAIL); //"預けるに失敗しました"

		m_TextDict[32] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNT_TITLE); //"アイテム数"
		m_TextDict[33] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNT_COUNT); //"個数を入力してください。"
		m_TextDict[34] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNT_OK); //"OK"


		//引き出す個数入力ウィンドウのテキスト
		m_TextDict[35] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNTDETAIL_TITLE); //"引き出す"
		m_TextDict[36] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNTDETAIL_SUCCESS); //"{0} / {1} 個 引き出しました"
		m_TextDict[37] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNTDETAIL_STACKOVER); //"スタック可能数を超えているため、引き出せません"
		m_TextDict[38] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERCOUNTDETAIL_FULL); //"個数が不足しているため、引き出せません"
		m_TextDict[39] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_BAR_ITEM_NONE); //"ショートカットバーが存在しません"


		//汎用
		m_TextDict[40] = StringTable.GetStringTable(StringTable.TableData.COMMON_TEXT_OK); //"OK"
		m_TextDict[41] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNT_CANCEL); //"キャンセル"
		m_TextDict[42] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MAIN_CLOSE_TEXT);//Close
		//アイテム説明
		m_TextDict[47] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_ARMS); // arms
		m_TextDict[48] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_ARMOR); // armor
		m_TextDict[46] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND); // kind
		m_TextDict[53] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_CONSUME); // consume
		m_TextDict[54] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_COLLECT); // collect
		m_TextDict[55] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_QUEST); // quest
		m_TextDict[45] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_EQ_CAN_JOB); // equip job
		m_TextDict[44] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_EQ_CAN_LV); // equip level
		m_TextDict[43] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_EQ_CAN_SEX); // equip sex
		m_TextDict[58] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_MALE); // male
		m_TextDict[59] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_FEMALE); // female
		m_TextDict[60] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_STACK); // stack
		m_TextDict[61] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_WEIGHT); // weight
		m_TextDict[49] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_HEAD); // head
		m_TextDict[50] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_TOPS); // tops
		m_TextDict[51] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_BOTTOMS); // botoms
		m_TextDict[52] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_ACCESSORY); // accessory
		m_TextDict[56] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_AVATAR_ARMS); // avatar weapon
		m_TextDict[57] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_AVATAR_ARMOR); // avatar armor

		m_TextDict[62] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_CHECK_MAXLV_1); // PARTY_ITEM_CHCECK_MAXLV_1
		m_TextDict[63] = StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_CHECK_MAXLV_2); // PARTY_ITEM_CHCECK_MAXLV_2

	}

	/// <summary>
	/// Reuses the same table entries as LoadText for the category names. SORT_FILTER is added last
	/// and only when the new filter sort is on.
	/// </summary>
	void CreateCategoryDic()
	{
		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWERMAIN_ALL));
		m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_CONSUME));
		m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_ARMS));
		m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_ARMOR));
		m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_COLLECT));
		m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_AVATAR_ARMS));
		m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(StringTable.TableData.PARTY_ITEM_KIND_AVATAR_ARMOR));

		if (m_useNewFilterSort)
		{
			m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.ITEM_SORT_FILTER_KIND_NORMAL));
		}
	}

	/// <summary>
	/// Only these three sort kinds have names, so GetSortKind and GetSortName can resolve only
	/// them.
	/// </summary>
	void CreateSortDic()
	{
		m_SortNameDic = new CompactDictionary<SortFilterUtil.SortKind, string>();
		m_SortNameDic.Add(SortFilterUtil.SortKind.OLDER, StringTable.GetStringTable(StringTable.TableData.ITEM_SORT_FILTER_INDEX_OLDER));
		m_SortNameDic.Add(SortFilterUtil.SortKind.CATEGORY, StringTable.GetStringTable(StringTable.TableData.ITEM_SORT_FILTER_CATEGORY));
		m_SortNameDic.Add(SortFilterUtil.SortKind.ALPHABET_ASC, StringTable.GetStringTable(StringTable.TableData.ITEM_SORT_FILTER_INDEX_NAME_ASC));
	}

	/// <summary>
	/// All windows are created before Manager is assigned to them. SetFocus runs last because it
	/// collects focus objects from both list windows.
	/// </summary>
	void CreateWindow()
	{
		//預ける・引き出すウィンドウ生成
		m_Deposit = WarehouseDepositWindow.Create();
		m_Drawer = WarehouseDrawerWindow.Create();

		//引き出す個数入力ウィンドウ生成
		m_DrawerCountObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Warehouse/WarehouseDrawerCountInputWindow", true);
		m_DrawerCountCom = m_DrawerCountObj.GetComponent<WarehouseDrawerCountWindow>();

		//預ける個数入力ウィンドウ生成
		m_DepositCountObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Warehouse/WarehouseCountInputWindow", true);
		m_DepositCountCom = m_DepositCountObj.GetComponent<WarehouseDepositCountWindow>();

		//アイテム複数個数当選ウィンドウ作成
		m_countOnly = WarehouseCountOnlyWindow.Create();

		//WarehouseWindowManagerをくっつける
		m_DepositCountCom.Manager = this;
		m_DrawerCountCom.Manager = this;
		m_countOnly.Manager = this;

		m_Deposit.Manager = this;
		m_Drawer.Manager = this;

		//ここでアクティブを切って、各入力ウィンドウを非表示で渡す
		CommonUtilBase.SetActiveRecursively(m_DepositCountObj, false);
		CommonUtilBase.SetActiveRecursively(m_DrawerCountObj, false);
		((Component)m_countOnly).gameObject.SetActive(false);

		//持ちものウィンドウの位置を取得し、子のカウンドウの幅を半分足すと画面外に出ることになるはず
		//いったん、表示位置の適切な数値を集めてから再描画を行うためこの位置
		m_DespoitCountPosX = ((Component)m_Deposit).transform.localPosition.x + m_DepositCountObj.transform.Find("Back").localScale.x / 2;
		m_DrawerCountPosX = ((Component)m_Drawer).transform.localPosition.x - m_DrawerCountObj.transform.Find("Back").localScale.x / 2;

		SetFocus();
	}

	/// <summary>
	/// The main UI returns and OnClose handlers run. The shortcut bar is then refreshed from the
	/// deposit window's bag list while that window still exists. Sort kinds are saved before any
	/// object is destroyed, and Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	public void CloseAll()
	{
		UIManager.MainUIVisible = true;

		// Set before OnClose runs, so handlers already see the screen as closed.
		IsClose = true;

		OnClose();
		
		ShortCutManager.m_inst.AllItemUpdate(m_Deposit.BagItemList, m_Deposit.EquipInfo);

		SaveSortSetting();

		Destroy(m_Deposit.gameObject);
		Destroy(m_Drawer.gameObject);
		Destroy(m_DepositCountObj);
		Destroy(m_DrawerCountObj);
		Destroy(m_countOnly.gameObject);
		Destroy(gameObject);
		
	}

	/// <summary>
	/// Sends a move-to-storage request for itemCount of the bag entry and waits for the result. It
	/// shows the result in a modal OK dialog and waits for that dialog to close before reloading
	/// both lists through ChangeToMain.
	/// </summary>
	public IEnumerator DepositTask(InventoryListResponsePacket.Bag item, ItemElement ele, int itemCount)
	{
		// Stays OTHER if the server callback never assigns a result.
		ServerApiResult resultApi = ServerApiResult.OTHER;

		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.MoveToGarageStart((ServerApiResult moveResult) =>
												{
													resultApi = moveResult;
												}, item.itemUniqueNo, itemCount);

		CommonUtilBase.DeleteConnectDialog();

		//OKボタン付きのダイアログの作成。終了で破棄
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetModal();

		// STACK_IS_ZERO and unlisted results show the failure text, and GARAGE_OVER shows the
		// storage-full text. NOT_EXSIST picks its text by the item's isDeposit flag, where 0 gives
		// the cannot-deposit text.
		switch (resultApi)
		{
			case ServerApiResult.STACK_IS_ZERO:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG]);
				break;

			case ServerApiResult.OTHER:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG]);
				break;

			case ServerApiResult.NOT_EXSIST:
				{
					string msg = ele.isDeposit == 0
						? StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITDETAIL_NO_DEP)
						: StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSITCOUNTDETAIL_FAIL);
					okw.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], msg);
				}
				break;

			case ServerApiResult.OK:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], string.Format(m_TextDict[(int)TEXT_KEY.DPCD_SUCCESS_MSG], ele.jpName, itemCount));
				// A success lowers the quest's tracked count for this item; depositing 3 passes
				// -3.
				SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, -itemCount);
				// When the drawer's detail view is closed, the result goes to a short notice
				// instead. The modal is hidden at once, so the wait loop below ends on its first
				// check.
				if (!IsOpenDetail)
				{
					UGUI.InformTextWindow.ShowText(string.Format(m_TextDict[(int)TEXT_KEY.DPCD_SUCCESS_MSG], ele.jpName, itemCount), false);
					okw.gameObject.SetActive(false);
				}
				break;

			case ServerApiResult.GARAGE_OVER:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FULL_MSG]);
				break;

			default:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG]);
				break;
		}


		// Polls once per frame and ends as soon as the dialog object is no longer active.
		while (true)
		{
			
			if (!okWindow.activeSelf)
			{
				break;
			}

			yield return null;
		}

		// DestroyImmediate removes the dialog before the list reload starts.
		DestroyImmediate(okWindow);


		// Started on GameSystem.inst, so the reload coroutine runs on that object rather than on
		// this one.
		GameSystem.inst.StartCoroutine(ChangeToMain(true));

	}

	/// <summary>
	/// Follows the DepositTask flow in the other direction: it requests a move out of storage, maps
	/// the result to a message, waits for the dialog and reloads the lists.
	/// </summary>
	public IEnumerator DrawerTask(InventoryListResponsePacket.Bag item, ItemElement ele, int itemCount)
	{
		ServerApiResult resultApi = ServerApiResult.OTHER;

		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.MoveFromGarageStart((ServerApiResult moveResult) =>
													{
														resultApi = moveResult;
													}, item.itemUniqueNo, itemCount);


		CommonUtilBase.DeleteConnectDialog();

		//OKボタン付きのダイアログの作成。終了で破棄
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetModal();

		switch (resultApi)
		{
			// STACK_NOT_ENOUTH and OTHER show the stack-over text, and both GARAGE results show
			// the shortage text.
			case ServerApiResult.STACK_NOT_ENOUTH:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG]);
				break;

			case ServerApiResult.BAG_ITEM_NOT_FOUND:
				break;

			case ServerApiResult.GARAGE_OVER:
			case ServerApiResult.GARAGE_NOT_ENOUGH:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_FULL_MSG]);
				break;

			case ServerApiResult.OK:
				{
					string msg = string.Format(m_TextDict[(int)TEXT_KEY.DRCD_SUCCESS_MSG], ele.jpName, itemCount);
					// A success raises the quest's tracked count for this item by the withdrawn
					// amount.
					SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, itemCount);
					if (!IsOpenDetail)
					{
						UGUI.InformTextWindow.ShowText(msg, false);
						okw.gameObject.SetActive(false);
					}
					else
					{
						okw.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], msg);
					}
				}
				// Stores the entry's unique number only when the whole stack was taken, otherwise
				// -1. An entry of 5 with 5 withdrawn stores its number; with 3 withdrawn it stores
				// -1.
				m_Drawer.drawerUniqueID = item.itemCount == itemCount ? item.itemUniqueNo : -1L;
				break;

			case ServerApiResult.OTHER:
				okw.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG]);
				break;

			default:
				break;
		}

		while (true)
		{
			
			if (!okWindow.activeSelf)
			{
				break;
			}

			yield return null;
		}

		DestroyImmediate(okWindow);
		GameSystem.inst.StartCoroutine(ChangeToMain(true));
		yield break;
	}

	//個数入力に切り替え
	public void ChangeToDeposit(InventoryListResponsePacket.Bag in_Item)
	{
		((Component)m_Deposit).gameObject.SetActive(false); //丸ごと消す
		((Component)m_Drawer).gameObject.SetActive(false);

		//これでウィンドウの位置が決まるので一瞬でも左に飛ぶってことはない、消えない
		m_DespoitCountPosX = ((Component)m_Deposit).transform.localPosition.x + m_DepositCountObj.transform.Find("Back").localScale.x / 2;
		// The y coordinate comes from the count window itself, and the two-argument Vector3 sets z
		// to 0.
		Vector3 pos = new Vector3(m_DespoitCountPosX, m_DepositCountObj.transform.localPosition.y);
		m_DepositCountCom.SetPos(pos);

		//表示したうえであとから持ちものウィンドウのデータを受け取り、再描画する
		m_DepositCountObj.SetActive(true);
		// Init runs after activation, so the window is already visible when it receives the item.
		m_DepositCountCom.Init(in_Item);
	}

	//個数入力に切り替え、倉庫からのStack超えしないように個数を指定するため追加引数＋修正
	public void ChangeToDrawer(InventoryListResponsePacket.Bag in_Item, ref InventoryListResponsePacket.Bag[] bag)
	{
		((Component)m_Drawer).gameObject.SetActive(false);
		((Component)m_Deposit).gameObject.SetActive(false);

		// Mirrors the deposit case: the window sits half its "Back" scale left of the drawer list.
		m_DrawerCountPosX = ((Component)m_Drawer).gameObject.transform.localPosition.x - m_DrawerCountObj.transform.Find("Back").localScale.x / 2;
		Vector3 pos = new Vector3(m_DrawerCountPosX, m_DrawerCountObj.transform.localPosition.y);
		m_DrawerCountCom.SetPos(pos);

		m_DrawerCountObj.SetActive(true);
		// Passed by ref, so the count window can replace the caller's array variable itself.
		m_DrawerCountCom.Init(in_Item, ref bag);
	}

	//復帰
	public IEnumerator ChangeToMain(bool isInit)
	{
		// Hides whichever count window is active and shows both lists again. When neither window
		// is active, the else branch runs and only hides the drawer count window again.
		if (m_DepositCountObj.activeSelf)
		{
			m_DepositCountObj.SetActive(false);
			((Component)m_Deposit).gameObject.SetActive(true);
			((Component)m_Drawer).gameObject.SetActive(true);
		}
		else
		{
			m_DrawerCountObj.SetActive(false);
			((Component)m_Drawer).gameObject.SetActive(true);
			((Component)m_Deposit).gameObject.SetActive(true);
		}

		// With isInit, both lists reload behind the connect dialog, the same way as in Start.
		if (isInit)
		{
			CommonUtilBase.CreateConnectDialog();

			StartCoroutine(m_Drawer.Init());
			StartCoroutine(m_Deposit.Init());

			while (m_Deposit.IsInit == false || m_Drawer.IsInit == false)
			{
				yield return null;
			}

			CommonUtilBase.DeleteConnectDialog();
		}

		// Cleared last, after any reload has finished.
		isClickBarTask = false;
	}

	//倉庫からリストを選んだときなんか色がおかしいので強制的に更新するように
	public void SetMainActive(bool b)
	{
		((Component)m_Deposit).gameObject.SetActive(b);
		((Component)m_Drawer).gameObject.SetActive(b);
	}

	/// <summary>
	/// Builds the result from the ALL entries only and ignores the other categories in itemDic, so
	/// the settings alone decide the subset and order.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> CreateFilterList(CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> itemDic,
		ItemSortFilterWindow.SortFilterSettings sortFilterSettings)
	{
		var tempMetaData = new List<SortFilterUtil.SortItemInfo>();
		foreach (var val in itemDic[ItemKind.ALL])
		{
			tempMetaData.Add(new SortFilterUtil.SortItemInfo(val.index, val.itemElement, val));
		}
		
		SortFilterUtil.ExecFilterSort(ref tempMetaData, sortFilterSettings);
		
		var res = new List<InventoryListResponsePacket.Bag>();
		foreach (var val in tempMetaData)
		{
			// metaData is cast back with as to a nullable Bag. An entry whose metaData is not a
			// Bag becomes null and is dropped, and an empty ALL list gives an empty result.
			var data = val.metaData as InventoryListResponsePacket.Bag?;
			if (data != null)
			{
				res.Add(data.Value);
			}
		}

		return res;
	}

	public List<string> GetCategoryNameList()
	{
		// Returns a new list, so callers can change it without touching m_CatNameDic.
		var categoryList = new List<string>();

		foreach (var categoryName in m_CatNameDic.Values)
		{
			categoryList.Add(categoryName);
		}

		return categoryList;
	}

	/// <summary>
	/// Searches by display name, and the first kind with an equal string wins. An unknown name
	/// gives ALL, and if two categories shared a text, only the first could be chosen by name.
	/// </summary>
	public ItemKind GetCategoryKind(string categoryName)
	{
		foreach (var elem in m_CatNameDic.GetEnumerable())
		{
			if (elem.Value == categoryName)
			{
				return elem.Key;
			}
		}
		return ItemKind.ALL;
	}

	public List<string> GetSortNameList()
	{
		var sortList = new List<string>();

		foreach (var sortName in m_SortNameDic.Values)
		{
			sortList.Add(sortName);
		}

		return sortList;
	}

	/// <summary>
	/// Searches sort names the same way; an unknown name gives OLDER.
	/// </summary>
	public SortFilterUtil.SortKind GetSortKind(string sortName)
	{
		foreach (var elem in m_SortNameDic.GetEnumerable())
		{
			if (elem.Value == sortName)
			{
				return elem.Key;
			}
		}
		return SortFilterUtil.SortKind.OLDER;
	}

	/// <summary>
	/// Looks up the name for a sort kind. A kind outside the three added in CreateSortDic gets the
	/// first stored name.
	/// </summary>
	public string GetSortName(SortFilterUtil.SortKind kind)
	{
		foreach (var elem in m_SortNameDic.GetEnumerable())
		{
			if (elem.Key == kind)
			{
				return elem.Value;
			}
		}
		return m_SortNameDic.Values[0];
	}

	/// <summary>
	/// ソートの設定状態を読み込み
	/// </summary>
	void LoadSortSetting()
	{
		if (m_Deposit != null)
		{
			// The stored int is cast straight to SortKind; when nothing has been saved yet, the
			// default 0 is used.
			m_Deposit.SelectSortKind = (SortFilterUtil.SortKind)PlayerPrefs.GetInt(SORT_SETTING_DEPOSIT_KEY, 0);
		}

		if (m_Drawer != null)
		{
			m_Drawer.SelectSortKind = (SortFilterUtil.SortKind)PlayerPrefs.GetInt(SORT_SETTING_DRAWER_KEY, 0);
		}
	}

	/// <summary>
	/// ソートの設定状態を保存
	/// </summary>
	void SaveSortSetting()
	{
		if (m_Deposit != null)
		{
			// Written only from CloseAll, so a choice made this session is stored only when the
			// screen closes through it.
			PlayerPrefs.SetInt(SORT_SETTING_DEPOSIT_KEY, (int)m_Deposit.SelectSortKind);
		}

		if (m_Drawer != null)
		{
			PlayerPrefs.SetInt(SORT_SETTING_DRAWER_KEY, (int)m_Drawer.SelectSortKind);
		}
	}

	/// <summary>
	/// 防止ウィンドウにフォーカスを当てる
	/// </summary>
	void SetFocus()
	{
		// Builds one horizontal focus list over the deposit window's focus objects followed by the
		// drawer's, with focus starting on the deposit window. Each list window is then linked to
		// the other through this shared component.
		m_MainFocusCom = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL_LIST, m_Deposit.gameObject);
		m_Deposit.AddLinkEle(m_MainFocusCom, m_Drawer);
		m_Drawer.AddLinkEle(m_MainFocusCom, m_Deposit);
	}

	List<GameObject> GetMainFocusObjList()
	{
		var list = new List<GameObject>();
		list.AddRange(m_Deposit.GetFocusObjList());
		list.AddRange(m_Drawer.GetFocusObjList());
		return list;
	}

	public void UpdateFocusList()
	{
		// Call after either list's focus objects change so the shared list matches them; the
		// deposit objects still come first.
		m_MainFocusCom.SetParts(GetMainFocusObjList(), true);
	}

	/// <summary>
	/// Each read returns a new action that removes the connect dialog and closes the whole screen,
	/// which includes the sort save and the destruction done in CloseAll.
	/// </summary>
	public Action ConnectCancelAction
	{
		get
		{
			Action action = () =>
			{
				CommonUtilBase.DeleteConnectDialog();
				CloseAll();
			};
			return action;
		}
	}
}
