/*
 * Runs the client side of a user raid map as a PvState machine built on
 * DungeonControllerSuperClass. Create builds the single controller, picks its first state from the
 * room's wait time, and starts the countdown. Each StateExec override handles one state. Create
 * waits out a display time, Waiting counts down with damage annulled and a start button, Playing
 * shows the remaining time, End places a return portal and, after a clear, a reward NPC, and
 * ExitWait counts down and then leaves to the reception map. ResponseNotify turns server
 * notifications into the Playing and End states.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using PvState = PvController.PvState;

public class UserRaidMapController : DungeonControllerSuperClass
{
	/// <summary>
	/// Set by both Create and Awake. Create returns early while an instance exists, so only one
	/// controller is built at a time.
	/// </summary>
	private static UserRaidMapController s_instance;

	/// <summary>
	/// Makes EndStateExec start the EndState coroutine only once, however many times the End state
	/// is run.
	/// </summary>
	private bool m_endStateStart;

	/// <summary>
	/// Set by ResponseNotify just before switching to End. EndState reads it to decide whether to
	/// spawn the reward NPC.
	/// </summary>
	private bool m_clear;

	/// <summary>
	/// Seconds given to the ExitWait countdown. The auto-return message shows this divided by 60,
	/// so 600 shows as 10.
	/// </summary>
	private readonly float EXIT_WAIT_TIME = 600f;

	public override RoomType roomType => RoomType.UserRaid;

	protected override bool isMemberDisp => false;

	public override bool enableNameColorChange => false;

	public override bool isWatching => false;

	public override byte returnEntranceNo => 1;

	public static UserRaidMapController instance => s_instance;

	public static IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
	{
		if ((Object)instance != (Object)null)
		{
			yield break;
		}
		PvpRoomDetailInfo _detailInfo = _roomDetailInfo;
		GameObject _go = new GameObject("UserRaidMapController");
		UserRaidMapController _controller = _go.AddComponent<UserRaidMapController>();
		// AddComponent on an active object runs Awake at once, and Awake already stores the
		// instance. This assignment repeats it.
		s_instance = _controller;
		if ((Object)_controller == (Object)null)
		{
			yield break;
		}

		// A positive wait time asks the server to force-start: success goes to Stundby, failure
		// goes back to Create. A wait time of zero or less goes straight to Playing.
		if (_detailInfo.waitTime_sec > 0)
		{
			ServerApiResult result = ServerApiResult.FAILED;
			// Yielding the API coroutine waits for it to finish. If the callback never runs,
			// result stays FAILED.
			yield return CommonApi.PvpForceStart(delegate(ServerApiResult dst)
			{
				result = dst;
			});
			if (result == ServerApiResult.SUCCESS)
			{
				instance.state = PvState.Stundby;
			}else{
				instance.state = PvState.Create;
			}

		}else{
			instance.state = PvState.Playing;
		}

		instance.ParticipantListSet(_detailInfo);
		instance.SetCountTime(Time.unscaledTime, _detailInfo.waitTime_sec);
		instance.RoomInfoUpdate(_detailInfo);
	}

	protected override void Awake()
	{
		base.Awake();
		s_instance = this;
	}

	protected override void Update()
	{
		base.Update();
	}

	private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
	{
		// The local player is removed and added again so it ends up last, and the authority is the
		// first entry. Example: [A, me, B] becomes [A, B, me] with authority A. A solo player
		// becomes its own authority.
		foreach (PvpRoomPalyerInfo playerInfo in _roomDetailInfo.playerInfoS)
		{
			participantList.Add(playerInfo.character_no);
		}
		int playerNo = PlayerController.inst.fieldPlayer.playerNo;
		participantList.Remove(playerNo);
		participantList.Add(playerNo);
		authorityPlayer = participantList[0];
	}

	protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
	{
		base.RoomInfoUpdate(_info);
		// While waiting, a room update restarts the wait countdown from now and recreates the
		// start button. While playing, it resets the limit with now plus the wait time as the
		// first argument.
		if (state == PvState.Waiting)
		{
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
			StartButtonCreate();
		}else if (state == PvState.Playing)
		{
			//limit time change
			SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
		}
	}

	protected override void CreateStateExec()
	{
		// Stays in Create until DISP_TIME seconds have passed since dispTime, then moves to
		// Waiting and shows an exit button.
		if (Time.unscaledTime > dispTime + DISP_TIME)
		{
			dispTime = 0f;
			state = PvState.Waiting;
			CreateExitButton();
		}
	}

	protected override void WaitingStateExec()
	{
		// Damage is annulled for the whole wait. PlayingStateExec turns it back off.
		if (!NetManager.inst.isDamageAnnul)
		{
			NetManager.inst.isDamageAnnul = true;
		}
		if (!createdExitButton && !PlayerController.inst.isDead)
		{
			CreateExitButton();
		}
		// A missing count object means the countdown UI has not been built or was deleted, so it
		// is rebuilt together with the start button.
		if ((Object)countObj == (Object)null)
		{
			CountUICreate();
			StartButtonCreate();
		}
		int countTime = GetCountTime();
		// Waiting leaves only once the count goes below zero, so 0 is still shown. ExitWait uses
		// <= 0 instead.
		if (countTime < 0)
		{
			CountUIDelete();
			state = PvState.Stundby;
		}
		else if ((Object)countLabel != (Object)null)
		{
			countLabel.text = GetCountTimeMinutesText(countTime, false);
		}
	}

	protected override void StundbyStateExec()
	{
		CountUIDelete();
	}

	protected override void PlayingStateExec()
	{
		if ((Object)startButton != (Object)null)
		{
			// Any start button left over from Waiting is removed as soon as play runs.
			Object.Destroy(startButton);
		}
		if (NetManager.inst.isDamageAnnul)
		{
			NetManager.inst.isDamageAnnul = false;
		}
		if (!createdExitButton && !PlayerController.inst.isDead)
		{
			CreateExitButton();
		}
		if ((Object)countObj == (Object)null)
		{
			CountUICreate();
		}
		int countTime = GetCountTime();
		countLabel.text = GetCountDayHoursTimeText(countTime);
	}

	protected override void EndStateExec()
	{
		if (!m_endStateStart)
		{
			m_endStateStart = true;
			StartCoroutine(EndState());
		}
	}

	protected override void ExitWaitStateExec()
	{
		if ((Object)countObj == (Object)null)
		{
			CountUICreate();
		}
		int countTime = GetCountTime();
		// State is set to Non before ExitExec, so the map change is requested once and this
		// handler does not run again.
		if (countTime <= 0)
		{
			CountUIDelete();
			state = PvState.Non;
			ExitExec();
		}
		else if ((Object)countLabel != (Object)null)
		{
			countLabel.text = GetCountTimeMinutesText(countTime, false);
		}
	}

	public override void ResponseNotify(PvpNotifyType _type)
	{
		// On GAME_START, the full duration is counted from now, and the attack collision managers
		// of the local player, the game system and every other player are disposed.
		if (_type == PvpNotifyType.GAME_START)
		{
			state = PvState.Playing;
			CountUICreate();
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
			PlayerController.inst.attackCollisionManager.Dispose();
			GameSystem.inst.attackCollisionManager.Dispose();
			foreach (FieldPlayerController opcController in OPCManager.inst)
			{
				opcController.attackCollisionManager.Dispose();
			}
		}
		else if (_type == PvpNotifyType.PVE_CLEAR)
		{
			// Clear and fail both end the raid. The flag only decides whether EndState spawns the
			// reward NPC.
			m_clear = true;
			state = PvState.End;
		}
		else if (_type == PvpNotifyType.PVE_FAIL)
		{
			m_clear = false;
			state = PvState.End;
		}
	}

	protected override IEnumerator StartButtonExec(System.Action<bool> _res)
	{
		GameObject startWindow = GuildManager.CreateYesNoWindow(delegate(bool isYes)
		{
			_res(isYes);
		}, StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_OK), StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_RAID_START), GameConstants.UI_ROOT_PATH);
		// Polls the yes/no window each frame and destroys it once the countdown object is gone, so
		// the start prompt does not outlive the wait.
		while ((bool)startWindow)
		{
			if (!countObj)
			{
				Object.DestroyImmediate(startWindow);
				break;
			}
			yield return null;
		}
	}

	protected override IEnumerator ExitButtonExec(System.Action<bool> _res)
	{
		GameObject exitWindow = GuildManager.CreateYesNoWindow(delegate(bool isYes)
		{
			_res(isYes);
		}, StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_EXIT), StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_QUEST_EXIT), GameConstants.UI_ROOT_PATH);
		while ((bool)exitWindow)
		{
			// Same as the start prompt, but the exit prompt is kept in Stundby even when no
			// countdown exists.
			if (!countObj && state != PvState.Stundby)
			{
				Object.DestroyImmediate(exitWindow);
				break;
			}
			yield return null;
		}
	}

	protected override void ExitExec()
	{
		UserRaidUtil.ChangeMapUserRaidReception(myRoomDetailInfo);
	}

	private void CreateExitButton()
	{
		UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.XME_UI_DUNGEON_GIVEUP_TEXT));
	}

	private IEnumerator EndState()
	{
		// Removes the give-up button, then adds a portal at the raid's portal position that
		// returns to the last entered field through returnEntranceNo.
		if (createdExitButton)
		{
			UIManager.DestroyExitButton();
		}
		UserRaidElement _element = GlobalResources.GLOBAL_RESOURCES.userRaidData.find(myRoomDetailInfo.raid_id);
		SceneManager.portalManager.AddNewMapQuestPortal(_element.portal_pos, NetManager.inst.LastEnteredFieldNo, returnEntranceNo);
		if (m_clear)
		{
			// The reward NPC number is the first value of a constant-table entry, parsed as an
			// int.
			int npc_no = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_REWARD_NPC_NO).value[0]);
			NPCElement element = GlobalResources.GLOBAL_RESOURCES.npcData.find(npc_no);
			if (element != null)
			{
				element.directionY = _element.reward_rot;
				CommonUtilBase.StartCoroutine(SceneManager.npcManager.AddNPCTask(delegate(FieldPlayerController rewardNpc)
				{
					// The spawned NPC is placed at the raid's reward position, and the room's
					// any_master_id is stored on it.
					rewardNpc.transform.position = new Vector3(_element.reward_pos.x, _element.reward_pos.y, _element.reward_pos.z);
					rewardNpc.userRaidUID = myRoomDetailInfo.any_master_id;
				}, element));
			}
		}
		// Announces the automatic return, then counts EXIT_WAIT_TIME seconds from now in ExitWait.
		UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.XME_UI_DUNGEON_AUTO_RETURN), EXIT_WAIT_TIME / 60f), true);
		base.SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);
		state = PvState.ExitWait;
		yield break;
	}
}
