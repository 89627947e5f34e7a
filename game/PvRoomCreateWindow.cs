/*
 * The PvP room lobby's room creation: the room's name, comment and password and its numbers
 * (players, time limit, wait time, level range). Create makes the room on the server and returns
 * to the list, where it is now shown, and the count to its start begins (PvStartTimer); when the
 * server refuses the room, it says so. Back or the back key return without making one. Init
 * tells it whether the room is a count battle room; the room plays on the map of the lobby's first
 * rule (its NPC's shop).
 */
using System.Collections;
using System.Collections.Generic;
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
		List<PvRuleElement> rules = GlobalResources.GLOBAL_RESOURCES.pvRuleData.findShopNoList(PvRoomWindowManager.inst.NPCShopNo);
		if (rules.Count > 0)
		{
			m_MapNo = rules[0].map_no;
		}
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
		ServerApiResult result = ServerApiResult.Fail;
		long roomUid = 0L;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpMakeRoomStart(res => result = res, m_MapNo, m_MaximumJoin, m_TimeLimitSec, m_WaitTimeSec, m_CommentInput.text, m_PasswordInput.text,
			default(FieldVsRule), 0, manager.NPCShopNo, 1, max_lv, true, PvRuleElement.TeamType.eALL, m_CountMode, 0, 0, m_NameInput.text);
		if (result == ServerApiResult.Success)
		{
			yield return CommonApi.PvpListRoomStart((uid, rooms) => roomUid = uid);
		}
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		if (roomUid == 0L)
		{
			OkWindowExec okw = OkWindowExec.Create(res => { }, manager.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_COMP_TITLE], manager.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_FAIL_MSG]);
			while (okw)
			{
				yield return null;
			}
			yield break;
		}
		manager.TimeManagerCreate(m_WaitTimeSec, roomUid);
		manager.OpenSearchWindow_SetCountMode(m_CountMode ? PvRoomSearchWindow.COUNT_MODE.COUNT : PvRoomSearchWindow.COUNT_MODE.NORMAL);
	}
}
