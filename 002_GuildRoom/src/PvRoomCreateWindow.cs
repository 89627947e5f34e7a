/*
 * The PvP room lobby's room creation: the room's name, comment and password and its numbers
 * (players, time limit, wait time, level range). Create makes the room on the server and returns
 * to the list, where it is now shown; back or the back key return without making one. Init
 * tells it whether the room is a count battle room.
 */
using System.Collections;
using UnityEngine;

public class PvRoomCreateWindow : UiPanelControl
{
	[SerializeField]
	UIInput m_NameInput;
	[SerializeField]
	UIInput m_CommentInput;
	[SerializeField]
	UIInput m_PasswordInput;
	[SerializeField]
	int m_MapNo = 0;
	[SerializeField]
	int m_MaximumJoin = 2;
	[SerializeField]
	int m_TimeLimitSec = 300;
	[SerializeField]
	int m_WaitTimeSec = 60;
	[SerializeField]
	GameObject m_CreateButton;
	[SerializeField]
	GameObject m_BackButton;

	bool m_CountMode;
	bool m_IsTask;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_CreateButton);
		AddRedirectComponentToChild(m_BackButton);
	}

	public void Init(bool count_mode)
	{
		m_CountMode = count_mode;
		m_NameInput.text = string.Empty;
		m_CommentInput.text = string.Empty;
		m_PasswordInput.text = string.Empty;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask || PvRoomWindowManager.inst == null)
		{
			return;
		}
		if (component == m_CreateButton)
		{
			StartCoroutine(CreateTask());
		}
		else if (component == m_BackButton)
		{
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask && PvRoomWindowManager.inst != null)
		{
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}

	IEnumerator CreateTask()
	{
		m_IsTask = true;
		PvRoomWindowManager manager = PvRoomWindowManager.inst;
		int max_lv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpMakeRoomStart(res => { }, m_MapNo, m_MaximumJoin, m_TimeLimitSec, m_WaitTimeSec, m_CommentInput.text, m_PasswordInput.text,
			default(FieldVsRule), 0, manager.NPCShopNo, 1, max_lv, true, PvRuleElement.TeamType.eALL, m_CountMode, 0, 0, m_NameInput.text);
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		manager.OpenSearchWindow_SetCountMode(m_CountMode ? PvRoomSearchWindow.COUNT_MODE.COUNT : PvRoomSearchWindow.COUNT_MODE.NORMAL);
	}
}
