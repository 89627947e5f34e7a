/*
 * The PvP room lobby's room list: Init asks the server for the open rooms (all team types; in
 * count mode the count-battle rooms) and lists them, one button per room made by CreateBar's
 * list root, each with its name and members. A tap on a room opens its detail for joining (one's own room's for
 * cancelling; a room with a password first asks for it); create opens the room creation (in the
 * current count mode), close or the back key leave the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvRoomSearchWindow : UiPanelControl
{
	public enum COUNT_MODE
	{
		NORMAL,
		COUNT,
	}

	[SerializeField]
	UIGrid m_BarRoot;
	[SerializeField]
	GameObject m_CreateButton;
	[SerializeField]
	GameObject m_CloseButton;

	readonly Dictionary<GameObject, PvpRoomInfo> m_Bars = new Dictionary<GameObject, PvpRoomInfo>();
	COUNT_MODE m_CountMode = COUNT_MODE.NORMAL;
	/// <summary>The room the player has reserved (0: none), as the list gives it.</summary>
	long m_ReservedUid;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_CreateButton);
		AddRedirectComponentToChild(m_CloseButton);
	}

	/// <summary>部屋のバーを並べる場所を空にする</summary>
	public void CreateBar()
	{
		foreach (GameObject bar in m_Bars.Keys)
		{
			Destroy(bar);
		}
		m_Bars.Clear();
	}

	public IEnumerator Init()
	{
		return Init(m_CountMode);
	}

	public IEnumerator Init(COUNT_MODE mode)
	{
		m_CountMode = mode;
		PvpRoomInfo[] rooms = null;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpListRoomStart((uid, infos) => { m_ReservedUid = uid; rooms = infos; }, 0, PvRuleElement.TeamType.eALL, mode == COUNT_MODE.COUNT);
		CommonUtilBase.DeleteConnectDialog();
		CreateBar();
		if (rooms == null)
		{
			yield break;
		}
		foreach (PvpRoomInfo room in rooms)
		{
			GameObject bar = new GameObject("Room" + room.room_uid);
			bar.transform.parent = m_BarRoot.transform;
			bar.transform.localScale = Vector3.one;
			bar.AddComponent<UILabel>().text = room.room_name + " " + room.current_join + "/" + room.maximum_join + " " + room.comment;
			bar.AddComponent<BoxCollider>();
			AddRedirectComponentToChild(bar);
			m_Bars.Add(bar, room);
		}
		m_BarRoot.repositionNow = true;
	}

	public override void OnChildClick(GameObject component)
	{
		PvRoomWindowManager manager = PvRoomWindowManager.inst;
		if (manager == null)
		{
			return;
		}
		PvpRoomInfo room;
		if (m_Bars.TryGetValue(component, out room))
		{
			// one's own room is cancelled from its detail; another's with a password asks for it first
			if (room.room_uid == m_ReservedUid)
			{
				manager.OpenDetailWindow(PvRoomDetailWindow.Mode.Remove, room.room_uid);
			}
			else if (room.has_password)
			{
				manager.OpenPassInputWindow(room);
			}
			else
			{
				manager.OpenDetailWindow(PvRoomDetailWindow.Mode.Join, room.room_uid);
			}
		}
		else if (component == m_CreateButton)
		{
			manager.OpenCreateWindow(m_CountMode == COUNT_MODE.COUNT);
		}
		else if (component == m_CloseButton)
		{
			manager.Close();
		}
	}

	public override void OnBackKey()
	{
		if (PvRoomWindowManager.inst != null)
		{
			PvRoomWindowManager.inst.Close();
		}
	}
}
