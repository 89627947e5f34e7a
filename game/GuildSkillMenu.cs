/*
 * The guild's skills, opened from the guild information. Back or the back key close it and answer
 * the callback (Close). GetGuildSkillLevel gives the level of a guild skill type; the guild
 * information the client holds carries no learned skills, so every type reads as level 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildSkillMenu : UiPanelControl
{
	public const string kResourcePath = "ui/GuildWindow/GuildSkillMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GuildManager.Result> m_Result;

	/// <summary>ギルドスキルのレベル（未習得は 0）</summary>
	public static int GetGuildSkillLevel(GuildInfo guild, int skill_type)
	{
		return 0;
	}

	public static GuildSkillMenu Create(Action<GuildManager.Result> result)
	{
		GuildSkillMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<GuildSkillMenu>();
		window.m_Result = result;
		window.m_InfoLabel.text = string.Empty;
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
		if (m_Result != null) { m_Result(GuildManager.Result.Close); }
	}
}
