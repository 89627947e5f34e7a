/*
 * Shows one category of another character's cleared achievements, ten per page, using a fixed set
 * of reused bars. Awake builds ten hidden bars, hooks page changes to UpdateBar and sets up focus.
 * Init then stores the callback and the array and shows page one. Init relies on that Awake work,
 * because UpdateBar uses both the bars and the focus component. Each page change refills the bars,
 * hides the unused ones and rebuilds the focus links. The back button or the back key reports
 * ACHIEVE_CATEGORY and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AchievementOpcResult : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	/// <summary>
	/// Number of bars per page. It is also the number of bar objects, which are created once and
	/// reused for every page.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// Index of the last visible bar on the current page, or -1 when the page shows none.
	/// UpdateLinks uses it to choose a focus target.
	/// </summary>
	private int m_ActiveMax = -1;

	private List<AchievementBar> m_BarList;
	private GameObject m_BarPrefab;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// The achievements shown, in the order the caller gave them; paging indexes straight into this
	/// array.
	/// </summary>
	private AchievementElement[] m_AchieveArray;
	private int[] m_ClearAchives;

	private string m_CategoryName;
	private Action<GameConstants.WindowResult> m_Result;

	public static AchievementOpcResult Create(Action<GameConstants.WindowResult> res, string in_category_name, AchievementElement[] in_achieveArray)
	{
		var achievementCategory = CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementOpcResult")
			.GetComponent<AchievementOpcResult>();
		achievementCategory.Init(res, in_category_name, in_achieveArray);
		return achievementCategory;
	}

	private void Init(Action<GameConstants.WindowResult> res, string in_category_name, AchievementElement[] in_achieveArray)
	{
		m_Result = res;
		m_CategoryName = in_category_name;
		m_TitleLabel.text = m_CategoryName;
		m_AchieveArray = in_achieveArray;
		InfoUpdate();
	}

	/// <summary>
	/// Changes only the title and the stored name; the achievements shown stay the same.
	/// </summary>
	public void SetCategoryName(string in_name)
	{
		m_CategoryName = in_name;
		m_TitleLabel.text = in_name;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<AchievementBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/Achievement/AchievementBar");
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVE_RESULT_BACK);

		// The bars are created before SetFocus because the focus list is built from them.
		CreateBar();

		m_BarPageCtrl.UpdateFunc = page => UpdateBar(page);

		SetFocus();
	}

	private void InfoUpdate()
	{

		// The page count comes from the array length at ten per page, and the display always
		// restarts at page one.
		m_BarPageCtrl.CalcMaxPage(m_AchieveArray.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);
	}

	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			AchievementBar achieveBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementBar>();
			m_ScrollBarPanel.AddBar(achieveBar.gameObject);
			achieveBar.gameObject.SetActive(false);
			m_BarList.Add(achieveBar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar(int nowPage)
	{
		// Example: with 23 achievements, page 3 gives an offset of 20. Bars 0 to 2 show entries 20
		// to 22, bars 3 to 9 are hidden, and m_ActiveMax ends at 2.
		int offsetIndex = (nowPage - 1) * MAX_BAR_COUNT;
		m_ActiveMax = -1;
		for (int no = 0; no < MAX_BAR_COUNT; no++)
		{
			if (offsetIndex + no >= m_AchieveArray.Length)
			{
				m_BarList[no].gameObject.SetActive(false);
				continue;
			}

			m_BarList[no].gameObject.SetActive(true);
			m_BarList[no].SetInfo(m_AchieveArray[offsetIndex + no]);
			m_ActiveMax = no;
		}

		m_ScrollBarPanel.ScrollReset();

		// The links are rebuilt after every page change because the last visible bar can change.
		UpdateLinks();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "BackButton":
				// The button and the back key report the same result value.
				m_Result(GameConstants.WindowResult.ACHIEVE_CATEGORY);
				DestroyImmediate(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.ACHIEVE_CATEGORY);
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
	/// The focus parts and custom links are cleared and rebuilt for each page. The page control's
	/// focus list is read as previous, first-page and next buttons, so it must hold at least three
	/// objects. When no bar is visible, jumpLeftRight falls back to the back button, so the page
	/// buttons never link to a hidden bar.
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

		GameObject firstBarBtn = m_BarList[0].gameObject;
		GameObject lastBarBtn =
			m_ActiveMax != -1 ? m_BarList[m_ActiveMax].gameObject : null;
		
		GameObject jumpLeftRight = lastBarBtn != null ? lastBarBtn : backButton;

		List<UIFocusableItemLinkElem> panelBtnElemList =
			new List<UIFocusableItemLinkElem>()
			{
				new UIFocusableItemLinkElem(
					backButton, prevBtn, firstBarBtn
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
	/// The order is all ten bars, hidden ones included, then the page control's objects, then the
	/// back button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		foreach (AchievementBar bar in m_BarList)
		{
			focusObjList.Add(bar.gameObject);
		}
		focusObjList.AddRange(m_BarPageCtrl.GetFocusObjList());
		focusObjList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}
}
