/*
 * The room creation page of a challenge dungeon: the dungeon, marked when a campaign is on. Create
 * makes a room of the dungeon for a party (the player in it) and enters its map; without the
 * dungeon's key item, or when the server refuses the room, it says so and stays. Back or the back
 * key answer Back (the dungeon list shows again) and destroy the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonCreateMenu : UiPanelControl
{
	public const string kResourcePath = "ui/ChallengeDungeon/ChallengeDungeonCreateMenu";

	/// <summary>部屋の募集時間（秒）</summary>
	const int WAIT_TIME_SEC = 300;

	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	GameObject m_CreateButton;
	[SerializeField]
	GameObject m_BackButton;

	Action<GameConstants.WindowResult> m_Result;
	ChallengeDungeonElement m_Element;
	RoutineCampaignElement m_Campaign;
	bool m_IsTask;

	public static ChallengeDungeonCreateMenu Create(Action<GameConstants.WindowResult> result, ChallengeDungeonElement element, RoutineCampaignElement campaign)
	{
		ChallengeDungeonCreateMenu window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ChallengeDungeonCreateMenu>();
		window.m_Result = result;
		window.m_Element = element;
		window.m_Campaign = campaign;
		window.m_InfoLabel.text = element != null ? element.dungeon_name + (campaign != null ? " *" : string.Empty) : string.Empty;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_CreateButton);
		SetBackButton(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (!m_IsTask && component == m_CreateButton)
		{
			StartCoroutine(CreateTask());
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
		if (m_Result != null) { m_Result(GameConstants.WindowResult.Back); }
	}

	/// <summary>部屋を作って、そのマップに入る</summary>
	IEnumerator CreateTask()
	{
		m_IsTask = true;
		bool hasKey = false;
		yield return ChallengeDungeonMenuManager.inst.CheckHaveKeyItem(res => hasKey = res, m_Element, true);
		if (!hasKey)
		{
			m_IsTask = false;
			yield break;
		}
		MapApiResult result = MapApiResult.Failed;
		long roomUid = 0L;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.ChallengeMakeRoomStart(res => result = res, DungeonControllerSuperClass.PARTY_MAX_JOIN_MEMBER, (int)m_Element.limit_time, WAIT_TIME_SEC,
			"0", string.Empty, FieldVsRule.DUNGEON, 0, m_Element.mission_no, 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_Campaign != null ? m_Campaign.id : 0);
		if (result == 0)
		{
			yield return CommonApi.ChallengeListRoomStart((uid, rooms) => roomUid = uid, PvpRoomSerchOrganizeType.RECRUIT);
		}
		CommonUtilBase.DeleteConnectDialog();
		if (roomUid != 0L)
		{
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
			CommonApi.PvpEnterMap(roomUid);
			m_IsTask = false;
			OnBackKey();
			yield break;
		}
		OkWindowExec okw = OkWindowExec.Create(res => { },
			StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CONFIRM),
			StringTable.GetStringTable(StringTable.TableData.COMMUNICATION_ERROR));
		while (okw)
		{
			yield return null;
		}
		m_IsTask = false;
	}
}
