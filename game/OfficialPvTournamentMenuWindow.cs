/*
 * The official PvP tournament page of the player's team: the team and its next match round. Back
 * or the back key answer Back and destroy the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvTournamentMenuWindow : UiPanelControl
{
	public const string kResourcePath = "ui/OfficialPvWindow/OfficialPvTournamentMenuWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static OfficialPvTournamentMenuWindow Create(Action<GameConstants.WindowResult> result, OfficialPvpTeamdata team, OfficialPvElement element, TournamentData tournament)
	{
		OfficialPvTournamentMenuWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<OfficialPvTournamentMenuWindow>();
		window.m_Result = result;
		window.m_InfoLabel.text = team.team_name + " " + (element != null ? element.tournament_name : string.Empty) + " " + tournament.round_no;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetBackButton(m_BackButton);
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.Back); }
	}
}
