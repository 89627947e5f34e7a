/*
 * Confirmation dialog for attaching an item into another item's slot, removing one, or unlocking a
 * slot, which then sends the matching server request. A static Create instantiates the prefab,
 * whose Awake gathers the rank-star and slot-icon sprites and sets focus. SetItemInfo then stores
 * the items and, through ChangeWindowMode and UpdateLabel, fills the title, item name, rank stars,
 * slot icons and the panel for the current mode. Enter runs EnterTask, which waits for the server
 * call, refreshes shortcut skills on success and shows a result window. The exit paths report
 * through the result callback and destroy the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotItemCheckExec : UiPanelControl
{
	[SerializeField]	private UILabel m_titleLabel;
	[SerializeField]	private UILabel m_textLabel;
	[SerializeField]	private UILabel m_messageLabel;
	[SerializeField]	private UILabel m_slotInfoLabel;
	[SerializeField]	private UISprite m_slotInfoWindow;
	[SerializeField]	private GameObject m_enterButtonObj;
	[SerializeField]	private UILabel m_enterButtonLabel;
	[SerializeField]	private GameObject m_cancelButtonObj;
	[SerializeField]	private UILabel m_cancelButtonLabel;

	[SerializeField]	private UILabel m_itemNameLabel;
	[SerializeField]	private UILabel m_itemEffectLabel;
	[SerializeField]	private UIGrid m_rankIconRoot;
	[SerializeField]	private UIGrid m_slotIconRoot;
	[SerializeField]	private UILabel m_slashLabel;		// "/" 外部から色を制御できるようにしておく

	[SerializeField]	private UISprite m_elementIcon;		// エレメントアイコン
														// スキルスロット追加
	[SerializeField]	private GameObject m_ItemIconRoot;
	private ItemIcon m_ItemIcon;
	private int m_itemRank;

	private readonly float SLOT_ICON_BASE_X		= -70.0f;	// スロットアイコン生成座標
	private readonly float SLOT_ICON_WIDTH		= 20.0f;

	/// <summary>
	/// Setting the rank shows that many stars within the current tier. CalcRankIconIndex picks the
	/// tier, which chooses the sprite from LankIconName, and LankDispMax per earlier tier is
	/// subtracted. For instance, if LankDispMax were 5 and the index came back as 1 for rank 7, two
	/// stars of the second sprite would show. Stars past the count are hidden and disabled, the
	/// grid closes the gaps, and the slash and slot icons are moved to follow.
	/// </summary>
	public int ItemRank
	{
		get { return m_itemRank; }
		set
		{
			m_itemRank = value;

			int rankIndex = ItemData.CalcRankIconIndex(m_itemRank);
			int rank = m_itemRank - ItemData.LankDispMax * rankIndex;
			for (int i = 0; i < m_rankIconList.Count; ++i)
			{
				if (i < rank)
				{
					m_rankIconList[i].gameObject.SetActive(true);
					m_rankIconList[i].enabled = true;
					m_rankIconList[i].spriteName = ItemData.LankIconName[rankIndex];
				}
				else
				{
					m_rankIconList[i].gameObject.SetActive(false);
					m_rankIconList[i].enabled = false;
				}
			}

			// 再配置
			m_rankIconRoot.sorted = true;	// 非表示のものを詰める
			m_rankIconRoot.Reposition();	// 再配置

			SlotRootReposition(rank);
		}
	}
	/// <summary>
	/// Filled in Awake from child sprites whose names contain _RankStar or _SlotIcon, in child
	/// order; ItemRank and SetSlotInfo index them by position.
	/// </summary>
	private List<UISprite> m_rankIconList;
	private List<UISprite> m_slotIconList;

	private int m_raceType;	// 種族値
	private bool m_isArosal = false;

	// エレメントアイコン
	private string m_elementIconPath;

	public ItemDetailWindow.ItemDetailWindowMode WindowMode
	{
		get { return m_windowMode; }
		set { ChangeWindowMode(value); }
	}

	[SerializeField]	private GameObject m_itemBar2Obj;
	[SerializeField]	private UISprite m_detachItemTexture;
	[SerializeField]	private UILabel m_detachItemNameLabel;

	private ItemInfo		m_itemInfo;
	private ItemElement		m_element;
	private ItemInfo		m_slotItemInfo;
	private ItemInfo		m_removeItemInfo;
	/// <summary>
	/// Number of positive entries in the slot item array, recounted by each SetSlotInfo call that
	/// has capacity.
	/// </summary>
	private int				m_slotAttachCount;
	/// <summary>
	/// Read by the unlock-mode text in UpdateLabel to show the current and next unlocked count.
	/// </summary>
	private int				m_slotUnlockCount;
	protected int CommonParts;

	private ItemDetailWindow.ItemDetailWindowMode m_windowMode;

	/// <summary>
	/// Overwritten by each Create call, so it refers only to the latest dialog.
	/// </summary>
	public static SlotItemCheckExec m_instance;

	/// <summary>
	/// Passes null as removeItemInfo, so it suits modes other than SlotDetachItem, which reads that
	/// item in UpdateLabel. The callback is stored only after SetItemInfo has run.
	/// </summary>
	public static void Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
	{
		m_instance = CommonApiBase.CreateUi("UI Root (2D)", GetPrefabPath()).GetComponent<SlotItemCheckExec>();
		m_instance.SetItemInfo(slotItemInfo, null, itemInfo, windowMode, elementIconPath, raceType, isArosal);// 新規装着
		m_instance.result = res;
	}
	/// <summary>
	/// SlotItemSelectExec uses this overload, passing its selected bar item as removeItemInfo.
	/// </summary>
	public static void Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo removeItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
	{
		m_instance = CommonApiBase.CreateUi("UI Root (2D)", GetPrefabPath()).GetComponent<SlotItemCheckExec>();
		m_instance.SetItemInfo(slotItemInfo, removeItemInfo, itemInfo, windowMode, elementIconPath, raceType, isArosal);
		m_instance.result = res;
	}

	private System.Action<GameConstants.WindowResult> result;
	private UIFocusableComponent m_FocusCom = null;

	private static string GetPrefabPath()
	{
		return "ui/SlotItemWindow/SlotItemCheckWindow";
	}

	/// <summary>
	/// Runs when the prefab is instantiated, before SetItemInfo, and builds the icon lists that
	/// ItemRank and SetSlotInfo index into. Every child of both grids is deactivated, matching or
	/// not, so nothing shows until UpdateLabel turns icons back on.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_rankIconList = new List<UISprite>();
		m_slotIconList = new List<UISprite>();

		// アイコンを取得
		for (int i = 0; i < m_rankIconRoot.transform.childCount; ++i)
		{
			GameObject child = m_rankIconRoot.transform.GetChild(i).gameObject;
			if (child.name.Contains("_RankStar"))
			{
				UISprite sprite = child.GetComponent<UISprite>();
				m_rankIconList.Add(sprite);
				sprite.enabled = false;
			}
			child.SetActive(false);
		}

		for (int i = 0; i < m_slotIconRoot.transform.childCount; ++i)
		{
			GameObject child = m_slotIconRoot.transform.GetChild(i).gameObject;
			if (child.name.Contains("_SlotIcon"))
			{
				UISprite sprite = child.GetComponent<UISprite>();
				m_slotIconList.Add(child.GetComponent<UISprite>());
				sprite.enabled = false;
			}
			child.SetActive(false);
		}
		// Stays hidden until SetSlotInfo finds an item with slot capacity.
		m_slashLabel.gameObject.SetActive(false);

		// ラベル設定
		m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowMessage0);
		m_enterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_Ok);
		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_Cancel);

		m_ItemIcon = ItemIcon.Create(m_ItemIconRoot.transform);

		// Focus starts on the enter and cancel buttons listed by GetFocusObjList.
		SetFocus();
	}

	public void SetItemInfo(ItemInfo slotItemInfo, ItemInfo removeItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
	{
		m_slotItemInfo = slotItemInfo;
		m_removeItemInfo = removeItemInfo;
		m_itemInfo = itemInfo;
		m_raceType = raceType;
		m_isArosal = isArosal;
		m_elementIconPath = elementIconPath;
		// ChangeWindowMode must run before UpdateLabel, whose final switch reads m_windowMode.
		ChangeWindowMode(windowMode);
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		// An item with no positive unique ID is shown as a placeholder: name only, no effect text,
		// no element icon. The rank, slot and mode sections below are skipped, leaving the icons
		// as Awake hid them.
		if (m_itemInfo.m_itemUniqueID <= 0)
		{
			m_ItemIcon.NonItemState();
			m_itemNameLabel.text = m_itemInfo.m_itemName;
			m_itemEffectLabel.text = string.Empty;
			m_elementIcon.enabled = false;
			return;
		}
		m_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_itemInfo.m_itemNo);

		m_ItemIcon.SetItemInfo(m_element);
		// Writes the catalog icon path back into the ItemInfo passed in.
		m_itemInfo.m_itemTexture = m_element.iconPath;

		// 解放されてるかどうか
		string lvUnlockCharaName = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(
			m_itemInfo.m_released_character_no);
		// A nonempty character name for m_released_character_no makes the item name render in NGUI
		// color tags, with the color reset after the name.
		if (lvUnlockCharaName != string.Empty)
		{
			m_itemNameLabel.text = "[00FF00]"
					+ m_itemInfo.m_itemName
					+ "[FFFFFF]"
				;
		}
		else
		{
			m_itemNameLabel.text = m_itemInfo.m_itemName;
		}
		m_itemEffectLabel.text = ItemBagUIManager.ItemEffectGet(m_itemInfo);

		// ランク
		if (m_element.itemKind == 2)
		{
			// Stars show for itemKind 2, and for itemKind 3 unless itemsubKind is 4; any other
			// item gets rank 0, which hides all stars and disables the slash.
			ItemRank = m_element.itemLv;
		}
		else if ((m_element.itemKind == 3) &&
				 (m_element.itemsubKind != 4))
		{
			ItemRank = m_element.itemLv;
		}
		else
		{
			ItemRank = 0;
		}

		// エレメントアイコン
		if (m_elementIconPath != string.Empty)
		{
			m_elementIcon.enabled = true;
			m_elementIcon.spriteName = m_elementIconPath;
		}
		else
		{
			m_elementIcon.enabled = false;
		}

		// スロット
		if (m_itemInfo.weoinResPacket != null)
		{
			// Slot data comes from weoinResPacket if present, else clothResPacket; with neither,
			// capacity 0 hides the whole slot area.
			int cap = m_itemInfo.weoinResPacket.slot_cap;
			int cnt = m_itemInfo.weoinResPacket.slot_cnt;
			int[] itemNo = m_itemInfo.weoinResPacket.slot_item_no;
			SetSlotInfo(cap, cnt, itemNo);
		}
		else if (m_itemInfo.clothResPacket != null)
		{
			int cap = m_itemInfo.clothResPacket.slot_cap;
			int cnt = m_itemInfo.clothResPacket.slot_cnt;
			int[] itemNo = m_itemInfo.clothResPacket.slot_item_no;
			SetSlotInfo(cap, cnt, itemNo);
		}
		else
		{
			SetSlotInfo(0, 0, null);
		}

		// Runs after SetSlotInfo because the unlock text uses the m_slotUnlockCount it just
		// stored.
		switch (m_windowMode)
		{
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
			m_itemBar2Obj.SetActive(false);
			m_slotInfoWindow.gameObject.SetActive(true);

			// Attach mode shows the buff text of the slot item, found through its generalValue1 in
			// slotBuffData; if either lookup fails the label is left empty.
			string slotinfo = string.Empty;
			ItemElement slotebtry = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_slotItemInfo.m_itemNo);
			if (slotebtry != null)
			{
				int buffNo = slotebtry.generalValue1;
				SlotBuffElement buffDataElement = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(buffNo);
				if (buffDataElement != null)
				{
					slotinfo = slotinfo + "\n" + buffDataElement.buff_info_text;
				}
			}
			m_slotInfoLabel.text = slotinfo;
			break;

		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			// Detach mode shows the removed item's name and sprite in the second bar instead of
			// the info window.
			m_itemBar2Obj.SetActive(true);
			m_slotInfoWindow.gameObject.SetActive(false);
			m_detachItemNameLabel.text   = m_removeItemInfo.m_itemName;
			m_detachItemTexture.spriteName = m_removeItemInfo.m_itemTexture;
			m_slotInfoLabel.text = "↓";
			break;

		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			m_itemBar2Obj.SetActive(false);
			m_slotInfoWindow.gameObject.SetActive(true);
			// With slot_cnt 2 this reads "(2→3)". With no slot packet the count is whatever an
			// earlier SetSlotInfo left, 0 at first.
			m_slotInfoLabel.text =
				StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowMessage1)
				+ "(" + m_slotUnlockCount + "→" + (m_slotUnlockCount + 1) + ")";
			break;
		}
	}

	/// <summary>
	/// Places the slash just after the visible stars and the slot grid one width further plus half
	/// a width. With rank 3: slash x = -70 + 3 × 20 = -10, slot root x = -70 + 4 × 20 + 10 = 20.
	/// With rank 0 the slash is disabled but still placed at -70.
	/// </summary>
	private void SlotRootReposition(int rank)
	{
		m_slashLabel.enabled = (rank > 0) ? true : false;

		float baseX = SLOT_ICON_BASE_X;
		float width = SLOT_ICON_WIDTH;
		float slashWidthHalf = SLOT_ICON_WIDTH * 0.5f;
		m_slashLabel.transform.localPosition = new Vector3(
			baseX + rank * width,
			m_slashLabel.transform.localPosition.y,
			m_slashLabel.transform.localPosition.z);
		m_slotIconRoot.transform.localPosition = new Vector3(
			baseX + (rank + 1) * width + width * 0.5f,
			m_slotIconRoot.transform.localPosition.y,
			m_slotIconRoot.transform.localPosition.z);
	}

	private void SetSlotInfo(int slotCapacityNum, int slotUnLockNum, int[] slotAttachItems)
	{
		// スロットがない場合
		if (slotCapacityNum <= 0)
		{
			// The explicit null array passed by UpdateLabel comes with capacity 0, so this return
			// keeps it from being enumerated.
			m_slashLabel.gameObject.SetActive(false);
			m_slotIconRoot.gameObject.SetActive(false);
			foreach (UISprite spr in m_slotIconList)
			{
				spr.gameObject.SetActive(false);
				spr.enabled = false;
			}
			return;
		}
		m_slashLabel.gameObject.SetActive(true);
		m_slotIconRoot.gameObject.SetActive(true);

		m_slotAttachCount = 0;
		// Only positive item numbers count as attached; {12, 0, 7} gives 2.
		foreach (int id in slotAttachItems)
		{
			if (id <= 0) continue;
			++m_slotAttachCount;
		}
		m_slotUnlockCount = slotUnLockNum;

		for (int i = 0; i < m_slotIconList.Count; ++i)
		{
			UISprite slot = m_slotIconList[i];
			// GetSlotStateType decides each icon from its index, capacity, unlocked count and
			// attached count; SlotNotExist hides and disables the icon.
			ItemInfo.SlotStateType slotState =
				ItemInfo.GetSlotStateType(i, slotCapacityNum, slotUnLockNum, m_slotAttachCount);
			if (slotState != ItemInfo.SlotStateType.SlotNotExist)
			{
				slot.gameObject.SetActive(true);
				slot.enabled = true;
				switch (slotState)
				{
				case ItemInfo.SlotStateType.AttachedSlot:
					slot.spriteName = "Jewel_yellow";
					break;
				case ItemInfo.SlotStateType.SpaceSlot:
					slot.spriteName = "Jewel_space";
					break;
				case ItemInfo.SlotStateType.LockedSlot:
					slot.spriteName = "key";
					break;
				}
			}
			else
			{
				slot.gameObject.SetActive(false);
				slot.enabled = false;
			}
		}

		// Icons after the first slotCapacityNum are reused for extra badges: the race icon at
		// index capacity when m_raceType is nonzero, then the arousal icon at the next index. With
		// capacity 3 and both set, race goes to index 3 and arousal to 4; with race 0, arousal
		// takes index 3.
		int setIndex = slotCapacityNum;
		if (m_raceType != 0)
		{
			SetRaceTypeIcon(m_slotIconList[setIndex], m_raceType);
			++setIndex;
		}

		if (m_isArosal)
		{
			SetArosalIcon(m_slotIconList[setIndex]);
		}
	}

	/// <summary>
	/// Stores the mode and sets the title and body text; an unrecognised mode gets the ErrorUI1
	/// title and empty text. The WindowMode setter goes through here but does not rerun
	/// UpdateLabel.
	/// </summary>
	private void ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode windowMode)
	{
		m_windowMode = windowMode;
		switch (windowMode)
		{
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowTitle0);
			m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowText0);	// attach
			break;
		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowTitle1);
			m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowText1);	// detach
			break;
		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowTitle2);
			m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowText2);	// unlock
			break;
		default:
			m_titleLabel.text = StringTable.ErrorUI1;
			m_textLabel.text = string.Empty;
			break;
		}
	}

	public void Exec(bool in_active)
	{
		// Shows or hides the dialog and all its children, only when the hierarchy state differs
		// from the request.
		if (this.gameObject.activeInHierarchy != in_active)
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, in_active);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		// Enter goes straight to EnterTask unless attaching a slot item whose tradeState is higher
		// than the target item's. Then the dialog hides and a Yes/No window asks first, with a
		// different message when the slot item's tradeState is 3 or more.
		case "EnterButton":
			// フィルターで未設定のものを装着する場合、YesNo
			if (m_itemInfo.tradeState >= m_slotItemInfo.tradeState || m_windowMode != ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem)
			{
				CommonUtilBase.StartCoroutine(EnterTask());
			}
			else
			{
				string title = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotWindowTitle0);
				string message = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotMessage3);
				if(m_slotItemInfo.tradeState >= 3)
				{
					message = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotMessage4);
				}
				// Hidden rather than destroyed so that EnterTask can still read this dialog's
				// fields after Yes.
				gameObject.SetActive(false);
				YesNoExec.Create((res) =>
				{
					if (res == true)
					{
						// Started through CommonUtilBase, since this object was just deactivated
						// and Unity does not start coroutines on an inactive object's own
						// components.
						CommonUtilBase.StartCoroutine(EnterTask());
					}
					else
					{
						// Answering no reports Cancel and removes the hidden dialog.
						result(GameConstants.WindowResult.Cancel);
						Destroy(this.gameObject);
					}
				}, title, message);
			}
			break;

		case "CancelButton":
			result(GameConstants.WindowResult.Cancel);
			Destroy(this.gameObject);
			break;
		}
	}

	/// <summary>
	/// Shows the connect dialog, waits for the server call matching the mode, and prepares an error
	/// title and message that are replaced only on Comp. s_res starts as Error, so an unlisted mode
	/// also ends with the error text.
	/// </summary>
	private IEnumerator EnterTask()
	{
		CommonUtilBase.CreateConnectDialog();
		string title = StringTable.ErrorUI1;
		string message = StringTable.ErrorUI2;
		ServerApiResult s_res = ServerApiResult.Error;
		switch (m_windowMode)
		{
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
			// Attach sends the slot item number with zero for both removal arguments.
			yield return CommonApi.WeaponSlotInstalling(res => s_res = res, m_itemInfo.m_itemUniqueID, m_slotItemInfo.m_itemNo, 0, 0);
			if (s_res == ServerApiResult.Comp)
			{
				title = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotInstalling_Completed0);
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotInstalling_Completed1), m_itemInfo.m_itemName, m_slotItemInfo.m_itemName);
			}
			break;
		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			// Detach sends zero for the new item, then the removed item's number and the slot
			// item's number.
			yield return CommonApi.WeaponSlotInstalling(res => s_res = res, m_itemInfo.m_itemUniqueID, 0, m_removeItemInfo.m_itemNo, m_slotItemInfo.m_itemNo);
			if (s_res == ServerApiResult.Comp)
			{
				title = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotRemoving_Completed0);
				message = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotRemoving_Completed1);
			}
			break;
		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			yield return CommonApi.WeaponSlotLockRelease(res => s_res = res, m_itemInfo.m_itemUniqueID, m_slotItemInfo.m_itemNo);
			if (s_res == ServerApiResult.Comp)
			{
				title = StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotLockRelease_Completed0);
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_WeaponSlotLockRelease_Completed1), m_itemInfo.m_itemName);
			}
			break;
		}

		// アクティブスキルを更新する
		if (s_res == ServerApiResult.Comp)
		{
			// The skill check finishes before the connect dialog is removed, so the user cannot
			// act in between.
			yield return CommonUtilBase.StartCoroutine( ShortCutManager.m_inst.ShortcutSkillLearningCheck() );
		}

		CommonUtilBase.DeleteConnectDialog();
		Exec(false);
		// Comp is reported when the OK window closes, whether the request succeeded or failed;
		// only the title and message differ.
		OkWindowExec.Create((res) =>
		{
			result(GameConstants.WindowResult.Comp);
			Destroy(this.gameObject);
		}, title, message);
		yield break;
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel exists; otherwise behaves like Cancel.
		if (OverlayUiPanelControl.isExist == false)
		{
			result(GameConstants.WindowResult.Cancel);
			Destroy(this.gameObject);
		}
	}

	private void SetFocus()
	{
		// Focus moves left and right between the enter and cancel buttons, in that order.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.LR, gameObject);
	}

	// 画面上に出ているButtonなどをリストにして返します。
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> listRetObjs = new List<GameObject>();

		listRetObjs.Add(m_enterButtonObj);
		listRetObjs.Add(m_cancelButtonObj);

		return listRetObjs;
	}

	private void SetRaceTypeIcon(UISprite icon, int raceType)
	{
		// raceType is used directly as the index into RaceIconPash.
		icon.spriteName = DispItemBarBase.RaceIconPash[raceType];
		icon.gameObject.SetActive(true);
		icon.enabled = true;
	}

	private void SetArosalIcon(UISprite icon)
	{
		if (icon != null)
		{
			// The atlas is switched to main_atlas1 before the sprite is named. It is only called
			// when m_isArosal is true, so the icon ends up shown.
			icon.atlas = AtlasResources.inst.main_atlas1;
			icon.spriteName = "RecoveryIcon";
			icon.gameObject.SetActive(m_isArosal);
			icon.enabled = m_isArosal;
		}
	}
}
