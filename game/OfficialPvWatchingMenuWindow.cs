/*
 * The official PvP menu while a tournament is in session and the player has no match to play:
 * the tournament, its rule, the player's team (if any) and the number of battles going on, which
 * it reads from the server. Back answers Back (the caller's menu shows again), close or the back
 * key answer Cancel; the window then destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class OfficialPvWatchingMenuWindow : UiPanelControl
{
	public const string kResourcePath = "ui/OfficialPvWindow/OfficialPvWatchingMenuWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_RuleLabel;
	[SerializeField]
	UILabel m_TeamLabel;
	[SerializeField]
	UILabel m_BattleCountLabel;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	GameObject m_CloseButton;

	Action<GameConstants.WindowResult> m_Result;

	public static OfficialPvWatchingMenuWindow Create(Action<GameConstants.WindowResult> result, OfficialPvElement element, OfficialPvRulesElement rule, OfficialPvpTeamdata? team)
	{
		OfficialPvWatchingMenuWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<OfficialPvWatchingMenuWindow>();
		window.m_Result = result;
		window.m_TitleLabel.text = element != null ? element.tournament_name : string.Empty;
		window.m_RuleLabel.text = rule != null ? rule.description : string.Empty;
		window.m_TeamLabel.text = team.HasValue ? team.Value.leader_name : string.Empty;
		if (element != null)
		{
			window.StartCoroutine(window.BattleCountTask(element.tournament_no));
		}
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_CloseButton);
	}

	IEnumerator BattleCountTask(int tournament_no)
	{
		yield return CommonApi.OTPvPGetNextBattleInfoOutSide(list => m_BattleCountLabel.text = (list != null ? list.Length : 0).ToString(), tournament_no);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			End(GameConstants.WindowResult.Back);
		}
		else if (component == m_CloseButton)
		{
			End(GameConstants.WindowResult.Cancel);
		}
	}

	public override void OnBackKey()
	{
		End(GameConstants.WindowResult.Cancel);
	}

	void End(GameConstants.WindowResult result)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(result);
		}
	}
}
