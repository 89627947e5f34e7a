/*
 * The tech battle ranking rewards of a course and type. Back or the back key answer BACK_MENU (the
 * room list shows again) and destroy the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRankRewardSelectMenu : UiPanelControl
{
	public const string kResourcePath = "ui/TechBattle/TechBattleRankRewardSelectMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	public static TechBattleRankRewardSelectMenu Create(Action<GameConstants.WindowResult> result, TechnicalBattleElement.Course course, TechnicalBattleElement.Type type)
	{
		TechBattleRankRewardSelectMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TechBattleRankRewardSelectMenu>();
		window.m_Result = result;
		window.m_InfoLabel.text = course + " " + type;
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
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK_MENU); }
	}
}
