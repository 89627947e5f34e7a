/*
 * The members of the dungeon room the player is in, read from the server, with the player's
 * friends (the list the caller fetched) marked. Close or the back key answer Close through the
 * callback and destroy the window; the dungeon waits until it is gone.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class RoomMemberListExec : UiPanelControl
{
	public const string kResourcePath = "ui/DungeonController/RoomMemberListWindow";

	[SerializeField]
	UILabel m_MemberLabel;
	[SerializeField]
	GameObject m_CloseButton;

	Action<GameConstants.WindowResult> m_Result;
	FriendInfo[] m_Friends = new FriendInfo[0];

	public static RoomMemberListExec Create(Action<GameConstants.WindowResult> result, FriendInfo[] friends)
	{
		RoomMemberListExec window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<RoomMemberListExec>();
		window.m_Result = result;
		window.m_Friends = friends ?? new FriendInfo[0];
		window.StartCoroutine(window.MemberTask());
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_CloseButton);
	}

	IEnumerator MemberTask()
	{
		PvpRoomPalyerInfo[] players = null;
		yield return CommonApi.PvpGetRoomPlayerDetailStart(res => players = res);
		StringBuilder text = new StringBuilder();
		foreach (PvpRoomPalyerInfo player in players ?? new PvpRoomPalyerInfo[0])
		{
			bool is_friend = Array.Exists(m_Friends, friend => friend.inCharaName == player.name);
			text.Append(is_friend ? "* " : string.Empty).Append(player.name).Append(" Lv").Append(player.base_lv).Append('\n');
		}
		m_MemberLabel.text = text.ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_CloseButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
		}
	}
}
