/*
 * The schedule of an official PvP tournament: its qualifying, final selection and tournament
 * periods, with the current stage marked. Back or the back key answer Back through the callback
 * and destroy the window.
 */
using System;
using UnityEngine;

public class OfficialPvScheduleWindow : UiPanelControl
{
	public const string kResourcePath = "ui/OfficialPvWindow/OfficialPvScheduleWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_ScheduleLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static OfficialPvScheduleWindow Create(Action<GameConstants.WindowResult> result, OfficialPvElement element, OfficialPvMenuManager.OfficialPvState state)
	{
		OfficialPvScheduleWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<OfficialPvScheduleWindow>();
		window.m_Result = result;
		window.m_TitleLabel.text = element.tournament_name;
		window.m_ScheduleLabel.text =
			Line(state == OfficialPvMenuManager.OfficialPvState.Qualifying, element.qualifying_start_date, element.qualifying_end_date) +
			Line(state == OfficialPvMenuManager.OfficialPvState.FinalSelection, element.finalselection_start_date, element.finalselection_end_date) +
			Line(false, element.tournament_start_date, element.tournament_end_date);
		return window;
	}

	static string Line(bool now, DateTime start, DateTime end)
	{
		return (now ? "> " : "  ") + start.ToString("yyyy/MM/dd HH:mm") + " - " + end.ToString("yyyy/MM/dd HH:mm") + "\n";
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
