/*
 * Shows the player's team summary for a tournament's qualifying stage and opens the matching,
 * watching, schedule, ranking and team-detail windows. Create instantiates the prefab, and Init
 * stores the team data and tournament element, looks up the rule record and starts InfoUpdate.
 * InfoUpdate reads server time, the remaining match count, the team rank and, for guild types,
 * fresh team data. While a child window is open this one is hidden; on return it is shown again,
 * often refreshed through TeamInfoUpdate, and an N_CLOSE from a child closes this window as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvPreliminaryMenuWindow : UiPanelControl
{
	[SerializeField] private UILabel LeftTitleLabel;
	[SerializeField] protected UILabel RightTitleLabel;
	[SerializeField] protected UILabel MatchingButtonLabel;
	[SerializeField] private UILabel RuleButtonLabel;
	[SerializeField] private UILabel RankingButtonLabel;
	[SerializeField] private UILabel TeamDetailButtonLabel;
	[SerializeField] private UILabel CloseButtonLabel;

	[SerializeField] protected UILabel RemainingLabel;
	[SerializeField] protected UILabel LeaderLabel;
	[SerializeField] private UILabel LeaderTextLabel;
	[SerializeField] protected UILabel PointLabel;
	[SerializeField] private UILabel PointTextLabel;
	[SerializeField] protected UILabel RankLabel;
	[SerializeField] private UILabel RankTextLabel;
	[SerializeField] protected UILabel MemberLabel;
	[SerializeField] private UILabel MemberTextLabel;

	[SerializeField] protected GameObject MatchingButtonObj;
	[SerializeField] protected UISlicedSprite MatchingButtonBack;
	[SerializeField] private GameObject TeamDetailButtonObj;

	[SerializeField] private UILabel TextLabel;
	[SerializeField] private UISlicedSprite TextFrame;
	[SerializeField] private UILabel WatchingButtonLabel;
	[SerializeField] protected GameObject WatchingButtonObj;

	/// <summary>
	/// Button back and label colours used to grey out the matching button when no matches remain;
	/// InfoUpdate sets them back to white when matches are available.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(0x51, 0x51, 0x51, 0xFF);
	private readonly Color32 OFF_BUTTON_LABEL_COLOR = new Color32(0x79, 0x79, 0x79, 0xFF);

	/// <summary>
	/// Replaced by TeamInfoUpdate and, for guild types, by InfoUpdate; its team_no is passed to the
	/// matching and ranking windows.
	/// </summary>
	protected OfficialPvpTeamdata myTeamData;
	protected OfficialPvElement PvInSessionEle;
	protected OfficialPvRulesElement PvInSessionRule;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Null when built through the two-argument Create; every close path checks it and otherwise
	/// calls OfficialPvMenuManager.Delete.
	/// </summary>
	protected Action<GameConstants.WindowResult> result;

	public static OfficialPvPreliminaryMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvPreliminaryMenuWindow").GetComponent<OfficialPvPreliminaryMenuWindow>();
		ui.Init(res, teamData, ele);
		return ui;
	}

	/// <summary>
	/// Without a callback, closing this window or any N_CLOSE from a child calls
	/// OfficialPvMenuManager.Delete instead of notifying a caller.
	/// </summary>
	public static OfficialPvPreliminaryMenuWindow Create(OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvPreliminaryMenuWindow").GetComponent<OfficialPvPreliminaryMenuWindow>();
		ui.Init(null, teamData, ele);
		return ui;
	}

	protected virtual void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		myTeamData = teamData;
		PvInSessionEle = ele;
		result = res;
		// Looked up once by qualifying_rule_no and reused for the member cap, the daily time
		// window and the arguments to the child windows.
		PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(PvInSessionEle.qualifying_rule_no);

		LeaderLabel.text = teamData.leader_name;
		PointLabel.text = teamData.score + "BP";
		// Left empty until InfoUpdate has the rank.
		RankLabel.text = String.Empty;
		// Personal types show members against the rule's cap, e.g. 3 members with team_max_num 5
		// gives "3/5"; other types show no count and lose the team-detail button.
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPreliminary || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPromotion) {
			MemberLabel.text = teamData.member_num + "/" + PvInSessionRule.team_max_num;
		} else {
			MemberLabel.text = String.Empty;
			Destroy(TeamDetailButtonObj);
		}

		// Runs after the team-detail decision above, so the focus list is built for this
		// tournament type.
		SetFocus();
		StartCoroutine (InfoUpdate());
	}

	protected override void Awake()
	{
		base.Awake();

		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_OFFICIAL_PV_MENU_TITLE);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_MENU_TEAM_TITLE);
		MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_MATCHING_BUTTON);
		RuleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RULE_BUTTON);
		RankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_RANK);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_CLOSE);
		LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_LEADER);
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_POINT);
		RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_RANK);
		MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_MEMBER);
		WatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_VISIT_BUTTON);
		
		// TextLabel and TeamDetailButtonLabel are only filled when assigned in the inspector.
		if (TextLabel != null) {
			TextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_INFORMATION_ELEMENTARY_INVITATION);
		}
		if (TeamDetailButtonLabel != null)
		{
			TeamDetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_DETAIL);
		}
	}

	protected virtual IEnumerator InfoUpdate()
	{
		// The connect dialog stays up across all the server calls below; the only
		// DeleteConnectDialog here is in the OPvPRecAppAns callback of the personal branch.
		CommonUtilBase.CreateConnectDialog();

		// DateTime.Now is kept if GetNowTime never calls back; otherwise the callback's time
		// replaces it.
		DateTime currentTime = DateTime.Now;
		yield return OfficialPvMenuManager.GetNowTime(t => {
			currentTime = t.Value;
		}, true);

		// Only the time of day is compared, so the window repeats every day and both ends are
		// inclusive, e.g. start "10:00", end "22:00" and a time of 22:00:30 falls outside.
		TimeSpan gameStartTime = TimeSpan.Parse(PvInSessionRule.game_start_time);
		TimeSpan gameEndTime = TimeSpan.Parse(PvInSessionRule.game_end_time);
		bool timeLimit = currentTime.TimeOfDay >= gameStartTime && currentTime.TimeOfDay <= gameEndTime;
		if (timeLimit) {
			MatchingButtonObj.SetActive(true);
			WatchingButtonObj.SetActive(true);

			// Starts at 0, so if the callback never runs the matching button ends up disabled.
			int remaining = 0;
			if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPreliminary || 
				PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPromotion) {
				// Personal types ask OPvPGetAffTable and other types OGvGGetAffTable, both by
				// tournament_no; only possTimes is used.
				yield return CommonApi.OPvPGetAffTable((res =>
				{
					remaining = res.possTimes;
				}), PvInSessionEle.tournament_no);
			} else {
				yield return CommonApi.OGvGGetAffTable((res =>
				{
					remaining = res.possTimes;
				}), PvInSessionEle.tournament_no);
			}

			RemainingLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_MENU_REMAINING), remaining);
			// Zero or negative turns off the collider so clicks never reach the button. Both
			// branches set the colour, because this coroutine runs again after child windows and
			// must undo a previous grey state.
			if (remaining <= 0)
			{
				MatchingButtonObj.GetComponent<Collider>().enabled = false; ;
				MatchingButtonBack.color = OFF_BUTTON_COLOR;
				MatchingButtonLabel.color = OFF_BUTTON_LABEL_COLOR;
			}
			else
			{
				MatchingButtonObj.GetComponent<Collider>().enabled = true; ;
				MatchingButtonBack.color = Color.white;
				MatchingButtonLabel.color = Color.white;
			}
		} else {
			// Outside the window the matching button is hidden and the label shows two lines with
			// the rule's start and end strings as stored.
			MatchingButtonObj.SetActive(false);
			RemainingLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_NOT_UNDER_COMPETITION) + "\n" +
				String.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_NOT_UNDER_COMPETITION2), PvInSessionRule.game_start_time, PvInSessionRule.game_end_time);
		}

		// 自分のチームの順位計算
		int myRank = 0;
		// A rank of 0 or less is shown as "-".
		yield return OfficialPvMenuManager.GetMyTeamRank(rank => {
			myRank = rank;
		}, myTeamData, false, PvInSessionEle);
		RankLabel.text = myRank > 0 ? myRank.ToString() : "-";

		// ギルド戦の場合、メンバーとポイントをギルドから再取得する
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GuildPreliminary ||
			PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GuildPromotion) {
			// For guild types the callback replaces myTeamData and all summary labels, including
			// the right title with the team name; the member count has no cap here.
			yield return OfficialPvMenuManager.GetGuildTeamInfo(data =>
			{
				myTeamData = data;
				RightTitleLabel.text = myTeamData.team_name;
				LeaderLabel.text = myTeamData.leader_name;
				PointLabel.text = myTeamData.score + "BP";
				MemberLabel.text = myTeamData.member_num.ToString();
			}, myTeamData);
		}

		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPreliminary || 
			PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPromotion) {
			// チーム人数で「会っていない時は誘おう」を表示するかどうかを変更
			if (myTeamData.member_num <= 1)
			{
				TextLabel.enabled = true;
				TextFrame.enabled = true;
			}
			else
			{
				TextLabel.enabled = false;
				TextFrame.enabled = false;
			}

			// A popup appears only when charName is non-empty and rec is non-zero: rec 1 uses
			// RESULT1, rec -1 or 2 uses RESULT2, any other non-zero value uses RESULT3.
			yield return CommonApi.OPvPRecAppAns((dst => {
				CommonUtilBase.DeleteConnectDialog();
				if (dst.charName != string.Empty && dst.rec != 0)
				{
					string title = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_APP_TITLE);
					string mes = string.Empty;
					if (dst.rec == 1)
						mes = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_APP_RESULT1), dst.charName);
					else if (dst.rec == -1 || dst.rec == 2)
						mes = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_APP_RESULT2), dst.charName);
					else
						mes = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_APP_RESULT3), dst.charName);

					OkWindowExec.Create((res => {}), title, mes);
				}
			}), PvInSessionEle.tournament_no);
		} else {
			// Non-personal types never show the hint.
			CommonUtilBase.DeleteConnectDialog();
			TextLabel.enabled = false;
			TextFrame.enabled = false;
		}
	}

	// 最新のチーム情報を取得して再描画する
	private IEnumerator TeamInfoUpdate()
	{
		// Refetches the team; when the result has no value the previous myTeamData is kept and
		// redrawn.
		yield return OfficialPvMenuManager.GetMyTeamData(team =>
		{
			if (team.HasValue)
			{
				myTeamData = team.Value;
			}
		}, PvInSessionEle);

		// Redraws the same labels Init sets, so the rank is empty until InfoUpdate fills it again.
		LeaderLabel.text = myTeamData.leader_name;
		PointLabel.text = myTeamData.score + "BP";
		RankLabel.text = String.Empty;
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPreliminary || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPromotion) {
			MemberLabel.text = myTeamData.member_num + "/" + PvInSessionRule.team_max_num;
		} else {
			MemberLabel.text = String.Empty;
			Destroy(TeamDetailButtonObj);
		}
		
		// Yielding InfoUpdate runs the whole refresh inside this one coroutine.
		yield return InfoUpdate();
	}

	public override void OnChildClick(GameObject component)
	{
		// Dispatches on the clicked object's name, so the case labels in OnClickTask must match
		// the prefab's object names.
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "MatchingButton":
			// Hidden rather than destroyed so the child's callback can show it again.
			gameObject.SetActive(false);
			OfficialPvMatchingWindow.Create(res => 
			{
				// N_CLOSE from the match window closes this window too, passing N_CLOSE to the
				// caller so the whole stack can close.
				if (res == GameConstants.WindowResult.N_CLOSE)
				{
					if (result != null)
					{
						result(GameConstants.WindowResult.N_CLOSE);
					}
					else
                    {
						OfficialPvMenuManager.Delete();
					}
					Destroy(gameObject);
				}
				else
				{
					gameObject.SetActive(true);
					// Refreshed because matches played may change the score, rank and remaining
					// count.
					StartCoroutine(TeamInfoUpdate());
				}
			}, PvInSessionEle, PvInSessionRule, myTeamData.team_no, OfficialPvMenuManager.OfficialPvState.Qualifying);
			break;
		case "WatchingButton":
			gameObject.SetActive(false);
			OfficialPvWatchingMenuWindow.Create(res => 
			{
				if (res == GameConstants.WindowResult.N_CLOSE)
				{
					if (result != null)
					{
						result(GameConstants.WindowResult.N_CLOSE);
					}
					else
					{
						OfficialPvMenuManager.Delete();
					}
					Destroy(gameObject);
				}
				else
				{
					// Returning from watching shows the window without a refresh.
					gameObject.SetActive(true);
				}
			}, PvInSessionEle, PvInSessionRule, myTeamData);
			break;

		case "RuleButton":
			gameObject.SetActive(false);
			OfficialPvScheduleWindow.Create(res => 
			{
				gameObject.SetActive(true);
				StartCoroutine(TeamInfoUpdate());
			}, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true));
			break;

		case "RankingButton":
			gameObject.SetActive(false);
			OfficialPvRankingWindow.Create(res => 
			{
				gameObject.SetActive(true);
				StartCoroutine(TeamInfoUpdate());
			}, PvInSessionEle, false, true, myTeamData.team_no);
			break;
			
		 case "TeamDetailButton":
			gameObject.SetActive(false);
			OfficialPvTeamInfoWindow.Create( res => {
				if(res == GameConstants.WindowResult.N_CLOSE)
				{
					if (result != null)
					{
						result(GameConstants.WindowResult.N_CLOSE);
					}
					else
                    {
						OfficialPvMenuManager.Delete();
					}
					Destroy(gameObject);
				}
				else
				{
					gameObject.SetActive(true);
					StartCoroutine(TeamInfoUpdate());
				}
			} , myTeamData, PvInSessionEle);
			break;
			
		case "CloseButton":
			if (result != null)
			{
				// Closing here reports B_CLOSE, unlike the N_CLOSE passed on from child windows.
				result(GameConstants.WindowResult.B_CLOSE);
			}
			else
            {
				OfficialPvMenuManager.Delete();
			}
			Destroy(gameObject);
			break;
		}
		// The switch runs without waiting; this yield only makes the method a coroutine.
		yield return null;
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel exists; otherwise behaves like the close button.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		if (result != null)
		{
			result(GameConstants.WindowResult.B_CLOSE);
		}
		else
        {
			OfficialPvMenuManager.Delete();
		}
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		// Arrow keys move vertically through the objects in the order GetFocusObjList returns
		// them.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.ARROW_VERTICALE, gameObject);
	}

	public List<GameObject> GetFocusObjList()
	{
		// List order is the up-down navigation order, from the matching button to the close
		// button.
		var focusObjList = new List<GameObject>();
		focusObjList.Add(MatchingButtonLabel.transform.parent.gameObject);
		focusObjList.Add(WatchingButtonObj);
		focusObjList.Add(RuleButtonLabel.transform.parent.gameObject);
		focusObjList.Add(RankingButtonLabel.transform.parent.gameObject);
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPreliminary || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalPromotion) {
			focusObjList.Add(TeamDetailButtonLabel.transform.parent.gameObject);
		}
		focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
}
