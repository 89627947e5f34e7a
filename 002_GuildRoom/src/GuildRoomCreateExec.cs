/*
 * The guild NPC's guild room creation page. Back or the back key answer Back (the NPC menu shows
 * again) and destroy the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildRoomCreateExec : UiPanelControl
{
	public const string kResourcePath = "ui/GuildWindow/GuildRoomCreateWindow";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GuildManager.Result> m_Result;

	public static GuildRoomCreateExec Create(Action<GuildManager.Result> result)
	{
		GuildRoomCreateExec window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<GuildRoomCreateExec>();
		window.m_Result = result;
		window.m_InfoLabel.text = string.Empty;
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
		if (m_Result != null) { m_Result(GuildManager.Result.Back); }
	}
}
