/*
 * The guild status pane of the guild menu: the guild's name, level and message. It is hidden until
 * the guild information opens it (InitInfo reads the player's guild from the server; GuildLv is its
 * level and isLeader whether the player leads it). Its buttons open the menu's level-up conditions
 * (LvUpInfoButton) and the guild styles (StyleButton), which come back to it, or go back to the
 * guild information (BackButton).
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

	protected override void Awake()
	{
		base.Awake();
		CommonUtilBase.SetActiveRecursively(gameObject, false);
	}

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

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		GuildMenuExec menu = GuildManager.m_inst.guildMenu;
		switch (component.name)
		{
			case "LvUpInfoButton":
				CommonUtilBase.SetActiveRecursively(menu.guildLvUpInfo.gameObject, true);
				menu.guildLvUpInfo.StartCoroutine(menu.guildLvUpInfo.InitInfo());
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				break;
			case "StyleButton":
				GuildStyleStatusInfo[] status = null;
				yield return CommonApi.GuildStyleListStart(styles => status = styles.status_infoS);
				CommonUtilBase.SetActiveRecursively(menu.guildStyleListDetail.gameObject, true);
				menu.guildStyleListDetail.InitInfo(null, status);
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				break;
			case "BackButton":
				CommonUtilBase.SetActiveRecursively(menu.guildInfo.gameObject, true);
				menu.guildInfo.StartCoroutine(menu.guildInfo.BulletinBoardInfoUpdate());
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				break;
		}
	}

	public override void OnBackKey()
	{
		StartCoroutine(OnClickTask(transform.Find("BackButton").gameObject));
	}
}
