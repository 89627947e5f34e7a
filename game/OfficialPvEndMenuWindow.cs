/*
 * Menu window for a tournament that has ended. It offers the preliminary ranking, the final
 * ranking, and a close action that reports CLOSE to the caller. Each ranking window hides this
 * menu while it is open and shows it again when it closes. Create instantiates the prefab before
 * it stores the tournament and the callback, so Awake fills the labels with default text and Start
 * corrects the title once the tournament is known.
 */
using UnityEngine;
using System;
using UGUI;
using System.Collections.Generic;

public class OfficialPvEndMenuWindow : UiPanelControl
{
	[SerializeField]UILabel	TitleLabel;
	[SerializeField] UILabel PreliminaryRankButtonLabel;
	[SerializeField] UILabel FinalRankButtonLabel;
	[SerializeField] UILabel CloseButtonLabel;
	[SerializeField] UILabel TextLabel;

	protected OfficialPvElement PvInSessionEle;
	UIFocusableComponent m_FocusCom = null;
	
	private Action<GameConstants.WindowResult>	result;

	public static OfficialPvEndMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele)
	{
		var CreateObj = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/OfficialPvWindow/OfficialPvEndMenuWindow");
		var script = CreateObj.GetComponent<OfficialPvEndMenuWindow> ();
		script.PvInSessionEle = ele;
		script.result = res;

		return script;
	}

	protected override void Awake()
	{
		base.Awake ();
		TitleLabel.text = StringTable.GetStringTable ((StringTable.TableData)3269);
		PreliminaryRankButtonLabel.text = StringTable.GetStringTable ((StringTable.TableData)3412);
		FinalRankButtonLabel.text = StringTable.GetStringTable ((StringTable.TableData)3413);
		CloseButtonLabel.text = StringTable.GetStringTable (0);
		TextLabel.text = StringTable.GetStringTable ((StringTable.TableData)3281);

		SetFocus();
	}

	void Start()
	{
		// Individual and IndividualFinal tournaments keep the default title, and all other types
		// get the alternative title.
		if (PvInSessionEle != null) 
		{
			if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Individual
				|| PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.IndividualFinal)
			{
				TitleLabel.text = StringTable.GetStringTable ((StringTable.TableData)3269);
			}
			else
			{
				TitleLabel.text = StringTable.GetStringTable ((StringTable.TableData)3285);
			}
		}
	}

	public override void OnChildClick( GameObject component )
	{
		switch(component.name)
		{
		case "PreliminaryRankButton":
			{
				gameObject.SetActive (false);
				// Both ranking buttons open the same window. The third argument is false for the
				// preliminary ranking and true for the final ranking.
				OfficialPvRankingWindow.Create (
					(System.Action < bool > )((bool res) => {gameObject.SetActive (true); }),PvInSessionEle, false, false, 0);
			}
			break;
		case "FinalRankButton":
			{
				gameObject.SetActive (false);
				OfficialPvRankingWindow.Create (
					(System.Action < bool > )((bool res) => {gameObject.SetActive (true); }), PvInSessionEle, true, false, 0);
			}
			break;
		case "CloseButton":
			{
				result (GameConstants.WindowResult.CLOSE);
				Destroy (gameObject);
			}
			break;
		}
	}

	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel is open.
		if(OverlayUiPanelControl.isExist == true)
		{
			return;
		}

		result (GameConstants.WindowResult.CLOSE);
		Destroy (gameObject);
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList ().ToArray (), UIFocusableComponent.OperationMode.TAP, gameObject);
	}

	/// <summary>
	/// Returns the parent of each label, which is the button itself, in the order preliminary,
	/// final, close.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		var FocusObjList = new List<GameObject> ();
		FocusObjList.Add (PreliminaryRankButtonLabel.transform.parent.gameObject);
		FocusObjList.Add (FinalRankButtonLabel.transform.parent.gameObject);
		FocusObjList.Add (CloseButtonLabel.transform.parent.gameObject);

		return FocusObjList;
	}
}
