/*
 * Check before applying to a recruiting party: the recruitment (leader, comment, number wanted,
 * level range). Apply asks to join it (CommonApi.PartyApplicateStart, which confirms once more)
 * and answers true; back or the back key answer false. The answer goes to the callback and the
 * window destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class PartyJoinCheckWithMemberWindow : UiPanelControl
{
	public const string kResourcePath = "ui/PartyWindow/PartyJoinCheckWithMemberWindow";

	[SerializeField]
	UILabel m_LeaderLabel;
	[SerializeField]
	UILabel m_CommentLabel;
	[SerializeField]
	UILabel m_ConditionLabel;
	[SerializeField]
	GameObject m_ApplyButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<bool> m_Result;
	PartyAcceptInfo m_Info;
	bool m_IsTask;

	public static PartyJoinCheckWithMemberWindow Create(Action<bool> result, PartyAcceptInfo info)
	{
		PartyJoinCheckWithMemberWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<PartyJoinCheckWithMemberWindow>();
		window.m_Result = result;
		window.m_Info = info;
		window.m_LeaderLabel.text = info.leader_name;
		window.m_CommentLabel.text = info.comment;
		window.m_ConditionLabel.text = info.amount + " Lv" + info.minLv + "-" + info.maxLv;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_ApplyButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_ApplyButton)
		{
			StartCoroutine(ApplyTask());
		}
		else if (component == m_BackButton)
		{
			End(false);
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask)
		{
			End(false);
		}
	}

	IEnumerator ApplyTask()
	{
		m_IsTask = true;
		yield return CommonApi.PartyApplicateStart(m_Info);
		m_IsTask = false;
		End(true);
	}

	void End(bool applied)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(applied);
		}
	}
}
