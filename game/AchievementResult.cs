/*
 * Lists the player's own achievements in one category, ten per page, with a button that cycles the
 * filter through all, not cleared and cleared. Init reads the category from AchievementManager and
 * shows it through the list overload of InfoUpdate, which sorts claimable rewards first, then
 * uncleared, then received, and resets paging. Clicking a bar remembers its achive_no, hides this
 * panel and opens AchievementCategory. When that window returns UPDATE, the coroutine overload
 * reloads from the server and reapplies the current filter. BACK closes this panel too, and
 * ACHIEVE_CATEGORY only shows it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AchievementResult : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CategoryButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// Index of the last visible bar on the page, or -1 when there is none; UpdateLinks uses it for
	/// the page buttons' target.
	/// </summary>
	private int m_ActiveMax = -1;

	private List<AchievementBar> m_BarList;
	private GameObject m_BarPrefab;

	/// <summary>
	/// The full list for the category. Every filter starts from this list, never from the already
	/// filtered one.
	/// </summary>
	private List<AchievementManager.AchievementInfo> m_AchievementInfoList;
	/// <summary>
	/// The sorted, filtered list that the bars page through.
	/// </summary>
	private List<AchievementManager.AchievementInfo> m_SelectList;

	/// <summary>
	/// The highlighted bar. Together with m_SelectAchieveNo, it lets the highlight move to
	/// whichever bar shows that achievement after paging or reloading.
	/// </summary>
	private AchievementBar m_SelectBar;
	private string m_CategoryName;
	/// <summary>
	/// Filter index into m_CategoryNames: 0 is all, 1 is not cleared, 2 is cleared.
	/// </summary>
	private int m_CategoryIndex = 0;
	private int m_SelectAchieveNo;

	private UIFocusableComponent m_FocusCom;

	private Action<GameConstants.WindowResult> m_Result;

	public static AchievementResult Create(Action<GameConstants.WindowResult> res, string in_category_name)
	{
		var achievementCategory = CommonApiBase
			.CreateUi("UI Root (2D)", "ui/Achievement/AchievementResult")
			.GetComponent<AchievementResult>();
		achievementCategory.Init(res, in_category_name);
		return achievementCategory;
	}

	/// <summary>
	/// Labels for the three filters, in the order CategoryChange cycles through them. They are read
	/// from the string table when the panel object is constructed.
	/// </summary>
	private string[] m_CategoryNames =
		{
			StringTable.GetStringTable(StringTable.TableData.ACHIEVE_RESULT_CATEGORY_ALL),
			StringTable.GetStringTable(StringTable.TableData.ACHIEVE_RESULT_CATEGORY_NOT_CLEAR),
			StringTable.GetStringTable(StringTable.TableData.ACHIEVE_RESULT_CATEGORY_CLEAR)
		};
	
	private void Init(Action<GameConstants.WindowResult> res, string in_category_name)
	{
		m_Result = res;
		m_CategoryName = in_category_name;
		m_TitleLabel.text = m_CategoryName;
		// Reads the manager's current list without a server refresh; a refresh happens only after
		// the detail window reports UPDATE.
		m_AchievementInfoList = AchievementManager.m_inst.GetAchievementInfoList(m_CategoryName);

		InfoUpdate(m_AchievementInfoList);
	}

	public void SetCategoryName(string in_name)
	{
		m_CategoryName = in_name;
		m_TitleLabel.text = in_name;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<AchievementBar>();
		// This empty list keeps the field non-null until Init replaces it.
		m_AchievementInfoList = new List<AchievementManager.AchievementInfo>();
		m_BarPrefab = (GameObject)Resources.Load("ui/Achievement/AchievementBar");
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVE_RESULT_BACK);
		// The filter button starts on the first label, which matches m_CategoryIndex 0.
		m_CategoryButtonLabel.text = m_CategoryNames[0];

		CreateBar();

		m_BarPageCtrl.UpdateFunc = page => UpdateBar(page);

		m_ScrollBarPanel.BarClickFunc = bar => ClickBar(bar);

		SetFocus();

		UIManager.MainUIVisible = false;
	}

	/// <summary>
	/// Coroutine overload: it refreshes the manager from the server, then rereads this category.
	/// The first UpdateBar shows the unsorted full list, and CategorySort right after replaces it
	/// with the current filter's list, so the chosen filter survives a refresh.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return AchievementManager.m_inst.ListUpdate();
		m_AchievementInfoList = AchievementManager.m_inst.GetAchievementInfoList(m_CategoryName);
		// A missing category becomes an empty list, so the paging and filtering below work on zero
		// entries.
		if (null == m_AchievementInfoList)
            m_AchievementInfoList = new List<AchievementManager.AchievementInfo>();

		m_SelectList = m_AchievementInfoList;

		m_BarPageCtrl.CalcMaxPage(m_AchievementInfoList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);
		CategorySort();

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Splits the list into claimable (cleared, reward not gained), not cleared, and received, then
	/// joins them in that order, keeping the input order within each group. Example: [A not
	/// cleared, B gained, C cleared not gained, D not cleared] becomes [C, A, D, B]. A cleared
	/// entry without clearInfo is left out.
	/// </summary>
	private List<AchievementManager.AchievementInfo> AchieveListSort(List<AchievementManager.AchievementInfo> list)
	{
		List<AchievementManager.AchievementInfo> receivableList = new List<AchievementManager.AchievementInfo>();
		List<AchievementManager.AchievementInfo> notClearList = new List<AchievementManager.AchievementInfo>();
		List<AchievementManager.AchievementInfo> receivedList = new List<AchievementManager.AchievementInfo>();

		for (int no = 0; no < list.Count; no++)
		{
			if (false == list[no].isClear)
			{
				notClearList.Add(list[no]);
				continue;
			}
            if (false == list[no].clearInfo.HasValue)
            {
                continue;
            }
			if (false == list[no].clearInfo.Value.gained)
			{
				receivableList.Add(list[no]);
			}
			else
			{
				receivedList.Add(list[no]);
			}
		}

		receivableList.AddRange(notClearList);
		receivableList.AddRange(receivedList);

		return receivableList;
	}
	
	/// <summary>
	/// List overload: it sorts the given list into m_SelectList, computes the pages from the sorted
	/// list's count, shows page one and re-enables the filter button.
	/// </summary>
	private void InfoUpdate(List<AchievementManager.AchievementInfo> list)
	{
		CommonUtilBase.CreateConnectDialog();
		m_SelectList = list;

		m_SelectList = AchieveListSort(m_SelectList);

		m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);
		// カテゴリ変更ボタンを有効かする
		m_CategoryButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;

		CommonUtilBase.DeleteConnectDialog();
	}

	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			AchievementBar achieveBar =
				CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent
					<AchievementBar>();
			m_ScrollBarPanel.AddBar(achieveBar.gameObject);
			achieveBar.gameObject.SetActive(false);
			m_BarList.Add(achieveBar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar(int nowPage)
	{
		// Page 2 starts at index 10, so bar 0 shows m_SelectList[10], and bars past the end of the
		// list are hidden.
		int offsetIndex = (nowPage - 1) * MAX_BAR_COUNT;
		m_ActiveMax = -1;
		for (int no = 0; no < MAX_BAR_COUNT; no++)
		{
			if (offsetIndex + no >= m_SelectList.Count)
			{
				m_BarList[no].gameObject.SetActive(false);
				continue;
			}

			m_BarList[no].gameObject.SetActive(true);

			m_BarList[no].AchiveInfo = m_SelectList[offsetIndex + no];
			m_BarList[no].AchiveName = m_BarList[no].AchiveInfo.element.name;
			m_BarList[no].ClearFlag = m_BarList[no].AchiveInfo.isClear;
			// Each bar is first drawn unselected because bar objects are reused across pages and
			// may still carry an earlier highlight.
			m_BarList[no].ChangeColor(false);

			// ページが変わっても選択状態を維持する
			if (m_SelectAchieveNo == m_BarList[no].AchiveInfo.element.achive_no)
			{
				if (m_SelectBar != null)
				{
					m_SelectBar.ChangeColor(false);
				}
                m_BarList[no].ChangeColor(true);
                m_SelectBar = m_BarList[no];
			}

			m_ActiveMax = no;
		}

		m_ScrollBarPanel.ScrollReset();

		UpdateLinks();
	}

	private void ClickBar(GameObject barObject)
	{
		// The previous highlight is cleared before the new bar is marked, so only one bar shows as
		// selected.
		AchievementBar achieveBar = barObject.GetComponent<AchievementBar>();
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		achieveBar.ChangeColor(true);
		m_SelectBar = achieveBar;
		SelectExec(achieveBar.AchiveInfo);
	}

	public AchievementCategory SelectExec(AchievementManager.AchievementInfo info)
	{
		// 選択中達成の保持
		m_SelectAchieveNo = info.element.achive_no;

		// The panel is hidden rather than destroyed so it can be shown again when the detail
		// window calls back; the new window is returned to the caller.
		gameObject.SetActive(false);
		return AchievementCategory.Create(
			res =>
			{
				if (res == GameConstants.WindowResult.BACK)
				{
					// BACK closes this panel as well and passes BACK on to this panel's own
					// caller.
					Close(GameConstants.WindowResult.BACK);
				}
				else if (res == GameConstants.WindowResult.UPDATE)
				{
					// The object is reactivated before StartCoroutine because Unity cannot start a
					// coroutine on an inactive object.
					gameObject.SetActive(true);
					StartCoroutine(InfoUpdate());
				}
				else if (res ==
						 GameConstants.WindowResult.ACHIEVE_CATEGORY)
				{
					gameObject.SetActive(true);
				}
			}, info
		);
	}

	private void CategoryChange()
	{
		// Cycles 0, 1, 2 and back to 0, then applies the new filter.
		m_CategoryIndex++;
		if (m_CategoryIndex >= m_CategoryNames.Length)
		{
			m_CategoryIndex = 0;
		}

		m_CategoryButtonLabel.text = m_CategoryNames[m_CategoryIndex];
		CategorySort();
	}

	/// <summary>
	/// Filters always start from the full list, and every filter change returns to page one through
	/// the list overload of InfoUpdate.
	/// </summary>
	private void CategorySort()
	{
		if (m_CategoryIndex == 0)
		{
			InfoUpdate(m_AchievementInfoList);
		}
		else if (m_CategoryIndex == 1)
		{
			var achievementInfos =
				m_AchievementInfoList.FindAll(
						info => info.isClear == false
					);

			InfoUpdate(achievementInfos);
		}
		else
		{
			var achievementInfos =
				m_AchievementInfoList.FindAll(
						info => info.isClear == true
					);

			InfoUpdate(achievementInfos);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "CategoryButton":
				CategoryChange();
				break;
			case "BackButton":
				Close(GameConstants.WindowResult.ACHIEVE_CATEGORY);
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		Close(GameConstants.WindowResult.ACHIEVE_CATEGORY);
	}

	private void Close(GameConstants.WindowResult windowResult)
	{
		// The callback receives the result before the panel is destroyed immediately.
		m_Result(windowResult);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL, gameObject
		);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(
			m_BackButtonLabel.transform.parent.gameObject
		);
	}

	/// <summary>
	/// Uses the same link layout as the other paged screen, with the filter button placed between
	/// the back button and the first bar. When the page shows no bar, the page buttons'
	/// jumpLeftRight target becomes the filter button.
	/// </summary>
	private void UpdateLinks()
	{
		m_FocusCom.SetParts(GetFocusObjList());
		m_FocusCom.ResetItemLinkElem();

		List<GameObject> pageObjList = m_BarPageCtrl.GetFocusObjList();

		GameObject prevBtn = pageObjList[0];
		GameObject firstPageBtn = pageObjList[1];
		GameObject nextBtn = pageObjList[2];

		GameObject backButton = m_BackButtonLabel.transform.parent.gameObject;
		GameObject categoryButton =
			m_CategoryButtonLabel.transform.parent.gameObject;

		GameObject firstBarBtn = m_BarList[0].gameObject;
		GameObject lastBarBtn =
			m_ActiveMax != -1 ? m_BarList[m_ActiveMax].gameObject : null;
		GameObject jumpLeftRight = lastBarBtn != null
			? lastBarBtn
			: categoryButton;

		List<UIFocusableItemLinkElem> panelBtnElemList =
			new List<UIFocusableItemLinkElem>()
			{
				new UIFocusableItemLinkElem(
					backButton, prevBtn, categoryButton
				),
				new UIFocusableItemLinkElem(
					categoryButton, backButton, firstBarBtn
				),
				new UIFocusableItemLinkElem(
					prevBtn, jumpLeftRight, backButton, firstPageBtn
				),
				new UIFocusableItemLinkElem(
					firstPageBtn, jumpLeftRight, backButton, nextBtn,
					prevBtn
				),
				new UIFocusableItemLinkElem(
					nextBtn, jumpLeftRight, backButton, null, firstPageBtn
				)
			};

		for (int i = 0; i < panelBtnElemList.Count; i++)
			m_FocusCom.AddItemLinkElem(panelBtnElemList[i]);
	}

	/// <summary>
	/// The order is the filter button, all ten bars including hidden ones, the page control's
	/// objects, then the back button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(m_CategoryButtonLabel.transform.parent.gameObject);
		foreach (AchievementBar bar in m_BarList)
		{
			focusObjList.Add(bar.gameObject);
		}
		focusObjList.AddRange(m_BarPageCtrl.GetFocusObjList());
		focusObjList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}
}
