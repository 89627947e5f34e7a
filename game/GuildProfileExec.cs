/*
 * A guild member's detail from the member list: name, level and job. Profile shows the player's
 * profile. With the rights of a guild master (or sub-master), expel removes the member; a master
 * can also make the member sub-master or take that back. After such a change the answer is
 * Update; back or the back key answer Back, close answers Close. The answer goes to the callback
 * and the window destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuildProfileExec : UiPanelControl
{
	public const string kResourcePath = "ui/GuildWindow/GuildProfileWindow";

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_ProfileButton;
	[SerializeField]
	GameObject m_ExpelButton;
	[SerializeField]
	GameObject m_SubLeaderButton;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	GameObject m_CloseButton;

	Action<GuildManager.Result> m_Result;
	GuildMemberInfo m_Member;
	bool m_IsTask;

	public static GuildProfileExec Create(Action<GuildManager.Result> result, bool is_master, bool is_sub_master, GuildMemberInfo member)
	{
		GuildProfileExec window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<GuildProfileExec>();
		window.m_Result = result;
		window.m_Member = member;
		window.m_NameLabel.text = member.name;
		window.m_InfoLabel.text = "Lv" + member.lv + " " + GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(member.job_no);
		window.m_ExpelButton.SetActive(is_master || is_sub_master);
		window.m_SubLeaderButton.SetActive(is_master);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (GameObject button in new GameObject[] { m_ProfileButton, m_ExpelButton, m_SubLeaderButton, m_BackButton, m_CloseButton })
		{
			AddRedirectComponentToChild(button);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_ProfileButton)
		{
			gameObject.SetActive(false);
			FriendProfileExec.Create(res => { if (this != null) { gameObject.SetActive(true); } }, m_Member.charactor_no);
		}
		else if (component == m_ExpelButton)
		{
			StartCoroutine(ChangeTask(CommonApi.RemoveGuildMemberStart(res => { }, m_Member.charactor_no, string.Empty)));
		}
		else if (component == m_SubLeaderButton)
		{
			StartCoroutine(ChangeTask(CommonApi.GuildSetSubLeader(res => { }, m_Member.charactor_no, m_Member.sub_leader_flg != 0 ? 0 : 1)));
		}
		else if (component == m_BackButton)
		{
			End(GuildManager.Result.Back);
		}
		else if (component == m_CloseButton)
		{
			End(GuildManager.Result.Close);
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask)
		{
			End(GuildManager.Result.Back);
		}
	}

	IEnumerator ChangeTask(Coroutine request)
	{
		m_IsTask = true;
		CommonUtilBase.CreateConnectDialog();
		yield return request;
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		End(GuildManager.Result.Update);
	}

	void End(GuildManager.Result result)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(result);
		}
	}
}
