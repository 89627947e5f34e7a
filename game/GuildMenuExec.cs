/*
 * Serves as the root of the guild menu. Start fetches guild info, and if leader_no is not positive
 * it treats the guild as dismissed, shows a notice and destroys itself. Otherwise it creates five
 * guild windows and hides the main UI. Other windows read and overwrite the shared guild, member,
 * friend and permission fields here. AllDelete restores the main UI and destroys those windows and
 * this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMenuExec : MonoBehaviour
{
	public GuildInfoExec guildInfo;
	public GuildStatusExec guildStatus;
	public GuildLevelUpInfoExec guildLvUpInfo;
	public GuildLevelUpExec guildLvUp;
	public GuildStyleListDetail guildStyleListDetail;

	/// <summary>
	/// GuildMemberInfoExec.InfoUpdate overwrites this and m_member_infos when it refreshes.
	/// </summary>
	public GuildInfo m_guildInfo;
	public bool m_masterFlag;
	public GuildMemberInfo[] m_member_infos;

	/// <summary>
	/// 副団長権限があるかどうか
	/// </summary>
	public bool m_subMasterFlag;

	/// <summary>
	/// 副団長の人数
	/// </summary>
	public int m_subMasterCount;


	public FriendInfo[] m_friendInfo;

	IEnumerator Start()
	{
		CommonUtil.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member)=>{
			m_guildInfo = info;
			m_member_infos = member;
		}, 0, true);
		CommonUtil.DeleteConnectDialog();

		//-------------
		// 解散している
		//-------------
		if (m_guildInfo.leader_no <= 0)
		{
			// The main UI stays hidden until the notice is dismissed, and its callback shows it
			// again.
			OkWindowExec.Create((bool res) => {
				UIManager.MainUIVisible = true;
			}, StringTable.GetStringTable(StringTable.TableData.GST_GUILD_DISMISSED_LINE1), StringTable.GetStringTable(StringTable.TableData.GST_GUILD_DISMISSED_LINE2));
			DestroyImmediate(this.gameObject);
			UIManager.MainUIVisible = false;
			yield break;
		}
		yield return null;
		guildInfo = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildInfoWindow").GetComponent<GuildInfoExec>();
		guildStatus = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildStatusWindow").GetComponent<GuildStatusExec>();
		guildLvUpInfo = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildLevelUpInfoWindow").GetComponent<GuildLevelUpInfoExec>();
		guildLvUp = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildLevelUpWindow").GetComponent<GuildLevelUpExec>();
		guildStyleListDetail = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildStyleListDetailWindow").GetComponent<GuildStyleListDetail>();

		UIManager.MainUIVisible = false;
	}

	/// <summary>
	/// Expects Start to have created all five windows, since each one is dereferenced without a
	/// check.
	/// </summary>
	public void AllDelete()
	{
		UIManager.MainUIVisible = true;

		DestroyImmediate(guildInfo.gameObject);
		DestroyImmediate(guildStatus.gameObject);
		DestroyImmediate(guildLvUpInfo.gameObject);
		DestroyImmediate(guildLvUp.gameObject);
		DestroyImmediate(guildStyleListDetail.gameObject);

		DestroyImmediate(this.gameObject);
	}
}
