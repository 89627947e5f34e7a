/*
 * One tech battle room's detail from the room list: its members and comment. Join reserves a place in the
 * room and enters its map (the tech battle screen closes: BACK); when the server refuses, it says so and
 * stays. Back or the back key answer BACK through BackFunc (set by the list after Create) and the Create
 * callback, and destroy the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRoomDetailMenu : UiPanelControl
{
	public const string kResourcePath = "ui/TechBattle/TechBattleRoomDetailMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_JoinButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;
	PvpRoomInfo m_Room;
	bool m_IsTask;

	/// <summary>戻る時の処理（一覧が設定する）</summary>
	public Action<GameConstants.WindowResult> BackFunc { get; set; }

	public static TechBattleRoomDetailMenu Create(Action<GameConstants.WindowResult> result, PvpRoomInfo room)
	{
		TechBattleRoomDetailMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TechBattleRoomDetailMenu>();
		window.m_Result = result;
		window.m_Room = room;
		window.m_InfoLabel.text = room.current_join + "/" + room.maximum_join + " " + room.comment;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_JoinButton);
		SetBackButton(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (!m_IsTask && component == m_JoinButton)
		{
			StartCoroutine(JoinTask());
		}
		base.OnChildClick(component);
	}

	public override void OnBackKey()
	{
		if (m_IsTask)
		{
			return;
		}
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK); } if (BackFunc != null) { BackFunc(GameConstants.WindowResult.BACK); }
	}

	/// <summary>部屋に予約して、そのマップに入る</summary>
	IEnumerator JoinTask()
	{
		m_IsTask = true;
		ServerApiResult result = ServerApiResult.Fail;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpReserveStart(res => result = res, m_Room.room_uid);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.Success)
		{
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
			CommonApi.PvpEnterMap(m_Room.room_uid);
			m_IsTask = false;
			OnBackKey();
			yield break;
		}
		OkWindowExec okw = OkWindowExec.Create(res => { },
			StringTable.GetStringTable(StringTable.TableData.GENERAL_WINDOW_TITLE),
			StringTable.GetStringTable(StringTable.TableData.COMMUNICATION_ERROR));
		while (okw)
		{
			yield return null;
		}
		m_IsTask = false;
	}
}
