/*
 * The official PvP page while the player's team waits in its match room: the tournament, its rule
 * and the room. Back or the back key answer Back and destroy the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvParticipationMenuWindow : UiPanelControl
{
	public const string kResourcePath = "ui/OfficialPvWindow/OfficialPvParticipationMenuWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static OfficialPvParticipationMenuWindow Create(Action<GameConstants.WindowResult> result, OfficialPvElement element, OfficialPvRulesElement rule, PvpRoomInfo room, bool is_leader)
	{
		OfficialPvParticipationMenuWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<OfficialPvParticipationMenuWindow>();
		window.m_Result = result;
		window.m_InfoLabel.text = (element != null ? element.tournament_name : string.Empty) + " " + (rule != null ? rule.description : string.Empty) + " " + room.current_join + "/" + room.maximum_join;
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
