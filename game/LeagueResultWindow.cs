/*
 * A player's league results, opened from a profile. Back or the back key close it and run the
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueResultWindow : UiPanelControl
{
	public const string kResourcePath = "ui/FriendWindow/LeagueResultWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action m_OnClose;

	public static LeagueResultWindow Create(Action on_close, int player_no, string player_name)
	{
		LeagueResultWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<LeagueResultWindow>();
		window.m_OnClose = on_close;
		window.m_InfoLabel.text = player_name;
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
		if (m_OnClose != null) { m_OnClose(); }
	}
}
