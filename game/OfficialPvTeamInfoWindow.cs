/*
 * The player's team in an official PvP tournament: its name, leader, number of members and
 * score. Back or the back key answer Back through the callback and destroy the window.
 */
using System;
using UnityEngine;

public class OfficialPvTeamInfoWindow : UiPanelControl
{
	public const string kResourcePath = "ui/OfficialPvWindow/OfficialPvTeamInfoWindow";

	[SerializeField]
	UILabel m_TeamNameLabel;
	[SerializeField]
	UILabel m_LeaderLabel;
	[SerializeField]
	UILabel m_MemberLabel;
	[SerializeField]
	UILabel m_ScoreLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static OfficialPvTeamInfoWindow Create(Action<GameConstants.WindowResult> result, OfficialPvpTeamdata? team, OfficialPvElement element)
	{
		OfficialPvTeamInfoWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<OfficialPvTeamInfoWindow>();
		window.m_Result = result;
		OfficialPvpTeamdata data = team ?? default(OfficialPvpTeamdata);
		window.m_TeamNameLabel.text = data.team_name;
		window.m_LeaderLabel.text = data.leader_name;
		window.m_MemberLabel.text = data.member_num.ToString();
		window.m_ScoreLabel.text = data.score + data.final_score + "BP";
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
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Back);
		}
	}
}
