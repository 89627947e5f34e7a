/*
 * The tech battle menu opened from the room list, for making a room (Create) or for the rankings
 * (Ranking, this week's). Create shows the battles that the character's level allows (TechnicalBattleData;
 * the next button steps through them) and makes a room of the shown one on its field, which it enters at once
 * (the tech battle screen closes: BACK); when the server refuses the room, it says so and stays. Back or the
 * back key answer BACK_MENU (the room list shows again) and destroy the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TechBattleRoomCreateMenu : UiPanelControl
{
	public const string kResourcePath = "ui/TechBattle/TechBattleRoomCreateMenu";

	/// <summary>部屋の定員・制限時間・募集時間（秒）</summary>
	const int MAXIMUM_JOIN = 4;
	const int TIME_LIMIT_SEC = 300;
	const int WAIT_TIME_SEC = 600;

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_CreateButton;
	[SerializeField]
	GameObject m_NextButton;
	[SerializeField]
	GameObject m_BackButton;

	public enum MenuMode
	{
		Create,
		Ranking,
	}

	public enum RankingMode
	{
		Now,
	}

	Action<GameConstants.WindowResult> m_Result;
	MenuMode m_Mode;
	List<TechnicalBattleElement> m_Battles = new List<TechnicalBattleElement>();
	int m_Index;
	bool m_IsTask;

	public static TechBattleRoomCreateMenu Create(Action<GameConstants.WindowResult> result, MenuMode mode, RankingMode ranking_mode = RankingMode.Now)
	{
		TechBattleRoomCreateMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TechBattleRoomCreateMenu>();
		window.m_Result = result;
		window.m_Mode = mode;
		if (mode == MenuMode.Create)
		{
			int level = PlayerController.inst.playerStatus.level;
			window.m_Battles = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.elements.Where(e => e.lv_limit <= level).ToList();
			window.ShowBattle();
		}
		else
		{
			window.m_InfoLabel.text = ranking_mode.ToString();
		}
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_CreateButton);
		AddRedirectComponentToChild(m_NextButton);
		SetBackButton(m_BackButton);
	}

	void ShowBattle()
	{
		m_InfoLabel.text = m_Battles.Count > 0 ? m_Battles[m_Index].mission_no + " Lv" + m_Battles[m_Index].lv_limit : string.Empty;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_CreateButton && m_Mode == MenuMode.Create && m_Battles.Count > 0)
		{
			StartCoroutine(CreateTask(m_Battles[m_Index]));
		}
		else if (component == m_NextButton && m_Battles.Count > 0)
		{
			m_Index = (m_Index + 1) % m_Battles.Count;
			ShowBattle();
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
		if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK_MENU); }
	}

	/// <summary>部屋を作って、そのマップに入る</summary>
	IEnumerator CreateTask(TechnicalBattleElement battle)
	{
		m_IsTask = true;
		ServerApiResult result = ServerApiResult.Fail;
		long roomUid = 0L;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.TechnicalBattleMakeRoomStart(res => result = res, battle.field_no, MAXIMUM_JOIN, TIME_LIMIT_SEC, WAIT_TIME_SEC,
			string.Empty, string.Empty, battle.mission_no, battle.lv_limit, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), false, false,
			0, ReincarnationUtilBase.GetReincarnationCountMax(), 0);
		if (result == ServerApiResult.Success)
		{
			yield return CommonApi.TechnicalBattleListRoomStart((uid, rooms) => roomUid = uid, (int)PvpRoomSerchOrganizeType.RECRUIT);
		}
		CommonUtilBase.DeleteConnectDialog();
		m_IsTask = false;
		if (roomUid != 0L)
		{
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
			CommonApi.PvpEnterMap(roomUid);
			Destroy(gameObject);
			if (m_Result != null) { m_Result(GameConstants.WindowResult.BACK); }
			yield break;
		}
		m_IsTask = true;
		OkWindowExec okw = OkWindowExec.Create(res => { },
			StringTable.GetStringTable(StringTable.TABLE_NO_PVP.ROOM_CREATE),
			StringTable.GetStringTable(StringTable.TableData.COMMUNICATION_ERROR));
		while (okw)
		{
			yield return null;
		}
		m_IsTask = false;
	}
}
