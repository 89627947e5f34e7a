/*
 * Check before starting a party recruitment: the comment, the number wanted and the level and
 * inspection ranges. Recruit sends the recruitment to all channels (the same request the quick
 * recruitment sends), refreshes the party, and answers true; back or the back key answer false.
 * The answer goes to the callback and the window destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class PartyJoinCheckWindow : UiPanelControl
{
	public const string kResourcePath = "ui/PartyWindow/PartyJoinCheckWindow";

	[SerializeField]
	UILabel m_CommentLabel;
	[SerializeField]
	UILabel m_ConditionLabel;
	[SerializeField]
	GameObject m_RecruitButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<bool> m_Result;
	string m_Comment;
	int m_Amount;
	int m_MinLv;
	int m_MaxLv;
	int m_MinInspection;
	int m_MaxInspection;
	string m_Password;
	int m_FilterNum;
	int[] m_FeatureNo;
	bool m_IsTask;

	public static PartyJoinCheckWindow Create(Action<bool> result, string comment, int amount, int min_lv, int max_lv, int min_inspection, int max_inspection, string password, int filter_num, int[] feature_no)
	{
		PartyJoinCheckWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<PartyJoinCheckWindow>();
		window.m_Result = result;
		window.m_Comment = comment;
		window.m_Amount = amount;
		window.m_MinLv = min_lv;
		window.m_MaxLv = max_lv;
		window.m_MinInspection = min_inspection;
		window.m_MaxInspection = max_inspection;
		window.m_Password = password;
		window.m_FilterNum = filter_num;
		window.m_FeatureNo = feature_no;
		window.m_CommentLabel.text = comment;
		window.m_ConditionLabel.text = amount + " Lv" + min_lv + "-" + max_lv;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_RecruitButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_RecruitButton)
		{
			StartCoroutine(RecruitTask());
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

	IEnumerator RecruitTask()
	{
		m_IsTask = true;
		CommonUtilBase.CreateConnectDialog();
		NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(true, m_Amount, m_MinLv, m_MaxLv, m_Comment, m_Password, m_MinInspection, m_MaxInspection, m_FilterNum, m_FeatureNo), true);
		yield return null;
		yield return CommonApi.GetPartyMemberListStart(new Action<PartyMemberInfo[], PartyMemberInfo, bool>((infos, leader, is_area) =>
		{
			PartyManager.inst.SetPartyInfo(infos, leader, is_area);
		}), false);
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		End(true);
	}

	void End(bool recruited)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(recruited);
		}
	}
}
