/*
 * Builds a mail-attachment picker from the player's bag and reports the chosen item through a
 * callback. Awake builds the empty per-category lists, the label tables and a fixed pool of bars.
 * Start then runs Init, which requests the equip list and inventory, filters out items that cannot
 * be attached, and sorts the rest into category lists. Init waits until every weapon and cloth
 * detail has arrived before it draws the bars. Category, sort and filter changes replace
 * m_SelectedList and redraw it page by page. Clicking a bar shows the item in the detail window,
 * and AttachSelect or closing sends the result and destroys both windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttachItemSelectBagWindow : UiPanelControl
{
	/// <summary>
	/// Values ALL through SORT_FILTER (0 to 7) each get a list in m_ItemDic and a label in
	/// m_CatNameDic. MAX only bounds the loop in Awake.
	/// </summary>
	private enum ItemKind
	{
		ALL,
		USE,
		WEAPON,
		CLOTH,
		COLLECT,
		AVA_WEAPON,
		AVA_CLOTH,
		SORT_FILTER,
		MAX
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_WeightLabel;

	[SerializeField]
	private UILabel m_WeightTextLabel;

	[SerializeField]
	private UILabel m_FrameLabel;

	[SerializeField]
	private UILabel m_FrameTextLabel;

	[SerializeField]
	private UILabel m_CategoryTextLabel;

	[SerializeField]
	private UILabel m_SortTextLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>
	/// Fixed pool of MAX_BAR_COUNT bars made once by CreateBar and reused for every page.
	/// </summary>
	private List<AttachItemBar> m_BarList;

	private GameObject m_BarPrefab;

	private readonly int MAX_BAR_COUNT = 10;

	/// <summary>
	/// One list per ItemKind. After Init, each list starts with a default Bag whose item numbers
	/// are zero; clicking that entry sends an empty selection.
	/// </summary>
	private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic;

	private AttachItemBar m_SelectBar;

	[SerializeField]
	private PullDownListButton m_PullDownButton;

	private ItemKind m_NowDispKind;

	private CompactDictionary<ItemKind, string> m_CatNameDic;

	[SerializeField]
	private PullDownListButton m_SortPullDownButton;

	private SortFilterUtil.SortKind m_NowSortKind;

	private CompactDictionary<string, SortFilterUtil.SortKind> m_SortNameDic;

	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;

	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

	private EquipListResponsePacket m_EQListPacket;

	/// <summary>
	/// Current selection. It is seeded by the caller, then replaced by ClickBar, and matched by
	/// unique number in UpdateBar to re-highlight its bar.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_SelectItem;

	/// <summary>
	/// Items already chosen elsewhere. Init drops bag entries with the same unique number, so the
	/// same item cannot be offered twice.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_SelectItems;

	private bool m_IsPremium;

	/// <summary>
	/// True when the caller's initial selection has an item master entry with isTrade equal to 1.
	/// It is only set by the five-argument Init and only when a selection was given.
	/// </summary>
	private bool m_IsBaseItemPremium;

	private int? m_PremiumTicketItemNo;

	private UIFocusableComponent m_FocusCom;

	private AttachItemSelectDetailWindow m_AttachDetail;

	/// <summary>
	/// Receives the window result, the chosen bag (null for none) and a count.
	/// </summary>
	private Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> m_Result;

	/// <summary>
	/// Receives the change in premium ticket use worked out in AttachSelect. It is null for the
	/// two-argument Create, and then nothing is reported.
	/// </summary>
	private Action<int> m_UsePreTicket;

	private bool m_useNewFilterSort;

	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	/// <summary>
	/// The list being paged and drawn. It may be a category list from m_ItemDic itself or a list
	/// built by CreateFilterList.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_SelectedList;

	public static AttachItemSelectBagWindow Create(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, InventoryListResponsePacket.Bag? selectItem)
	{
		AttachItemSelectBagWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MailWindow/AttachItemSelectBagWindow").GetComponent<AttachItemSelectBagWindow>();
		window.Init(res, selectItem);
		return window;
	}

	public static AttachItemSelectBagWindow Create(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, Action<int> use, InventoryListResponsePacket.Bag? selectItem, InventoryListResponsePacket.Bag[] selectItems, bool isPremium)
	{
		AttachItemSelectBagWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MailWindow/AttachItemSelectBagWindow").GetComponent<AttachItemSelectBagWindow>();
		window.Init(res, use, selectItem, selectItems, isPremium);
		return window;
	}

	private void Init(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, InventoryListResponsePacket.Bag? selectItem)
	{
		m_Result = res;
		m_SelectItem = selectItem;
		m_SelectItems = null;
	}

	private void Init(Action<GameConstants.WindowResult, InventoryListResponsePacket.Bag?, int> res, Action<int> use, InventoryListResponsePacket.Bag? selectItem, InventoryListResponsePacket.Bag[] selectItems, bool isPremium)
	{
		m_Result = res;
		m_SelectItem = selectItem;
		m_SelectItems = selectItems;
		m_IsPremium = isPremium;
		m_UsePreTicket = use;
		if (m_SelectItem.HasValue)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectItem.Value.itemNo);
			// A null find result would throw here, so the initial selection is expected to have
			// master data.
			m_IsBaseItemPremium = itemElement.isTrade == 1;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<AttachItemBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/MailWindow/AttachItemBar");
		m_ItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
		// Eight iterations cover ItemKind 0 to 7 (ALL to SORT_FILTER), so even SORT_FILTER has a
		// list that Init can use.
		for (int i = 0; i < 8; i++)
		{
			m_ItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
		}
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_AttacheItem_Title);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GlobalText_Close);
		m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_AttacheItem_Weight);
		m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MailWindow_AttacheItem_Frame);
		m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Sale_CategoryTitle);
		m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Debug_Sort_Title);
		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(StringTable.TableData.Shop_Category_ALL));
		m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(StringTable.TableData.Shop_Category_Consum));
		m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.Shop_Category_Weapon));
		m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(StringTable.TableData.Shop_Category_Armor));
		m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(StringTable.TableData.Shop_Category_Collect));
		m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(StringTable.TableData.Shop_Category_AVA_Weapon));
		m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(StringTable.TableData.Shop_Category_AVA_Armor));
		m_SortNameDic = new CompactDictionary<string, SortFilterUtil.SortKind>();
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.Sale_DetailedSearchWindow_11), SortFilterUtil.SortKind.OLDER);
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.Sale_DetailedSearchWindow_12), SortFilterUtil.SortKind.CATEGORY);
		m_SortNameDic.Add(StringTable.GetStringTable(StringTable.TableData.Sale_DetailedSearchWindow_13), SortFilterUtil.SortKind.ALPHABET_ASC);
		// Stays null when the constant is missing. Otherwise it holds the first value of the entry
		// parsed as an int, and int.Parse throws if that text is not numeric.
		m_PremiumTicketItemNo = null;
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PREMIUM_TICKET_ITEM_NO);
		if (constElement != null)
		{
			m_PremiumTicketItemNo = int.Parse(constElement.value[0]);
		}
		// The detail window is created separately and destroyed explicitly beside this window in
		// every close path.
		m_AttachDetail = AttachItemSelectDetailWindow.Create(this);
		CreateBar();
		m_BarPageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			ClickBar(bar);
		};
		m_SelectedList = new List<InventoryListResponsePacket.Bag>();
		// The filter category label is added last, so it appears as the final entry of the
		// category pull-down.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_MAIL_APPEND);
		if (m_useNewFilterSort)
		{
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.None);
			m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.Sale_DetailedSearchWindow_29));
		}
	}

	/// <summary>
	/// The pull-downs and focus are set up before the first data request. The coroutine then runs
	/// Init to fill the lists.
	/// </summary>
	private IEnumerator Start()
	{
		InitPullDownButton();
		SetFocus();
		yield return Init();
	}

	private void InitPullDownButton()
	{
		InitCategoryPullDownButton();
		InitSortPullDownButton();
	}

	private void InitCategoryPullDownButton()
	{
		List<string> labels = new List<string>();
		foreach (string value in m_CatNameDic.Values)
		{
			labels.Add(value);
		}
		if (m_PullDownButton != null)
		{
			// The pull-down only returns the label text, so the callback searches m_CatNameDic for
			// a matching value and falls back to ALL when none matches.
			m_PullDownButton.Init(labels, delegate(string str)
			{
				ItemKind key = ItemKind.ALL;
				foreach (KeyValuePair<ItemKind, string> enumerable in m_CatNameDic.GetEnumerable())
				{
					if (enumerable.Value == str)
					{
						key = enumerable.Key;
						break;
					}
				}
				// The filter entry opens the filter window instead of switching lists.
				// m_NowDispKind is set first so a later Init rebuilds the filtered list.
				if (m_useNewFilterSort && key == ItemKind.SORT_FILTER)
				{
					m_NowDispKind = key;
					SortFilterClick();
				}
				else
				{
					ChangeCategory(key);
				}
			});
			m_PullDownButton.PermitSameSelect = m_useNewFilterSort;
		}
	}

	private void InitSortPullDownButton()
	{
		List<string> labels = new List<string>();
		foreach (string key in m_SortNameDic.Keys)
		{
			labels.Add(key);
		}
		// Unknown labels fall back to OLDER. ChangeSortKind ignores a choice equal to the current
		// kind.
		m_SortPullDownButton.Init(labels, delegate(string str)
		{
			SortFilterUtil.SortKind kind = ((!m_SortNameDic.ContainsKey(str)) ? SortFilterUtil.SortKind.OLDER : m_SortNameDic[str]);
			ChangeSortKind((!m_SortNameDic.ContainsKey(str)) ? SortFilterUtil.SortKind.OLDER : m_SortNameDic[str]);
		});
		m_SortPullDownButton.PermitSameSelect = false;
		m_NowSortKind = SortFilterUtil.SortKind.OLDER;
	}

	/// <summary>
	/// Empties every category list and both detail caches so that Init can run again without
	/// duplicating entries.
	/// </summary>
	private void AllListClear()
	{
		foreach (List<InventoryListResponsePacket.Bag> value in m_ItemDic.Values)
		{
			value.Clear();
		}
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// Public and restartable. It clears state, fetches equip and inventory data in that order, and
	/// shows the connect dialog until drawing is done. The equip list must arrive first because the
	/// filter loop reads m_EQListPacket.
	/// </summary>
	public IEnumerator Init()
	{
		AllListClear();
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket(delegate(EquipListResponsePacket equipList)
		{
			m_EQListPacket = equipList;
		}, new EquipListRequestPacket());
		// Starts empty so that a failed or empty response leaves zero bags. The detail window is
		// then hidden.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket inventory)
		{
			bags = inventory.inBag;
			m_FrameLabel.text = inventory.inBagItemCount + "/" + inventory.inBagFrameCount;
		});
		if (bags.Length <= 0)
		{
			m_AttachDetail.gameObject.SetActive(false);
		}
		// The placeholder goes in before any real item, so index 0 of every list is the empty
		// choice.
		InventoryListResponsePacket.Bag item = default(InventoryListResponsePacket.Bag);
		foreach (List<InventoryListResponsePacket.Bag> value in m_ItemDic.Values)
		{
			value.Add(item);
		}
		if (m_useNewFilterSort)
		{
			// Gives every bag a 1-based index and master entry, including bags with no master
			// data, which the loop below skips.
			int bagIndex = 1;
			for (int i = 0; i < bags.Length; i++)
			{
				bags[i].index = bagIndex;
				bags[i].itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);
				bagIndex++;
			}
		}
		int totalHold = 0;
		int infoCount = 0;
		for (int i = 0; i < bags.Length; i++)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);
			if (itemElement == null)
			{
				continue;
			}
			// Weight is summed before any filter, so hidden items still count. For example, weight
			// 3 with count 5 adds 15.
			totalHold += itemElement.weight * bags[i].itemCount;
			bags[i].itemElement = itemElement;
			bags[i].index = i + 1;
			if (itemElement.itemKind == (int)CommonItemKind.WEAPON || itemElement.itemKind == (int)CommonItemKind.CLOTH)
			{
				// Kinds 2 and 3 are checked against inEquipItemList and kinds 6 and 7 against
				// avatarItemList. A match in either list hides the item.
				if (Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => bags[i].itemUniqueNo == id) >= 0)
				{
					continue;
				}
			}
			else if ((itemElement.itemKind == (int)CommonItemKind.AVATAR || itemElement.itemKind == (int)CommonItemKind.COORDINATE) && Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => bags[i].itemUniqueNo == id) >= 0)
			{
				continue;
			}
			// The trade-state rule depends on mode: premium mode keeps only tradeState 2, and
			// normal mode keeps only tradeState 1 or below. Locked items, items not allowed in
			// mail, items with a positive arousal count, items with a monster type and items whose
			// master is not isTradeMaster are all dropped.
			if (bags[i].locked || !bags[i].enable_mail_attach || (m_IsPremium && bags[i].tradeState != 2) || (!m_IsPremium && bags[i].tradeState > 1) || (bags[i].arousal_count.HasValue && bags[i].arousal_count.Value > 0) || bags[i].monster_type > 0 || !itemElement.isTradeMaster)
			{
				continue;
			}
			// Hides the item whose number equals StreetStallManager's premium ticket number, when
			// that manager exists and has one.
			if (StreetStallManager.inst != null && StreetStallManager.inst.PremiumTicketItemNo.HasValue && StreetStallManager.inst.PremiumTicketItemNo.Value == bags[i].itemNo)
			{
				continue;
			}
			if (m_SelectItems != null)
			{
				bool alreadySelected = false;
				foreach (InventoryListResponsePacket.Bag bag in m_SelectItems)
				{
					if (bag.itemUniqueNo == bags[i].itemUniqueNo)
					{
						alreadySelected = true;
						break;
					}
				}
				if (alreadySelected)
				{
					continue;
				}
			}
			// Every kept item goes into ALL. Kinds 1, 2, 3, 4, 6 and 7 also go into their own
			// list, and other kinds appear only under ALL.
			m_ItemDic[ItemKind.ALL].Add(bags[i]);
			switch (itemElement.itemKind)
			{
			case 2:
				m_ItemDic[ItemKind.WEAPON].Add(bags[i]);
				// Each weapon or cloth starts a detail request and increases infoCount. The
				// callbacks fill the caches keyed by unique number, and the caches are read later
				// by UpdateBar.
				StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bags[i], delegate(CommonUtilBase.WeaponUniqueInfos weapon)
				{
					m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
				}));
				infoCount++;
				break;
			case 3:
				m_ItemDic[ItemKind.CLOTH].Add(bags[i]);
				StartCoroutine(CommonUtil.GetClothUniqueInfo(bags[i], delegate(CommonUtilBase.ClothUniqueInfos cloth)
				{
					m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
				}));
				infoCount++;
				break;
			case 1:
				m_ItemDic[ItemKind.USE].Add(bags[i]);
				break;
			case 4:
				m_ItemDic[ItemKind.COLLECT].Add(bags[i]);
				break;
			case 6:
				m_ItemDic[ItemKind.AVA_WEAPON].Add(bags[i]);
				break;
			case 7:
				m_ItemDic[ItemKind.AVA_CLOTH].Add(bags[i]);
				break;
			}
		}
		m_WeightLabel.GetComponent<UILabel>().text = totalHold + "/" + PlayerController.inst.playerStatus.maxWeight;
		// Polls once per fixed update until both caches together hold infoCount entries, so
		// UpdateBar's dictionary lookups find every weapon and cloth.
		while (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count < infoCount)
		{
			yield return new WaitForFixedUpdate();
		}
		// Redraws whatever category was showing before a re-run. In filter mode the filtered list
		// is rebuilt and the button shows the filter text.
		m_SelectedList = m_ItemDic[m_NowDispKind];
		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
		{
			CreateFilterList();
			m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		}
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		UpdateBar();
		if (m_SelectItem.HasValue)
		{
			m_AttachDetail.SetInfo(m_SelectItem.Value);
		}
		else
		{
			m_AttachDetail.SetOffMode();
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	private void CreateBar()
	{
		// Bars start inactive. Each gets a UIDragPanelContents tied to the scroll panel, so
		// dragging a bar scrolls the list.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			AttachItemBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AttachItemBar>();
			UIDragPanelContents uIDragPanelContents = bar.gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// Shows one page of m_SelectedList in the bar pool. Each bar gets its name, equip or shortcut
	/// mark and weapon or armor details, and the matching selection is re-highlighted.
	/// </summary>
	private void UpdateBar()
	{
		List<InventoryListResponsePacket.Bag> selectedList = m_SelectedList;
		if (!m_AttachDetail.gameObject.activeInHierarchy)
		{
			m_AttachDetail.gameObject.SetActive(true);
		}
		// Page p starts at (p - 1) * 10. For example, page 3 shows list entries 20 to 29, and bars
		// past the list end are hidden.
		int pageStart = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int listIndex = pageStart + i;
			if (listIndex < selectedList.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectedList[listIndex].itemNo);
				m_BarList[i].SetBag(selectedList[listIndex]);
				if (itemElement == null)
				{
					// With no master entry the bar keeps its bag but gets no label, mark or
					// highlight handling.
					continue;
				}
				m_BarList[i].SetLabel(itemElement.jpName, string.Empty);
				m_BarList[i].SetRegisterMark(false, false, new Color32(byte.MaxValue, 0, 0, byte.MaxValue), new Color32(0, 0, 0, byte.MaxValue));
				if (itemElement.itemKind == (int)CommonItemKind.WEAPON || itemElement.itemKind == (int)CommonItemKind.CLOTH)
				{
					// "E" in red means the item is in the equip list; otherwise "S" in blue marks
					// a registered shortcut. Shortcuts are only looked up when the master's
					// isShortCut is positive.
					bool isEquipped = Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => selectedList[listIndex].itemUniqueNo == id) >= 0;
					bool isShortcut = ((itemElement.isShortCut > 0) ? ShortCutManager.m_inst.myCharaShortcut.IsShortCut(selectedList[listIndex].itemUniqueNo) : false);
					if (isEquipped)
					{
						m_BarList[i].SetEquipMark(isEquipped, "E", new Color32(byte.MaxValue, 0, 0, byte.MaxValue), new Color32(0, 0, 0, byte.MaxValue));
					}
					else
					{
						m_BarList[i].SetEquipMark(isShortcut, "S", new Color32(0, 200, byte.MaxValue, byte.MaxValue), new Color32(0, 0, byte.MaxValue, byte.MaxValue));
					}
					if (itemElement.itemKind == (int)CommonItemKind.WEAPON)
					{
						// Kind 2 reads the weapon cache and kind 3 reads the cloth cache, except
						// subkind 4, which shows no armor details.
						m_BarList[i].SetWeaponInfo(m_WeaponUniqueInfoList[selectedList[listIndex].itemUniqueNo]);
					}
					else if (itemElement.itemsubKind != 4)
					{
						m_BarList[i].SetArmorInfo(m_ClothUniqueInfoList[selectedList[listIndex].itemUniqueNo]);
					}
				}
				else if (itemElement.itemKind == (int)CommonItemKind.AVATAR || itemElement.itemKind == (int)CommonItemKind.COORDINATE)
				{
					bool isAvatarEquipped = Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => selectedList[listIndex].itemUniqueNo == id) >= 0;
					m_BarList[i].SetEquipMark(isAvatarEquipped, "E", new Color32(byte.MaxValue, 0, 0, byte.MaxValue), new Color32(0, 0, 0, byte.MaxValue));
				}
				else if (itemElement.itemKind == 1 && itemElement.isShortCut > 0)
				{
					bool isShortcut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(selectedList[listIndex].itemUniqueNo);
					m_BarList[i].SetEquipMark(isShortcut, "S", new Color32(0, 200, byte.MaxValue, byte.MaxValue), new Color32(0, 0, byte.MaxValue, byte.MaxValue));
				}
				else
				{
					m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
				}
				// With no selection yet, ClickBar runs for this bar, and once ClickBar stores a
				// selection the later bars are compared with it. Otherwise only the bar whose
				// unique number matches is clicked, and the others are un-highlighted.
				if (!m_SelectItem.HasValue || m_SelectItem.Value.itemUniqueNo == selectedList[listIndex].itemUniqueNo)
				{
					ClickBar(m_BarList[i].gameObject);
				}
				else
				{
					m_BarList[i].ChangeColor(false);
				}
				continue;
			}
			// Reached only when the list has no entries at all. The first bar then shows its off
			// mode and the detail window is hidden.
			if (listIndex == 0)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetOffMode();
				m_AttachDetail.gameObject.SetActive(false);
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// Switching resets to page 1 and points m_SelectedList at the category's own list rather than
	/// a copy, then applies the current sort. Choosing the current category again does nothing.
	/// </summary>
	private void ChangeCategory(ItemKind kind)
	{
		if (m_NowDispKind != kind)
		{
			m_NowDispKind = kind;
			m_BarPageCtrl.CalcMaxPage(m_ItemDic[m_NowDispKind].Count, MAX_BAR_COUNT);
			m_BarPageCtrl.NowPage = 1;
			m_SelectedList = m_ItemDic[m_NowDispKind];
			SortFilterUtil.ExecSortItem(ref m_SelectedList, m_NowSortKind);
			UpdateBar();
		}
	}

	/// <summary>
	/// The page count is taken before sorting, which does not change the length. The new kind is
	/// stored only after ExecSortItem runs.
	/// </summary>
	private void ChangeSortKind(SortFilterUtil.SortKind kind)
	{
		if (kind != m_NowSortKind)
		{
			m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
			m_BarPageCtrl.NowPage = 1;
			SortFilterUtil.ExecSortItem(ref m_SelectedList, kind);
			m_NowSortKind = kind;
			UpdateBar();
		}
	}

	/// <summary>
	/// Off-mode bars are ignored. A bar whose unique number or item number is not positive, such as
	/// the placeholder, finishes the window with no item.
	/// </summary>
	private void ClickBar(GameObject barObject)
	{
		AttachItemBar bar = barObject.GetComponent<AttachItemBar>();
		if (bar == null || bar.IsOffMode)
		{
			return;
		}
		if (bar.Bag.itemUniqueNo <= 0 || bar.Bag.itemNo <= 0)
		{
			AttachSelect(null, 0);
			return;
		}
		// Only one bar stays highlighted: the old bar is un-highlighted before the new one is
		// stored.
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		bar.ChangeColor(true);
		m_SelectItem = bar.Bag;
		m_SelectBar = bar;
		m_AttachDetail.SetInfo(bar.Bag);
	}

	/// <summary>
	/// Only CloseButton is handled. It reports CLOSE with no item and destroys both windows, just
	/// like the back key.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			m_Result(GameConstants.WindowResult.CLOSE, null, 0);
			UnityEngine.Object.DestroyImmediate(m_AttachDetail.gameObject);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
			break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.CLOSE, null, 0);
		UnityEngine.Object.DestroyImmediate(m_AttachDetail.gameObject);
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Sends OK with the bag, then reports the ticket change, then destroys both windows. The
	/// ticket change is 1 when a premium-mode item replaces a base item without isTrade 1, -1 when
	/// a base item with isTrade 1 is removed or left outside premium mode, and 0 otherwise.
	/// </summary>
	public void AttachSelect(InventoryListResponsePacket.Bag? bag, int selectNum)
	{
		m_Result(GameConstants.WindowResult.OK, bag, selectNum);
		if (m_UsePreTicket != null)
		{
			bool attachesPremium = m_IsPremium && bag.HasValue;
			int ticketChange = 0;
			if (attachesPremium && m_IsBaseItemPremium)
			{
				ticketChange = 0;
			}
			else if (attachesPremium && !m_IsBaseItemPremium)
			{
				ticketChange = 1;
			}
			else if (!attachesPremium && m_IsBaseItemPremium)
			{
				ticketChange = -1;
			}
			m_UsePreTicket(ticketChange);
		}
		UnityEngine.Object.DestroyImmediate(m_AttachDetail.gameObject);
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Stores the new settings, rebuilds the filtered list from ALL, then resets to page 1 and
	/// reapplies the pull-down sort before drawing.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;
		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		CreateFilterList();
		m_BarPageCtrl.CalcMaxPage(m_SelectedList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		SortFilterUtil.ExecSortItem(ref m_SelectedList, m_NowSortKind);
		UpdateBar();
	}

	/// <summary>
	/// Both windows are hidden while the filter window is open, and its callback shows them again
	/// before applying the returned settings.
	/// </summary>
	public void SortFilterClick()
	{
		base.gameObject.SetActive(false);
		m_AttachDetail.gameObject.SetActive(false);
		ItemSortFilterWindow.CreateNameSearch(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(true);
			m_AttachDetail.gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.None);
	}

	/// <summary>
	/// Placeholder entries (item number 0) are left out of filtering. The filtered bags become a
	/// new m_SelectedList, with a fresh placeholder put back at index 0 so the empty choice stays
	/// first.
	/// </summary>
	private void CreateFilterList()
	{
		List<SortFilterUtil.SortItemInfo> sortItems = new List<SortFilterUtil.SortItemInfo>();
		foreach (InventoryListResponsePacket.Bag item in m_ItemDic[ItemKind.ALL])
		{
			if (item.itemNo != 0)
			{
				sortItems.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, item));
			}
		}
		SortFilterUtil.ExecFilterSort(ref sortItems, m_sortFilterSettings);
		m_SelectedList = new List<InventoryListResponsePacket.Bag>();
		foreach (SortFilterUtil.SortItemInfo sortItem in sortItems)
		{
			InventoryListResponsePacket.Bag? bag = sortItem.metaData as InventoryListResponsePacket.Bag?;
			if (bag.HasValue)
			{
				m_SelectedList.Add(bag.Value);
			}
		}
		m_SelectedList.Insert(0, default(InventoryListResponsePacket.Bag));
	}

	private void SetFocus()
	{
		List<GameObject> allobj = GetFocusObjList();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(allobj.ToArray(), UIFocusableComponent.OperationMode.FIXED, base.gameObject);
		// The cancel key moves focus to the close button, which is the parent of its label, and
		// does not close the window directly.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// The order sets focus traversal: category pull-down, bars, page controls, close button, then
	/// the detail window's own objects.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_PullDownButton.GetFocusObjList());
		foreach (AttachItemBar barList in m_BarList)
		{
			list.Add(barList.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		list.AddRange(m_AttachDetail.GetFocusObjList());
		return list;
	}
}
