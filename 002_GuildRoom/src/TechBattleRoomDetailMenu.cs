/*
 * One tech battle room's detail from the room list: its members and comment. Back or the back key
 * answer BACK through BackFunc (set by the list after Create) and the Create callback, and destroy
 * the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRoomDetailMenu : UiPanelControl
{
	public const string kResourcePath = "ui/TechBattle/TechBattleRoomDetailMenu";

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;

	/// <summary>戻る時の処理（一覧が設定する）</summary>
	public Action<GameConstants.WindowResult> BackFunc { get; set; }

	public static TechBattleRoomDetailMenu Create(Action<GameConstants.WindowResult> result, PvpRoomInfo room)
	{
		TechBattleRoomDetailMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TechBattleRoomDetailMenu>();
		window.m_Result = result;
		window.m_InfoLabel.text = room.current_join + "/" + room.maximum_join + " " + room.comment;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK); } if (BackFunc != null) { BackFunc(GameConstants.WindowResult.BACK); }
	}
}
