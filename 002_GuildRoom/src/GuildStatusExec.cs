/*
 * The guild status pane of the guild menu: the guild's name, level and message. InitInfo reads
 * the player's guild from the server; GuildLv is its level and isLeader whether the player leads
 * it.
 */
using System.Collections;
using UnityEngine;

public class GuildStatusExec : UiPanelControl
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_LevelLabel;
	[SerializeField]
	UILabel m_MessageLabel;

	public GuildInfo Info { get; private set; }
	public int GuildLv { get { return Info.lv; } }
	public bool isLeader { get; private set; }

	public IEnumerator InitInfo()
	{
		GuildInfo info = default(GuildInfo);
		yield return CommonApi.GetGuildInfoStart((guild, members) => info = guild);
		Info = info;
		isLeader = PlayerController.inst != null && PlayerController.inst.playerStatus != null && info.leader_no == PlayerController.inst.playerStatus.charaNo;
		m_NameLabel.text = info.name;
		m_LevelLabel.text = "Lv" + info.lv;
		m_MessageLabel.text = info.message;
	}
}
