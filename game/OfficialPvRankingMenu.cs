/*
 * Lets the player choose between the qualifying and final rankings. Create sets the callback,
 * tournament element and team number straight after instantiation without an Init. Both buttons
 * open OfficialPvRankingWindow with the same arguments except the third, false for qualifying and
 * true for final, and hide this menu until that window calls back. Back and the back key report
 * B_CLOSE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvRankingMenu : UiPanelControl
{
	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private UILabel PreliminaryRankButtonLabel;
	[SerializeField] private UILabel FinalRankButtonLabel;
	[SerializeField] private UILabel BackButtonLabel;

	protected OfficialPvElement PvInSessionEle;
	private Action<GameConstants.WindowResult> result;
	private int myTeamNo;
	private UIFocusableComponent m_FocusCom;

	public static OfficialPvRankingMenu Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele, int in_myTeamNo)
	{
		// The prefab is placed under GameConstants.UI_ROOT_PATH instead of a literal root name.
		var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OfficialPvWindow/OfficialPvRankingMenu").GetComponent<OfficialPvRankingMenu>();
		ui.result = res;
		ui.PvInSessionEle = ele;
		ui.myTeamNo = in_myTeamNo;
		return ui;
	}

	protected override void Awake()
	{
		base.Awake ();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RANKING_MENU_TITLE);
		PreliminaryRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RANKING_QUALIFIER_TITLE);
		FinalRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RANKING_FINAL_TITLE);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_RETURN);

		// Focus can be set in Awake because the list uses only serialized labels.
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "PreliminaryRankButton":
			gameObject.SetActive(false);
			OfficialPvRankingWindow.Create(res =>
			{
				// Any result shows the menu again; nothing is passed on to result.
				gameObject.SetActive(true);
			}, PvInSessionEle, false, true, myTeamNo);
			break;
		case "FinalRankButton":
			gameObject.SetActive(false);
			OfficialPvRankingWindow.Create(res =>
			{
				gameObject.SetActive(true);
			}, PvInSessionEle, true, true, myTeamNo);
			break;
		case "BackButton":
			result(GameConstants.WindowResult.B_CLOSE);
			Destroy(gameObject);
			break;
		}
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel exists.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		result(GameConstants.WindowResult.B_CLOSE);
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.ARROW_VERTICALE, gameObject);
	}

	public List<GameObject> GetFocusObjList()
	{
		// List order is the up-down focus order.
		var focusObjList = new List<GameObject>();
		focusObjList.Add(PreliminaryRankButtonLabel.transform.parent.gameObject);
		focusObjList.Add(FinalRankButtonLabel.transform.parent.gameObject);
		focusObjList.Add(BackButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
}
