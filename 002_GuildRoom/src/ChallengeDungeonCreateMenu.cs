/*
 * The room creation page of a challenge dungeon: the dungeon, marked when a campaign is on. Back
 * or the back key answer Back (the dungeon list shows again) and destroy the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonCreateMenu : UiPanelControl
{
	public const string kResourcePath = "ui/ChallengeDungeon/ChallengeDungeonCreateMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static ChallengeDungeonCreateMenu Create(Action<GameConstants.WindowResult> result, ChallengeDungeonElement element, RoutineCampaignElement campaign)
	{
		ChallengeDungeonCreateMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ChallengeDungeonCreateMenu>();
		window.m_Result = result;
		window.m_InfoLabel.text = element != null ? element.dungeon_name + (campaign != null ? " *" : string.Empty) : string.Empty;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.Back); }
	}
}
