/*
 * The PvP room lobby's password entry for a room that has one (Init: the room). OK compares the typed
 * password with the room's, as a party's is compared (CommonApi.PartyApplicateTask): a right one opens the
 * room's detail for joining, a wrong one is refused and may be typed again. The back key returns to the list.
 * The lobby keeps it hidden until needed.
 */
using System.Collections;
using UnityEngine;

public class PvRoomPassInputWindow : UiPanelControl
{
	[SerializeField]
	UIInput m_PasswordInput;
	[SerializeField]
	GameObject m_OkButton;

	PvpRoomInfo m_Room;
	bool m_IsTask;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
	}

	public void Init(PvpRoomInfo room)
	{
		m_Room = room;
		m_PasswordInput.text = string.Empty;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_OkButton && !m_IsTask && PvRoomWindowManager.inst != null)
		{
			if (m_PasswordInput.text == m_Room.password)
			{
				PvRoomWindowManager.inst.OpenDetailWindow(PvRoomDetailWindow.Mode.Join, m_Room.room_uid);
			}
			else
			{
				StartCoroutine(RefuseTask());
			}
		}
	}

	IEnumerator RefuseTask()
	{
		m_IsTask = true;
		PvRoomWindowManager manager = PvRoomWindowManager.inst;
		OkWindowExec okw = OkWindowExec.Create(res => { }, manager.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.DETD_FILED_IN_TITILE], manager.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.DETD_PASS_FAIL_MSG]);
		while (okw)
		{
			yield return null;
		}
		m_PasswordInput.text = string.Empty;
		m_IsTask = false;
	}

	public override void OnBackKey()
	{
		if (!m_IsTask && PvRoomWindowManager.inst != null)
		{
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}
}
