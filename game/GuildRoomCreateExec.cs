/*
 * The guild NPC's guild room creation page. Opening it asks the server whether the guild's room is
 * open (the notice notify_guild_room_open marks it open); the create button asks the server to open
 * it. Create, back or the back key answer Back (the NPC menu shows again) and destroy the page.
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
	[SerializeField]
	GameObject m_CreateButton;

	Action<GuildManager.Result> m_Result;

	public static GuildRoomCreateExec Create(Action<GuildManager.Result> result)
	{
		GuildRoomCreateExec window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<GuildRoomCreateExec>();
		window.m_Result = result;
		window.m_InfoLabel.text = string.Empty;
		CommonApi.GuildRoomOpenCheck();
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_CreateButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_CreateButton)
		{
			CommonApi.GuildRoomOpenStart();
			OnBackKey();
		}
		else if (component == m_BackButton)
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
