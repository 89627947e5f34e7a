/*
 * Menu window for a tournament's final-selection stage, reusing the preliminary menu with the
 * final-selection rule. InfoUpdate checks the server time against the rule's daily hours to show
 * or hide the match and watch buttons. It then loads the remaining attempts, the team's rank and,
 * for guild tournaments, fresh team details. On a player's first entry to the finals it shows a
 * notice and reports it to the server. Child windows hide this menu. A child's OK result closes
 * the menu and passes OK to the caller, and any other result shows the menu again.
 */
using UnityEngine;
using System.Collections;
using System;

public class OfficialPvFinalSelectionMenuWindow : OfficialPvPreliminaryMenuWindow
{
	/// <summary>
	/// Grey colours for the match button when no attempts remain.
	/// </summary>
	readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
	readonly Color32 OFF_BUTTON_LABEL_COLOR = new Color32(121, 121, 121, 255);

	public static OfficialPvFinalSelectionMenuWindow WindowCreate(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		var CreateObj = CommonApiBase.CreateUi ("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvFinalSelectionMenuWindow");
		var script = CreateObj.GetComponent<OfficialPvFinalSelectionMenuWindow> ();
		script.Init (res, teamData, ele);

		return script;
	}

	protected override void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		base.Init (res, teamData, ele);

		// Swaps the rule that the base class loaded for the final-selection rule, and the point
		// label shows the team's score plus its final score.
		PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find (PvInSessionEle.finalselection_rule_no);
		PointLabel.text = myTeamData.score + myTeamData.final_score + "BP";
	}

	protected override IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog ();

		bool isFirstFinalFlag = false;

		// The local clock is only the starting value. It is replaced by the time delivered by
		// GetNowTime.
		DateTime nowTime = DateTime.Now;
		yield return OfficialPvMenuManager.GetNowTime( t =>
			{
				nowTime = t.Value;
			}, true);

		TimeSpan gameStartTime = TimeSpan.Parse(PvInSessionRule.game_start_time);
		TimeSpan gameEndTime = TimeSpan.Parse(PvInSessionRule.game_end_time);
		// The room is open when the time of day lies between the start and end times, both ends
		// included. With 20:00 to 22:00, 21:30 is open and 22:01 is closed. Equal start and end
		// times mean open all day.
		bool openFlag = (nowTime.TimeOfDay >= gameStartTime && nowTime.TimeOfDay <= gameEndTime)
			|| gameStartTime == gameEndTime;

		if (openFlag) 
		{
			MatchingButtonObj.SetActive (true);
			WatchingButtonObj.SetActive (true);

			int remaining = 0;
			// Individual tournaments read attempts from the PvP table and all others from the GvG
			// table. final_flg equal to 0 marks the first entry to the finals.
			if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Individual
				|| PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.IndividualFinal)
			{
				yield return CommonApi.OPvPGetAffTable(dst =>
					{
						remaining = dst.possTimes;
						isFirstFinalFlag = dst.final_flg == 0;
					}, PvInSessionEle.tournament_no);
			}
			else
			{
				yield return CommonApi.OGvGGetAffTable(dst =>
					{
						remaining = dst.possTimes;
						isFirstFinalFlag = dst.final_flg == 0;
					}, PvInSessionEle.tournament_no);
			}
			RemainingLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3360), remaining);

			// With no attempts left, the match button stays visible but its collider is off and it
			// is greyed out.
			if (remaining <= 0) {
				MatchingButtonObj.GetComponent<Collider> ().enabled = false;
				MatchingButtonBack.color = OFF_BUTTON_COLOR;
				MatchingButtonLabel.color = OFF_BUTTON_LABEL_COLOR;
			} else {
				MatchingButtonObj.GetComponent<Collider> ().enabled = true;
				MatchingButtonBack.color = Color.white;
				MatchingButtonLabel.color = Color.white;
			}

		}
		else
		{
			MatchingButtonObj.SetActive (false);
			WatchingButtonObj.SetActive (false);
			RemainingLabel.text = StringTable.GetStringTable ((StringTable.TableData)3361) + "\n" + String.Format(StringTable.GetStringTable ((StringTable.TableData)3362),
				PvInSessionRule.game_start_time, PvInSessionRule.game_end_time);
		}

		int myRank = 0;
		yield return OfficialPvMenuManager.GetMyTeamRank(rank =>
			{
				myRank = rank;
			}, myTeamData, true, PvInSessionEle);
		// A rank of 0 or less is shown as "-".
		RankLabel.text = myRank > 0 ? myRank.ToString() : "-";

		if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild
			|| PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GuildFinal)
		{
			// For guild tournaments, myTeamData is replaced with fresh data before the team name,
			// leader and member count are shown.
			yield return OfficialPvMenuManager.GetGuildTeamInfo (data =>
				{
					myTeamData = data;
					RightTitleLabel.text = myTeamData.team_name;
					LeaderLabel.text = myTeamData.leader_name;
					MemberLabel.text = myTeamData.member_num.ToString();
				}, myTeamData);
		}

		CommonUtilBase.DeleteConnectDialog ();

		// The connect dialog is removed before this notice so that it does not sit under the OK
		// window. The server is told after the player confirms.
		if (isFirstFinalFlag)
		{
			string mainText = StringTable.GetStringTable ((StringTable.TableData)3363);
			string subText = string.Empty;
			// Only the Individual type gets the first sub text. IndividualFinal and the guild
			// types get the second one.
			if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Individual)
			{
				subText = StringTable.GetStringTable ((StringTable.TableData)3364);
			}
			else
			{
				subText = StringTable.GetStringTable ((StringTable.TableData)3365);
			}

			OkWindowExec.Create(o_res =>
				{
					CommonApi.OPvPFinalFirst(s_res =>
						{
							// 結果は見ない
						}, PvInSessionEle.tournament_no);
				}, mainText, subText);
		}
	}

	protected override IEnumerator OnClickTask( GameObject component )
	{
		switch(component.name)
		{
		case "MatchingButton":
			{
				gameObject.SetActive(false);
				OfficialPvMatchingWindow.Create((res) => 
					{
						if(res == GameConstants.WindowResult.OK)
						{
							result(GameConstants.WindowResult.OK);
							Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, PvInSessionEle, PvInSessionRule, myTeamData.team_no, 
						OfficialPvMenuManager.OfficialPvState.FinalSelection);
			}
			break;
		case "WatchingButton":
			{
				gameObject.SetActive(false);
				OfficialPvWatchingMenuWindow.Create((res) => 
					{
						if(res == GameConstants.WindowResult.OK)
						{
							result(GameConstants.WindowResult.OK);
							Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, PvInSessionEle, PvInSessionRule, myTeamData);
			}
			break;
		case "RuleButton":
			{
				gameObject.SetActive(false);
				OfficialPvScheduleWindow.Create((res) => 
					{
						gameObject.SetActive(true);
					}, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true));
			}
			break;
		case "RankingButton":
			{
				gameObject.SetActive(false);
				OfficialPvRankingMenu.Create((res) => 
					{
						gameObject.SetActive(true);
					}, PvInSessionEle, myTeamData.team_no);
			}
			break;
		case "TeamDetailButton":
			{
				gameObject.SetActive(false);
				OfficialPvTeamInfoWindow.Create((res) => 
					{
						if(res == GameConstants.WindowResult.OK)
						{
							result(GameConstants.WindowResult.OK);
							Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, myTeamData, PvInSessionEle);
			}
			break;
		case "CloseButton":
			{
				result(GameConstants.WindowResult.CLOSE);
				Destroy (gameObject);
			}
			break;
		}

		yield return null;
	}
}
