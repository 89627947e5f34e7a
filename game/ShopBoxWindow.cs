/*
 * Shows gift items received by mail as a paged, category-filtered list with a detail panel for
 * claiming the selected item. Awake builds the category tables, the detail panel and a fixed pool
 * of bars. Start fills the pull-down and focus setup and then runs InfoUpdate, which reloads gift
 * mail into per-category lists sorted newest first. UpdateBar draws the current page from the
 * chosen list (or the sort/filter result) and rebuilds gamepad focus links. The selection in
 * m_SelectItemInfo and m_SelectBar persists across redraws; a page change clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopBoxWindow : UiPanelControl
{
	/// <summary>
	/// One listed entry. id is unique per bar ("mailno" for a stack, "mailno_j" for each unit of a
	/// non-stacking item) and is what UpdateBar uses to find the selected entry again after a
	/// redraw.
	/// </summary>
	public struct ShopBoxItemInfo
	{
		public ItemElement element;

		public int item_count;

		public long mail_id;

		public string id;

		public System.DateTime timeStamp;

		/// <summary>
		/// Arrival order starting at 1, assigned after sorting and only when the new sort/filter is
		/// enabled; zero otherwise.
		/// </summary>
		public int index;

		public ShopBoxItemInfo(ItemElement ele, int cnt, long in_mail_id, string in_id, System.DateTime in_time_stamp)
		{
			element = ele;
			item_count = cnt;
			mail_id = in_mail_id;
			id = in_id;
			timeStamp = in_time_stamp;
			index = 0;
		}
	}

	private enum ItemKind
	{
		ALL = 0,
		USE = 1,
		WEAPON = 2,
		CLOTH = 3,
		COLLECT = 4,
		AVA_WEAPON = 5,
		AVA_CLOTH = 6,
		SORT_FILTER = 7,
		MAX = 8
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_CategoryTextLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private PullDownListButton m_PullDownButton;

	[SerializeField]
	private GameObject m_helpBookButton;

	private HelpBookElement helpBookElement;

	/// <summary>
	/// One list per kind from ALL to SORT_FILTER, all created in Awake; ALL holds every entry and
	/// the others hold subsets.
	/// </summary>
	private CompactDictionary<ItemKind, List<ShopBoxItemInfo>> m_ItemDic;

	/// <summary>
	/// Bars per page; the bar pool holds one extra bar at this index, used as a notice that more
	/// items exist.
	/// </summary>
	private int MAX_BAR_COUNT;

	private int MAX_PAGE_COUNT;

	/// <summary>
	/// Start and end (exclusive) positions of the bars inside focusList, set by GetFocusObjList and
	/// read by the focus callbacks.
	/// </summary>
	private int bar_list_count_start;

	private int bar_list_count_end;

	private ItemKind m_NowDispKind;

	private CompactDictionary<ItemKind, string> m_CatNameDic;

	private List<ShopBoxItemBar> m_BarList;

	private GameObject m_BarPrefab;

	private ShopBoxItemInfo? m_SelectItemInfo;

	private ShopBoxItemBar m_SelectBar;

	private UIFocusableComponent m_FocusCom;

	private ShopBoxDetailWindow m_Detail;

	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	private bool m_useNewFilterSort;

	private List<ShopBoxItemInfo> m_filteredList;

	/// <summary>
	/// Set from the mail load reply; when true the notice bar shows on the last page.
	/// </summary>
	private bool m_isRestExist;

	private List<GameObject> focusList;

	private List<GameObject> pageCtrlList;

	private List<GameObject> detailList;

	private GameObject receipt_button;

	public bool isUpdatingInfo { get; protected set; }

	public static ShopBoxWindow Create()
	{
		ShopBoxWindow result = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/ShopBoxWindow").GetComponent<ShopBoxWindow>();
		result.transform.SetLocalPosZ(0f);
		return result;
	}

	protected override void Awake()
	{
		base.Awake();
		MAX_BAR_COUNT = 10;
		MAX_PAGE_COUNT = 20;
		bar_list_count_start = -1;
		bar_list_count_end = -1;
		m_BarList = new List<ShopBoxItemBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/MailWindow/ShopBoxItemBar");
		m_ItemDic = new CompactDictionary<ItemKind, List<ShopBoxItemInfo>>();
		// Covers kinds 0 to 7, so every ItemKind except MAX has a list, including SORT_FILTER.
		for (int i = 0; i < 8; i++)
		{
			m_ItemDic.Add((ItemKind)i, new List<ShopBoxItemInfo>());
		}
		m_TitleLabel.text = StringTable.GetStringTable(2489);
		m_CategoryTextLabel.text = StringTable.GetStringTable(198);
		m_CloseButtonLabel.text = StringTable.GetStringTable(207);
		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(199));
		m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(200));
		m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(201));
		m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(202));
		m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(205));
		m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(203));
		m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(204));
		m_Detail = ShopBoxDetailWindow.Create(this);
		// A "ShopBoxPageMax" constant overrides the default page cap of 20 and limits how many
		// items can be paged through.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShopBoxPageMax");
		if (constElement != null)
		{
			MAX_PAGE_COUNT = int.Parse(constElement.value[0]);
		}
		// Must run after MAX_BAR_COUNT is set, since it sizes the bar pool from it.
		CreateBar();
		// A page change clears the selection so that UpdateBar selects the first item of the new
		// page.
		m_BarPageCtrl.UpdateFunc = delegate
		{
			if (m_SelectBar != null)
			{
				m_SelectBar.ChangeColor(false);
			}
			m_SelectBar = null;
			m_SelectItemInfo = null;
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			ClickBar(bar);
		};
		m_filteredList = new List<ShopBoxItemInfo>();
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_SHOPBOX);
		if (m_useNewFilterSort)
		{
			// The sort/filter entry only appears in the pull-down when the new sort/filter is
			// enabled.
			m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(4633));
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ShopBox);
		}
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MailWindow);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Runs as a coroutine on the first frame: sets up the pull-down and focus, then loads the
	/// items.
	/// </summary>
	private IEnumerator Start()
	{
		isUpdatingInfo = true;
		List<string> strList = new List<string>();
		foreach (string value in m_CatNameDic.Values)
		{
			strList.Add(value);
		}
		m_PullDownButton.Init(strList, delegate(string str)
		{
			ItemKind itemKind = ItemKind.ALL;
			foreach (KeyValuePair<ItemKind, string> item in m_CatNameDic.GetEnumerable())
			{
				if (item.Value == str)
				{
					itemKind = item.Key;
					break;
				}
			}
			// Choosing the sort/filter entry opens the filter window instead of switching list;
			// PermitSameSelect lets it be chosen again while already active.
			if (m_useNewFilterSort && itemKind == ItemKind.SORT_FILTER)
			{
				m_NowDispKind = itemKind;
				SortFilterClick();
			}
			else
			{
				ChangeCategory(itemKind);
			}
		});
		m_PullDownButton.disableDefaultLR = true;
		m_PullDownButton.PermitSameSelect = m_useNewFilterSort;
		SetFocus();
		isUpdatingInfo = false;
		yield return InfoUpdate();
	}

	/// <summary>
	/// Caps the item count at MAX_BAR_COUNT * MAX_PAGE_COUNT before paging. With 10 bars and 20
	/// pages, 250 items give 250 / 10 = 25 ≥ 20, so 200 is passed. The current page is then pulled
	/// back if it is past the new last page.
	/// </summary>
	private void CalcMaxPage(int itemCount)
	{
		if (itemCount / MAX_BAR_COUNT >= MAX_PAGE_COUNT)
		{
			itemCount = MAX_BAR_COUNT * MAX_PAGE_COUNT;
		}
		m_BarPageCtrl.CalcMaxPage(itemCount, MAX_BAR_COUNT);
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}
	}

	/// <summary>
	/// Reloads everything: clears all category lists, fetches the bag inventory for the detail
	/// panel, loads gift mail, expands it into entries, sorts them and redraws. isUpdatingInfo
	/// blocks the close and help buttons until the redraw is done.
	/// </summary>
	public IEnumerator InfoUpdate()
	{
		isUpdatingInfo = true;
		CommonUtilBase.CreateConnectDialog();

		foreach (List<ShopBoxItemInfo> item in m_ItemDic.Values)
		{
			item.Clear();
		}
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket inventory)
		{
			m_Detail.Bags = inventory.inBag;
		});
		MailInfo[] mailInfos = new MailInfo[0];
		yield return CommonApi.MailLoadListStart(delegate(MailInfo[] dst, bool isRestExist)
		{
			mailInfos = dst;
			m_isRestExist = isRestExist;
		}, MailGroup.GIFT);
		List<ShopBoxItemInfo> newArrivals = new List<ShopBoxItemInfo>();
		foreach (MailInfo mailInfo in mailInfos)
		{
			// Mails with no attached item or a zero count are skipped, as are item numbers not
			// found in the item table.
			if (mailInfo.appended_item_no <= 0 || mailInfo.appended_item_count <= 0)
			{
				continue;
			}
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(mailInfo.appended_item_no);
			if (itemElement == null)
			{
				continue;
			}
			// Items that do not stack get one entry per unit, so a mail with 3 such items gives
			// ids "mailno_0" to "mailno_2", each with count 1.
			if (itemElement.maxStack <= 1)
			{
				for (int j = 0; j < mailInfo.appended_item_count; j++)
				{
					RegistNewArrivalsItem(ref newArrivals, new ShopBoxItemInfo(itemElement, 1, mailInfo.mail_no, mailInfo.mail_no + "_" + j, mailInfo.create_time));
				}
			}
			else
			{
				RegistNewArrivalsItem(ref newArrivals, new ShopBoxItemInfo(itemElement, mailInfo.appended_item_count, mailInfo.mail_no, mailInfo.mail_no.ToString(), mailInfo.create_time));
			}
		}
		if (newArrivals.Count != 0)
		{
			// Newest first: a later timestamp sorts earlier, and equal timestamps put the higher
			// mail id first.
			newArrivals.Sort((ShopBoxItemInfo first, ShopBoxItemInfo second) => (first.timeStamp < second.timeStamp) ? 1 : ((first.timeStamp == second.timeStamp) ? ((first.mail_id < second.mail_id) ? 1 : ((first.mail_id <= second.mail_id) ? 0 : (-1))) : (-1)));
			if (m_useNewFilterSort)
			{
				int arrivalIndex = 1;
				for (int i = 0; i < newArrivals.Count; i++)
				{
					ShopBoxItemInfo value = newArrivals[i];
					value.index = arrivalIndex;
					newArrivals[i] = value;
					arrivalIndex++;
				}
			}
			foreach (ShopBoxItemInfo newArrival in newArrivals)
			{
				ListCategory(newArrival);
			}
		}
		isUpdatingInfo = false;
		// While the sort/filter view is shown, the saved settings are reloaded and applied, which
		// rebuilds m_filteredList from the new ALL list.
		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
		{
			ChangeSortFilter(SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ShopBox));
		}
		else
		{
			CalcMaxPage(m_ItemDic[m_NowDispKind].Count);
			UpdateBar();
		}
		CommonUtilBase.DeleteConnectDialog();
		yield return null;
	}

	/// <summary>
	/// If an earlier entry has the same item number, its timestamp is overwritten with the new
	/// entry's; the new entry is still added, so both stay listed.
	/// </summary>
	private void RegistNewArrivalsItem(ref List<ShopBoxItemInfo> newArrivals, ShopBoxItemInfo item)
	{
		for (int i = 0; i < newArrivals.Count; i++)
		{
			if (newArrivals[i].element.itemNo == item.element.itemNo)
			{
				ShopBoxItemInfo value = newArrivals[i];
				value.timeStamp = item.timeStamp;
				newArrivals[i] = value;
				break;
			}
		}
		newArrivals.Add(item);
	}

	private void ChangeCategory(ItemKind kind)
	{
		// Reselecting the current category does nothing, keeping the page and selection.
		if (m_NowDispKind != kind)
		{
			m_NowDispKind = kind;
			CalcMaxPage(m_ItemDic[m_NowDispKind].Count);
			m_BarPageCtrl.NowPage = 1;
			UpdateBar();
		}
	}

	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;
		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		CreateFilterList();
		CalcMaxPage(m_filteredList.Count);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();
	}

	/// <summary>
	/// Creates MAX_BAR_COUNT + 1 hidden bars once; each is made draggable with the scroll panel.
	/// The last bar is put in off mode with a fixed notice text and is only shown by UpdateBar.
	/// </summary>
	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT + 1; i++)
		{
			ShopBoxItemBar component = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<ShopBoxItemBar>();
			UIDragPanelContents uIDragPanelContents = component.gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(component.gameObject);
			component.gameObject.SetActive(false);
			m_BarList.Add(component);
		}
		m_BarList[MAX_BAR_COUNT].SetOffMode();
		m_BarList[MAX_BAR_COUNT].ItemNameLabel.pivot = UIWidget.Pivot.TopLeft;
		m_BarList[MAX_BAR_COUNT].ItemNameLabel.text = StringTable.GetStringTable(212);
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// Fills the bars for the current page: page 3 with 10 bars starts at list index 20. On an
	/// empty list the first bar is shown in off mode and the detail panel is hidden.
	/// </summary>
	private void UpdateBar()
	{
		List<ShopBoxItemInfo> list = m_ItemDic[m_NowDispKind];
		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
		{
			list = m_filteredList;
		}
		if (!m_Detail.gameObject.activeInHierarchy)
		{
			m_Detail.gameObject.SetActive(true);
		}
		int pageStart = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		bool selectionOnPage = false;
		bool detailHidden = false;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int listIndex = pageStart + i;
			if (listIndex < list.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].ShopItemInfo = list[listIndex];
				// With nothing selected the first filled bar is clicked, which sets the selection,
				// so later bars fail the id check and are drawn unselected. A selected entry found
				// on this page is clicked again to refresh the detail panel.
				if (!m_SelectItemInfo.HasValue || m_SelectItemInfo.Value.id == list[listIndex].id)
				{
					ClickBar(m_BarList[i].gameObject);
					selectionOnPage = true;
				}
				else
				{
					m_BarList[i].ChangeColor(false);
				}
			}
			else if (listIndex == 0)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetOffMode();
				m_Detail.gameObject.SetActive(false);
				detailHidden = true;
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		bool showNotice = false;
		// The notice bar shows on the last page when the ALL list holds more than the paging cap
		// or the server reported more mail; it uses the ALL count whatever category is shown.
		if (m_BarPageCtrl.NowPage == m_BarPageCtrl.MaxPage)
		{
			int count = m_ItemDic[ItemKind.ALL].Count;
			if (count > MAX_BAR_COUNT * MAX_PAGE_COUNT)
			{
				showNotice = true;
			}
			else if (MAX_BAR_COUNT * MAX_PAGE_COUNT >= count && m_isRestExist)
			{
				showNotice = true;
			}
		}
		if (showNotice)
		{
			m_BarList[MAX_BAR_COUNT].gameObject.SetActive(true);
		}
		else
		{
			m_BarList[MAX_BAR_COUNT].gameObject.SetActive(false);
		}
		// If the selected entry is not on this page, the first bar takes the selection; ClickBar
		// ignores it when it is in off mode.
		if (m_SelectItemInfo.HasValue && !selectionOnPage && m_BarList[0].gameObject.activeInHierarchy)
		{
			ClickBar(m_BarList[0].gameObject);
		}
		m_ScrollBarPanel.ScrollReset();
		// True only when the detail panel was hidden for an empty list.
		update_button_link(detailHidden);
	}

	/// <summary>
	/// Ignores null objects, objects without a bar and off-mode bars; otherwise moves the highlight
	/// to this bar, stores it as the selection and shows it in the detail panel.
	/// </summary>
	private void ClickBar(GameObject barObject)
	{
		if (!(barObject == null))
		{
			ShopBoxItemBar bar = barObject.GetComponent<ShopBoxItemBar>();
			if (!(bar == null) && !bar.IsOffMode)
			{
				ShopBoxItemInfo shopItemInfo = bar.ShopItemInfo;
				if (m_SelectBar != null)
				{
					m_SelectBar.ChangeColor(false);
				}
				bar.ChangeColor(true);
				m_SelectItemInfo = shopItemInfo;
				m_SelectBar = bar;
				m_Detail.SetInfo(shopItemInfo);
			}
		}
	}

	/// <summary>
	/// Every entry goes into ALL; the item kind values listed below also add it to one category,
	/// and any other value leaves it only in ALL.
	/// </summary>
	private void ListCategory(ShopBoxItemInfo info)
	{
		m_ItemDic[ItemKind.ALL].Add(info);
		switch (info.element.itemKind)
		{
		case 2:
			m_ItemDic[ItemKind.WEAPON].Add(info);
			break;
		case 3:
			m_ItemDic[ItemKind.CLOTH].Add(info);
			break;
		case 1:
			m_ItemDic[ItemKind.USE].Add(info);
			break;
		case 4:
			m_ItemDic[ItemKind.COLLECT].Add(info);
			break;
		case 6:
			m_ItemDic[ItemKind.AVA_WEAPON].Add(info);
			break;
		case 7:
			m_ItemDic[ItemKind.AVA_CLOTH].Add(info);
			break;
		}
	}

	/// <summary>
	/// Filters and sorts the whole ALL list with the current settings, carrying each entry as
	/// metadata so it can be unboxed back afterwards.
	/// </summary>
	private void CreateFilterList()
	{
		List<SortFilterUtil.SortItemInfo> list = new List<SortFilterUtil.SortItemInfo>();
		foreach (ShopBoxItemInfo item in m_ItemDic[ItemKind.ALL])
		{
			list.Add(new SortFilterUtil.SortItemInfo(item.index, item.element, item));
		}
		SortFilterUtil.ExecFilterSort(ref list, m_sortFilterSettings);
		m_filteredList.Clear();
		foreach (SortFilterUtil.SortItemInfo sortItem in list)
		{
			ShopBoxItemInfo? shopBoxItemInfo = sortItem.metaData as ShopBoxItemInfo?;
			if (shopBoxItemInfo.HasValue)
			{
				m_filteredList.Add(shopBoxItemInfo.Value);
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			// Closing and the help book are refused while items are loading or the detail panel is
			// claiming an item.
			if (!isUpdatingInfo && !m_Detail.isReceiving)
			{
				CommonUtilBase.StartCoroutine(UpdateRelease());
			}
			break;
		case "HelpBookButton":
			if (!isUpdatingInfo && !m_Detail.isReceiving)
			{
				OnClickHelpBook();
			}
			break;
		default:
			break;
		}
	}

	private void OnClickHelpBook()
	{
		if (helpBookElement != null)
		{
			// The detail panel's visibility is saved so it is restored as it was when the help
			// content closes, since it may be hidden for an empty list.
			bool lastVisible = m_Detail.gameObject.activeSelf;
			m_Detail.gameObject.SetActive(false);
			base.gameObject.SetActive(false);
			HelpContentExec helpContentExec = HelpContentExec.Create(delegate
			{
				m_Detail.gameObject.SetActive(lastVisible);
				base.gameObject.SetActive(true);
			}, helpBookElement);
		}
	}

	public override void OnBackKey()
	{
		if (!OverlayUiPanelControl.isExist)
		{
			CommonUtilBase.StartCoroutine(UpdateRelease());
		}
	}

	/// <summary>
	/// Tears the window down: the detail panel is destroyed first, then the window is hidden. Only
	/// when the voice account list is in use and the "IsUsedAccountEmotionList" constant is 1 is
	/// the emotion list requested before the window is destroyed.
	/// </summary>
	public IEnumerator UpdateRelease()
	{
		Object.DestroyImmediate(m_Detail.gameObject);
		base.gameObject.SetActive(false);
		isUpdatingInfo = true;
		ConstElement constELement = GlobalResources.GLOBAL_RESOURCES.constData.Find("IsUsedAccountEmotionList");
		bool EmotionEnable = false;
		if (constELement != null)
		{
			EmotionEnable = ((int.Parse(constELement.value[0]) == 1) ? true : false);
		}
		if (!VoiceSoundManager.instance.isUseVoiceAccountList || !EmotionEnable)
		{
			Object.DestroyImmediate(base.gameObject);
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AccountEmotionListRequestPacket(delegate(int[] emotionId)
		{
			GlobalResources.GLOBAL_RESOURCES.emotionData.IsReleaseCheck(emotionId);
		});
		CommonUtilBase.DeleteConnectDialog();
		isUpdatingInfo = false;
		Object.DestroyImmediate(base.gameObject);
		UIManager.MainUIVisible = true;
	}

	/// <summary>
	/// Hides this window and the detail panel while the sort/filter window is open; its callback
	/// shows both again and applies the returned settings from page 1.
	/// </summary>
	public void SortFilterClick()
	{
		base.gameObject.SetActive(false);
		m_Detail.gameObject.SetActive(false);
		ItemSortFilterWindow.Create(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(true);
			m_Detail.gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.ShopBox);
	}

	/// <summary>
	/// Builds the focus component over GetFocusObjList, which also records the bar index range and
	/// the control lists used by update_button_link.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, base.gameObject);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
		// Default movement is turned off for everything outside the bar range, so only bars move
		// by default and the rest rely on explicit links.
		m_FocusCom.defaultMoveIgnoreCond = delegate(GameObject _selobj)
		{
			int focusIndex = focusList.IndexOf(_selobj);
			return focusIndex < bar_list_count_start || bar_list_count_end <= focusIndex;
		};
		m_FocusCom.onSubmitKeyAction = delegate(GameObject _submit_obj)
		{
			int focusIndex = focusList.IndexOf(_submit_obj);
			// Submitting on a bar, except the last pool slot (the notice bar), moves focus to the
			// claim button when that button is active.
			if (null != _submit_obj && bar_list_count_start <= focusIndex && focusIndex < bar_list_count_end - 1 && null != receipt_button && receipt_button.activeInHierarchy)
			{
				m_FocusCom.SelectObjectWithCheck(receipt_button);
			}
		};
	}

	/// <summary>
	/// Rebuilds the explicit focus links after each redraw between the page controls, the close
	/// button, the first pull-down element, the first and last active bars and the detail panel
	/// buttons. With only one active bar it gets a single link entry that connects to both the
	/// pull-down element and the page controls.
	/// </summary>
	private void update_button_link(bool _b_dis_detail)
	{
		m_FocusCom.ResetItemLinkElem();
		GameObject firstBar = null;
		GameObject lastBar = null;
		foreach (ShopBoxItemBar barList in m_BarList)
		{
			if (!(null == barList) && !(null == barList.gameObject) && barList.gameObject.activeInHierarchy)
			{
				if (null == firstBar)
				{
					firstBar = (lastBar = barList.gameObject);
				}
				else
				{
					lastBar = barList.gameObject;
				}
			}
		}
		GameObject closeButton = m_CloseButtonLabel.transform.parent.gameObject;
		// The claim button is taken as the last focus object of the detail panel; detailList[1] to
		// [3] are its other buttons.
		receipt_button = detailList[detailList.Count - 1];
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrlList[0], lastBar, closeButton, pageCtrlList[1], null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrlList[1], lastBar, closeButton, pageCtrlList[2], pageCtrlList[0]));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrlList[2], firstBar, closeButton, null, pageCtrlList[1]));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeButton, pageCtrlList[0], focusList[0], receipt_button, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(focusList[0], closeButton, firstBar, receipt_button, null));
		if (lastBar == firstBar)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(firstBar, focusList[0], pageCtrlList[0], null, null));
		}
		else
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(firstBar, focusList[0], null, null, null));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(lastBar, null, pageCtrlList[0], null, null));
		}
		GameObject countUpArrow = detailList[1];
		GameObject countInput = detailList[2];
		GameObject countDownArrow = detailList[3];
		if (null != receipt_button && receipt_button.activeInHierarchy)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(receipt_button, countInput, null, null, closeButton));
		}
		if (null != countUpArrow)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(countUpArrow, null, receipt_button, countInput, null));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(countInput, null, receipt_button, countDownArrow, countUpArrow));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(countDownArrow, null, receipt_button, null, countInput));
		}
		else if (_b_dis_detail)
		{
			m_FocusCom.SelectObjectWithCheck(focusList[0]);
		}
	}

	/// <summary>
	/// Focus order is pull-down elements, every pooled bar (the notice bar included), page
	/// controls, close button, then detail panel controls; the bar start and end positions are
	/// recorded for the focus callbacks.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_PullDownButton.GetFocusObjList());
		bar_list_count_start = list.Count;
		foreach (ShopBoxItemBar barList in m_BarList)
		{
			list.Add(barList.gameObject);
		}
		bar_list_count_end = list.Count;
		pageCtrlList = m_BarPageCtrl.GetFocusObjList();
		list.AddRange(pageCtrlList);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		detailList = m_Detail.GetFocusObjList();
		list.AddRange(detailList);
		focusList = list;
		return list;
	}
}
