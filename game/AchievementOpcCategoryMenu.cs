/*
 * Shows which achievement categories another character has cleared. Start waits for InfoUpdate,
 * which fetches the player's own clear list and the other character's clear list from the server.
 * InfoUpdate then groups the other character's visible, in-period achievements by category name,
 * and CreateBar makes one bar per category. Clicking a bar hides this panel and opens
 * AchievementOpcResult with that category's achievements; the panel reappears when that window
 * calls back. The close button or the back key calls the result callback with true and destroys
 * the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AchievementOpcCategoryMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>
	/// The other character's cleared achievements, grouped by category name. It is filled only by
	/// InfoUpdate, and each key becomes one bar in CreateBar.
	/// </summary>
	private CompactDictionary<string, List<AchievementElement>> m_AchievementClearList;
	private List<AchievementCategoryBar> m_BarList;
	private GameObject m_BarPrefab;
	/// <summary>
	/// Character number of the other player, passed only to the second clear-info request.
	/// </summary>
	private int m_Character_no;

	private Action<bool> m_Result;

	private UIFocusableComponent m_FocusCom;

	private string m_SelectCategoryName = string.Empty;

	public static AchievementOpcCategoryMenu Create(Action<bool> res, int in_characterNo)
	{
		var achievementCategory = CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementOpcCategoryMenu")
			.GetComponent<AchievementOpcCategoryMenu>();
		achievementCategory.Init(res, in_characterNo);
		return achievementCategory;
	}

	/// <summary>
	/// Init only stores values, so it does not depend on anything set up in Awake.
	/// </summary>
	private void Init(Action<bool> res, int in_characterNo)
	{
		m_Result = res;
		m_Character_no = in_characterNo;
	}

	protected override void Awake()
	{
		base.Awake();

		UIManager.MainUIVisible = false;

		m_BarList = new List<AchievementCategoryBar>();
		m_BarPrefab =
			(GameObject) Resources.Load("ui/Achievement/AchievementCategoryBar");
		m_AchievementClearList =
			new CompactDictionary<string, List<AchievementElement>>();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVE_OPC_CATEGORY_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVE_OPC_CATEGORY_CLOSE);

		// The scroll panel passes clicked bars back as GameObjects, and they are routed to
		// ClickBar.
		m_ScrollBarPanel.BarClickFunc = bar => ClickBar(bar);
	}

	/// <summary>
	/// Unity runs Start as a coroutine here, so the bars are built only after both clear lists have
	/// arrived and been grouped.
	/// </summary>
	private IEnumerator Start()
	{
		yield return InfoUpdate();
		CreateBar();
	}

	private IEnumerator InfoUpdate()
	{
		// One connecting dialog covers both requests and is removed only after the grouping
		// finishes.
		CommonUtilBase.CreateConnectDialog();

		// The player's own clear list is read only to decide whether HIDE_BEFORE_CLEAR entries may
		// be shown.
		AchieveClearInfo[] myCharaClearedAchieveList = null;
		yield return CommonApi.AchieveGetClearInfoListStart(
				dst => { myCharaClearedAchieveList = dst; }
			);

		AchieveClearInfo[] friendClearedAchieveList = null;

		yield return CommonApi.AchieveGetClearInfoListStart(
				dst => { friendClearedAchieveList = dst; },
				m_Character_no
			);

		DateTime serverTime = SceneManager.serverTimeManager.SeverTime;

		// An achievement of the other character is kept only if it exists in the global
		// achievement data, passes the hide rule and is within its period at server time.
		foreach (var clearedInfo in friendClearedAchieveList)
		{
			var achievementData =
				GlobalResources.GLOBAL_RESOURCES.achievementData.find(
						clearedInfo.achive_no
					);
			if (achievementData == null)
				continue;

			switch (achievementData.hide)
			{
				// An achievement hidden before clearing is shown only when the player has also
				// cleared the same achive_no; FindIndex returns -1 when no match is found.
				case AchievementElement.HIDE_PATTERN.HIDE_BEFORE_CLEAR:
					if (Array.FindIndex(
						myCharaClearedAchieveList, achieveInfo =>
												   achieveInfo.achive_no ==
												   clearedInfo.achive_no) <
						0)
					{
						continue;
					}

					break;
				// DELETE entries are always dropped, and any other hide pattern goes on to the
				// period check.
				case AchievementElement.HIDE_PATTERN.DELETE:
					continue;
			}

			if (!achievementData.isDuringPeriod(serverTime))
			{
				continue;
			}

			// A category's list is created the first time its name is seen, so every key holds at
			// least one element.
			if (!m_AchievementClearList.ContainsKey(
					achievementData.categoryName
				))
			{
				m_AchievementClearList.Add(
					achievementData.categoryName,
					new List<AchievementElement>()
				);
			}

			m_AchievementClearList[achievementData.categoryName].Add(
				achievementData
			);
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	private void CreateBar()
	{
		foreach (string categoryName in m_AchievementClearList.Keys)
		{
			// Each bar is built from the cached prefab under the scroll panel's root. The new and
			// reward markers are forced off because this view only shows another character's
			// clears.
			AchievementCategoryBar categoryBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
			categoryBar.CategoryName = categoryName;
			categoryBar.NewFlag = false;
			categoryBar.RewardFlag = false;
			m_ScrollBarPanel.AddBar(categoryBar.gameObject);
			m_BarList.Add(categoryBar);
			if (name == m_SelectCategoryName)
			{
				categoryBar.BackColorCheck(name);
			}
		}

		// The scroll position is reset once, after all bars are added, and then focus is built
		// from the finished bar list.
		m_ScrollBarPanel.ScrollReset();

		SetFocus();
	}

	private void ClickBar(GameObject barObject)
	{
		AchievementCategoryBar categoryBar =
			barObject.GetComponent<AchievementCategoryBar>();

		// Storing the chosen name lets every bar recolor itself against it, so only the clicked
		// category shows as selected.
		m_SelectCategoryName = categoryBar.CategoryName;
		foreach (AchievementCategoryBar bar in m_BarList)
		{
			bar.BackColorCheck(m_SelectCategoryName);
		}

		// The panel is hidden rather than destroyed so it can reappear with its bars intact when
		// the result window calls back. That callback ignores the result value.
		gameObject.SetActive(false);
		AchievementOpcResult.Create(
			res => { gameObject.SetActive(true); }, m_SelectCategoryName,
			m_AchievementClearList[m_SelectCategoryName].ToArray()
		);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "CloseButton":
				// The callback runs before the object is destroyed immediately.
				m_Result(true);
				DestroyImmediate(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(true);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		// Focus moves vertically through the category bars and then the close button, and the
		// default left-right movement is turned off.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL, gameObject
		);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(
			m_CloseButtonLabel.transform.parent.gameObject
		);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		foreach (AchievementCategoryBar bar in m_BarList)
		{
			focusObjList.Add(bar.gameObject);
		}

		// The close button always comes last, after every category bar. The label's parent object
		// is used, which is the same object given to SetCancelButtonChange.
		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}
}
