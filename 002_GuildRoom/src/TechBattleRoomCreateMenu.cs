/*
 * The tech battle menu opened from the room list, for making a room (Create) or for the rankings
 * (Ranking, this week's). Back or the back key answer BACK_MENU (the room list
 * shows again) and destroy the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRoomCreateMenu : UiPanelControl
{
	public const string kResourcePath = "ui/TechBattle/TechBattleRoomCreateMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	public enum MenuMode
	{
		Create,
		Ranking,
	}

	public enum RankingMode
	{
		Now,
	}

	Action<GameConstants.WindowResult> m_Result;

	public static TechBattleRoomCreateMenu Create(Action<GameConstants.WindowResult> result, MenuMode mode, RankingMode ranking_mode = RankingMode.Now)
	{
		TechBattleRoomCreateMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TechBattleRoomCreateMenu>();
		window.m_Result = result;
		window.m_InfoLabel.text = mode == MenuMode.Ranking ? ranking_mode.ToString() : mode.ToString();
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
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK_MENU); }
	}
}
