/*
 * Drives a group room's lifecycle as a per-frame state machine. Update polls the server for room
 * details every ten seconds and passes them to RoomInfoUpdate, which compares the old and new
 * player lists to post join and leave messages. It then calls a virtual per-state hook that
 * subclasses override. The count panels and the auto, start and member buttons are created lazily,
 * once each, only while the main count panel exists, and are registered with the main UI. On boss
 * stages the music is faded down at start and restored by ExitStart before ExitExec requests a map
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Designer;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public abstract class DungeonControllerSuperClass : MonoBehaviour
{
	public enum RoomType
	{
		None = 0,
		Challenge = 1,
		Defense = 2,
		Evolution = 3,
		OfficialPv = 4,
		PvGv = 5,
		QuestMap = 6,
		QuestWorldBoss = 7,
		TechBattle = 8,
		TowerAttack = 9,
		UserRaid = 10,
	}

	public const string CountPanelPath = "UGUI/DungeonController/CountPanel";

	public const string CountPanel2ndPath = "UGUI/DungeonController/CountPanel2nd";

	public const int MAX_WAIT_TIME = 600;

	public const int MAX_PLAY_TIME = 3600;

	public const int SINGLE_MAX_JOIN_MEMBER = 1;

	public const int PARTY_MAX_JOIN_MEMBER = 6;

	public const int GUILD_MAX_JOIN_MEMBER = 20;

	/// <summary>
	/// Current lifecycle state. Update dispatches on it every frame and passes it to each stage
	/// effect together with the raw countdown.
	/// </summary>
	protected PvController.PvState state;

	protected PvpRoomDetailInfo myRoomDetailInfo;

	/// <summary>
	/// Player list from before the latest poll; while it is null, the join and leave checks are
	/// skipped.
	/// </summary>
	protected PvpRoomPalyerInfo[] beforeRoomPlayerInfoS;

	/// <summary>
	/// Unscaled time at which the countdown began; GetCountTimeRaw measures elapsed time from here.
	/// </summary>
	protected float countStartTime;

	/// <summary>
	/// Countdown length in seconds, counted from countStartTime.
	/// </summary>
	private float countEndTime;

	private UGUI.DungeonController.CountPanel countPanel { get; set; }

	protected virtual GameObject countObj
	{
		get
		{
			// Yields null when no panel exists, so the create methods can use it both as an
			// "already created" test and as a "count panel required" test.
			return (!countPanel) ? null : countPanel.gameObject;
		}
	}

	protected virtual Text countLabel
	{
		get
		{
			return this.countPanel.countLabel;
		}
	}

	private UGUI.DungeonController.CountPanel countPanel2nd { get; set; }

	protected virtual GameObject count2ndObj
	{
		get
		{
			return (!countPanel2nd) ? null : countPanel2nd.gameObject;
		}
	}

	protected virtual Text count2ndLabel
	{
		get
		{
			return (!countPanel2nd) ? null : countPanel2nd.countLabel;
		}
	}

	protected bool createdExitButton
	{
		get
		{
			return UIManager.existExitButton;
		}
	}

	protected GameObject autoButton;

	protected GameObject startButton;

	protected float dispTime;

	/// <summary>
	/// Character numbers of non-neutral players seen joining, in join order. When a player leaves,
	/// the first remaining entry becomes authorityPlayer.
	/// </summary>
	protected List<int> participantList;

	protected int authorityPlayer;

	protected PvpStageEffect[] stageEffects;

	protected bool m_isBossStage = false;

	protected GameObject m_bossWarningObj = null;
	/// <summary>
	/// Length of the boss warning, added to the countdown so the timer does not run down while the
	/// warning plays; it stays zero on non-boss stages.
	/// </summary>
	protected float m_bossWarningTime = 0.0f;

	/// <summary>
	/// Music volume rate captured before the boss fade-down; ExitStart fades back to it and the
	/// warning UI is handed it.
	/// </summary>
	protected float bgmInitVolumeRate = 1;

	protected GameObject memberCountButton { get; set; }

	protected Text memberLabel { get; set; }

	protected string memberLabelText
	{
		// Ignored while no member label exists, so callers need not check for the member button.
		set
		{
			if (memberLabel)
			{
				this.memberLabel.text = value;
			}
		}
	}

	protected GameObject startEffect { get; set; }

	protected GameObject finishEffect { get; set; }

	public GameObject StartButtonObj { get { return startButton; } }
	public int AuthorityPlayer { get { return authorityPlayer; } }

	public PvController.PvState GetState()
	{
		return this.state;
	}

	/// <summary>
	/// Removes the count panels and the auto button, then destroys this controller. Destroy is
	/// deferred to the end of the frame, so the object is also deactivated to stop its callbacks at
	/// once.
	/// </summary>
	public virtual void Delete()
	{
		this.CountUIDelete();
		this.Count2ndUIDelete();
		if (this.autoButton != null)
		{
			UnityEngine.Object.DestroyImmediate(this.autoButton, true);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		base.gameObject.SetActive(false);
	}

	protected readonly string BACKGROUND_SPRITE_NAME = "windowFrameBlack";

	protected readonly float DISP_TIME = 5f;

	protected readonly float RESULT_DISP_TIME = 30f;

	protected readonly float RESULTDISP_WAIT_TIME = 4f;

	/// <summary>
	/// Time of the last room poll. Starting from file time zero makes the gap to now exceed ten
	/// seconds, so the first Update polls at once.
	/// </summary>
	protected DateTime prevInfoTime = DateTime.FromFileTime(0L);

	/// <summary>
	/// Format string for the creation notice; {0} receives the remaining time as minutes:seconds.
	/// Subclasses may preset it, otherwise a string-table notice is used.
	/// </summary>
	protected string waitMsg = string.Empty;

	/// <summary>
	/// Registers this object as the game's dungeon controller and resets the boss fields. Stage
	/// effects are collected only once, here, so effects that appear later never receive state
	/// updates. The boss flag comes from the field data of the current channel field.
	/// </summary>
	protected virtual void Awake()
	{
		this.participantList = new List<int>();
		GameSystem.inst.dungeonController = this;
		UIManager.pvpPanelActive = true;
		m_isBossStage = false;
		m_bossWarningTime = 0.0f;
		bgmInitVolumeRate = 1;
		ShortCutManager.m_inst.SetNormalMode();
		this.stageEffects = FindObjectsOfType<PvpStageEffect>();
		FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
		if (fieldElement != null)
		{
			m_isBossStage = fieldElement.is_boss_stage;
		}
	}

	protected virtual void Start()
	{
		// A newly created room announces how long remains; a room entered mid-play shows the
		// battle-start UI at once.
		if (this.state == PvController.PvState.Create)
		{
			waitMsg = string.IsNullOrEmpty(waitMsg) ? StringTable.GetStringTable((StringTable.TableData)StringTable.NoticeData.NOTICE_00018) : waitMsg;
			InformTextWindow.ShowText(string.Format(waitMsg, GetCountTimeMinutesText(GetCountTime())), true);
		}
		else if (this.state == PvController.PvState.Playing)
		{
			this.BattleStartUICreate();
		}
		dispTime = Time.unscaledTime;
		// The music is cut only before play starts. The target is the current rate times the
		// configured cut rate, faded over the configured time; both default to 0.5. For example, a
		// rate of 1.0 and a cut of 0.5 fades to 0.5.
		if (m_isBossStage)
		{
			if (state == PvController.PvState.Create || state == PvController.PvState.Waiting)
			{
				if (SoundManager.inst)
				{
					bgmInitVolumeRate = SoundManager.inst.volumeRate;
					ConstElement fadeVolumeRate = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BOSS_WARNING_BGM_VOLUME_CUT_RATE);
					float TargetVolume = fadeVolumeRate != null ? float.Parse(fadeVolumeRate.value[0], CultureInfo.InvariantCulture)
						: 0.5f;

					ConstElement fadeVolumeTime = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BOSS_WARNING_BGM_VOLUME_FADE_TIME);
					float fadeTime = fadeVolumeTime != null ? float.Parse(fadeVolumeTime.value[0], CultureInfo.InvariantCulture)
						: 0.5f;

					StartCoroutine(FadeBGMTask(false, bgmInitVolumeRate * TargetVolume, fadeTime));
				}
			}
		}
	}


	protected virtual void Update()
	{
		// Once logged out, the controller removes itself and skips the rest of the frame.
		if (!NetManager.inst.isLogin)
		{
			Delete();
			return;
		}
		if (this.state != PvController.PvState.Non && this.state != PvController.PvState.End)
		{
			DateTime now = DateTime.Now;
			// Wall-clock throttle of ten seconds between polls; RoomInfoUpdate also refreshes
			// prevInfoTime.
			if (now - this.prevInfoTime >= TimeSpan.FromSeconds(10.0))
			{
				this.prevInfoTime = now;
				CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? dst)
				{
					if (dst != null)
					{
						this.RoomInfoUpdate(dst.Value);
					}
					// Runs even when the reply is null, using the stored info. The first player in
					// the list is treated as the room owner, and anyone else loses the start
					// button.
					if (this.startButton != null && myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo)
					{
						UnityEngine.Object.DestroyImmediate(this.startButton);
					}
				});
			}
		}
		switch (this.state)
		{
		case PvController.PvState.Create:
			this.CreateStateExec();
			break;
		case PvController.PvState.Waiting:
			this.WaitingStateExec();
			break;
		case PvController.PvState.Stundby:
			this.StundbyStateExec();
			break;
		case PvController.PvState.Playing:
			this.PlayingStateExec();
			break;
		case PvController.PvState.End:
			this.EndStateExec();
			break;
		case PvController.PvState.ExitWait:
			this.ExitWaitStateExec();
			break;
		}
		// The raw value can be negative after expiry and is passed to the effects unclamped.
		int countTimeRaw = this.GetCountTimeRaw();
		foreach (PvpStageEffect pvpStageEffect in this.stageEffects)
		{
			pvpStageEffect.UpdatePvState(this.state, countTimeRaw);
		}
	}

	protected virtual void RoomInfoUpdate(PvpRoomDetailInfo in_info)
	{
		// The previous list must be saved before it is overwritten, so that the entry and exit
		// checks can compare the two.
		this.beforeRoomPlayerInfoS = this.myRoomDetailInfo.playerInfoS;
		this.myRoomDetailInfo = in_info;
		this.MemberEntryCheck();
		this.MemberExitCheck();
		this.prevInfoTime = DateTime.Now;
	}

	protected virtual void CreateStateExec()
	{
	}

	protected virtual void WaitingStateExec()
	{
	}

	protected virtual void StundbyStateExec()
	{
	}

	protected virtual void PlayingStateExec()
	{
	}

	protected virtual void EndStateExec()
	{
	}

	/// <summary>
	/// By default, falls straight through to Non, which also stops the room polling in Update.
	/// </summary>
	protected virtual void ExitWaitStateExec()
	{
		this.state = PvController.PvState.Non;
	}

	protected virtual void CountUICreate()
	{
		if ((bool)this.countObj)
		{
			return;
		}
		this.countPanel = UGUI.UIUtil.CreateUI<UGUI.DungeonController.CountPanel>("UGUI/DungeonController/CountPanel", null);
		UIManager.inst.mainUI.RegistPvpPanel(this.countPanel.gameObject);
	}

	protected virtual void CountUIDelete()
	{
		if ((bool)this.countObj)
		{
			UnityEngine.Object.Destroy(this.countObj);
			this.countPanel = null;
		}
	}

	/// <summary>
	/// The second panel is created only while the main one exists.
	/// </summary>
	protected virtual void Count2ndUICreate()
	{
		if (!this.countObj || (bool)this.count2ndObj)
		{
			return;
		}
		this.countPanel2nd = UGUI.UIUtil.CreateUI<UGUI.DungeonController.CountPanel>("UGUI/DungeonController/CountPanel2nd", null);
		UIManager.inst.mainUI.RegistPvpPanel(this.countPanel2nd.gameObject);
	}

	protected virtual void Count2ndUIDelete()
	{
		if ((bool)this.count2ndObj)
		{
			UnityEngine.Object.Destroy(this.count2ndObj);
			this.countPanel2nd = null;
		}
	}

	/// <summary>
	/// Places the button to the right of the count panel by anchoring it at the panel's width. It
	/// shares the autoButton field with AutoHuntButtonCreate, so at most one of the two buttons
	/// exists.
	/// </summary>
	protected virtual void AutoButtonCreate()
	{
		if (!this.countObj || (bool)this.autoButton)
		{
			return;
		}
		this.autoButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/AutoGuideButtonInDungeon", null);
		UIManager.inst.mainUI.RegistPvpPanel(this.autoButton);
		this.autoButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0f);
	}

	protected virtual void AutoHuntButtonCreate()
	{
		if (!this.countObj || (bool)this.autoButton)
		{
			return;
		}
		this.autoButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/AutoHuntButton", null);
		UIManager.inst.mainUI.RegistPvpPanel(this.autoButton);
		this.autoButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0f);
	}

	/// <summary>
	/// Only the first player in the room list, the owner, gets a start button; clicking it goes
	/// through StartButtonClickTask.
	/// </summary>
	protected virtual void StartButtonCreate()
	{
		if (!this.countObj || (bool)this.startButton || myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo)
		{
			return;
		}
		this.startButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/GameStartButton", null);
		UIManager.inst.mainUI.RegistPvpPanel(this.startButton);
		this.startButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0f);
		this.startButton.GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
		this.startButton.GetComponentInChildren<Text>().text = StringTable.GetStringTable((StringTable.TableData)StringTable.MissionData.MISSION_00043);
	}

	/// <summary>
	/// The field is left set, but Unity treats a destroyed object as null, so StartButtonCreate can
	/// recreate the button after the destroy completes.
	/// </summary>
	protected virtual void StartButtonDelete()
	{
		if (this.startButton != null)
		{
			UnityEngine.Object.Destroy(this.startButton);
		}
	}

	/// <summary>
	/// On boss stages the warning UI is shown, and its total time extends the countdown through
	/// m_bossWarningTime. Otherwise a one-second start effect is shown, and it is skipped while a
	/// previous one is still alive.
	/// </summary>
	protected void BattleStartUICreate()
	{
		if (m_isBossStage)
		{
			m_bossWarningObj = WarningUICreate();
			m_bossWarningTime = m_bossWarningObj.GetComponent<BossWarningController>().totalTime;
		}
		else
		{
			if ((bool)this.startEffect)
			{
				return;
			}
			this.startEffect = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_start", UGUI.CanvasManager.Layer.UI_EFFECT);
			UnityEngine.Object.Destroy(this.startEffect, 1f);
		}
	}

	protected void BattleFinishUICreate()
	{
		if ((bool)this.finishEffect)
		{
			return;
		}
		this.finishEffect = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_finish", UGUI.CanvasManager.Layer.UI_EFFECT);
		UnityEngine.Object.Destroy(this.finishEffect, 1f);
	}

	protected GameObject WarningUICreate()
	{
		GameObject warningUI = CommonApiBase.CreateUi("UI Root (2D)", "ui/BossWarning/BossWarningUI");
		// The warning receives the pre-fade music rate.
		warningUI.GetComponent<BossWarningController>().BgmInitVolumeRate = bgmInitVolumeRate;
		return warningUI;
	}

	/// <summary>
	/// Requires the subclass to enable member display and the count panel to exist.
	/// </summary>
	protected virtual void MemberCountUICreate()
	{
		if (!this.isMemberDisp || !this.countObj || (bool)this.memberCountButton)
		{
			return;
		}
		this.memberCountButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/MemberCount", null);
		this.memberCountButton.GetComponent<Button>().onClick.AddListener(OnMemberButtonClick);
		this.memberLabel = this.memberCountButton.GetComponentInChildren<Text>();
		UIManager.inst.mainUI.RegistPvpPanel(this.memberCountButton);
		this.UpdateMemberCountUI();
	}

	protected virtual void MemberCountUIDelete()
	{
		if ((bool)this.memberCountButton)
		{
			UnityEngine.Object.Destroy(this.memberCountButton);
			this.memberCountButton = null;
		}
	}

	/// <summary>
	/// Shows the player count against the room maximum, for example 3 and 6, through a string-table
	/// format taking the count as {0} and the maximum as {1}. The count is the full list length, so
	/// neutral players are included.
	/// </summary>
	protected virtual void UpdateMemberCountUI()
	{
		if (!this.isMemberDisp)
		{
			return;
		}
		int memberCount = myRoomDetailInfo.playerInfoS.Length;
		int maximum_join = myRoomDetailInfo.maximum_join;
		this.memberLabelText = string.Format(StringTable.GetStringTable((StringTable.TableData)StringTable.UIData.UI_01122), memberCount, maximum_join);
	}

	protected virtual void OnMemberButtonClick()
	{
		StartCoroutine(this.MemberCountButtonExec());
	}

	/// <summary>
	/// Hides the main UI and shows a connect dialog while the friend list loads, then opens the
	/// member list and waits until that window is destroyed before showing the UI again. If the
	/// fetch never calls back, an empty friend array is passed.
	/// </summary>
	private IEnumerator MemberCountButtonExec()
	{
		UIManager.MainUIVisible = false;
		FriendInfo[] firendInfo = new FriendInfo[0];
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.ListingFriend(delegate(FriendInfo[] info)
		{
			firendInfo = info;
		});
		CommonUtilBase.DeleteConnectDialog();
		RoomMemberListExec window = RoomMemberListExec.Create(delegate(GameConstants.WindowResult res)
		{
		}, firendInfo);
		yield return new WaitWhile(() => window != null);
		UIManager.MainUIVisible = true;
	}

	protected virtual void SetCountTime(float startTime, float endTime)
	{
		this.countStartTime = startTime;
		this.countEndTime = endTime;
	}

	protected virtual int GetCountTime()
	{
		int countTime = this.GetCountTimeRaw();
		if (countTime < 0)
		{
			countTime = 0;
		}
		return countTime;
	}

	/// <summary>
	/// Seconds remaining: the end time plus the boss warning, minus the elapsed unscaled time,
	/// truncated toward zero. For example, a start at 100, an end of 60, a warning of 3 and a
	/// current time of 130 give 60 + 3 - 30 = 33. GetCountTime clamps negative values to 0.
	/// </summary>
	protected virtual int GetCountTimeRaw()
	{
		return (int)(this.countEndTime + m_bossWarningTime - (Time.unscaledTime - this.countStartTime));
	}

	/// <summary>
	/// Every non-neutral player in the new list who is absent from the previous list counts as a
	/// join, is appended to participantList and is announced in chat.
	/// </summary>
	protected virtual void MemberEntryCheck()
	{
		if (this.beforeRoomPlayerInfoS == null)
		{
			return;
		}
		foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo in this.myRoomDetailInfo.playerInfoS)
		{
			if (pvpRoomPalyerInfo.team_type == GameConstants.TeamType.Neutral)
			{
				continue;
			}
			bool wasInRoom = false;
			foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo2 in this.beforeRoomPlayerInfoS)
			{
				if (pvpRoomPalyerInfo.character_no == pvpRoomPalyerInfo2.character_no)
				{
					wasInRoom = true;
					break;
				}
			}
			if (!wasInRoom)
			{
				this.participantList.Add(pvpRoomPalyerInfo.character_no);
				this.PlayerAccessLogCreate(pvpRoomPalyerInfo.name, true);
			}
		}
	}

	/// <summary>
	/// Mirrors the entry check: a previous non-neutral player absent from the new list is removed
	/// and announced. If participants remain, authority passes to the earliest joiner; if none
	/// remain, authorityPlayer keeps its old value.
	/// </summary>
	private void MemberExitCheck()
	{
		if (this.beforeRoomPlayerInfoS == null)
		{
			return;
		}
		foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo in this.beforeRoomPlayerInfoS)
		{
			if (pvpRoomPalyerInfo.team_type == GameConstants.TeamType.Neutral)
			{
				continue;
			}
			bool stillInRoom = false;
			foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo2 in this.myRoomDetailInfo.playerInfoS)
			{
				if (pvpRoomPalyerInfo2.character_no == pvpRoomPalyerInfo.character_no)
				{
					stillInRoom = true;
					break;
				}
			}
			if (!stillInRoom)
			{
				this.participantList.Remove(pvpRoomPalyerInfo.character_no);
				if (0 < participantList.Count)
				{
					this.authorityPlayer = participantList[0];
				}
				this.PlayerAccessLogCreate(pvpRoomPalyerInfo.name, false);
			}
		}
	}

	/// <summary>
	/// access true selects the join template and false the leave template; the player name fills
	/// {0}.
	/// </summary>
	protected virtual void PlayerAccessLogCreate(string name, bool access)
	{
		string strAccess = ((!access) ? StringTable.GetStringTable((StringTable.TableData)StringTable.ChatData.CHAT_1091) : StringTable.GetStringTable((StringTable.TableData)StringTable.ChatData.CHAT_1090));
		Chat.AddSystemMessage(string.Format(strAccess, name));
	}

	/// <summary>
	/// The default declines by reporting false, so nothing follows the click. Subclasses override
	/// it to ask the player.
	/// </summary>
	protected virtual IEnumerator StartButtonExec(Action<bool> res)
	{
		res.Invoke(false);
		yield return null;
	}

	protected virtual IEnumerator ExitButtonExec(Action<bool> res)
	{
		res.Invoke(false);
		yield return null;
	}

	/// <summary>
	/// Requests a map change to the configured return entrance of the last entered field, with its
	/// position and angle. When no entrance matches, only the field number is sent.
	/// </summary>
	protected virtual void ExitExec()
	{
		int fieldNo = NetManager.inst.LastEnteredFieldNo;
		FieldEntranceElement entrance = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(fieldNo, this.returnEntranceNo);
		if (entrance != null)
		{
			GameCommandApi.RequestCommand("mapchange", entrance.field_no, entrance.position_x, entrance.position_y, entrance.position_z, entrance.angle);
		}
		else
		{
			GameCommandApi.RequestCommand("mapchange", fieldNo);
		}
	}

	protected void ExitStart()
	{
		this.CountUIDelete();
		this.StartButtonDelete();
		NetManager.inst.isDamageAnnul = false;

		// The fade runs on CommonUtilBase rather than on this component, so it is not stopped when
		// this controller is destroyed. It is started only if the music is still below its pre-cut
		// rate.
		if (m_isBossStage && SoundManager.inst && (bgmInitVolumeRate > SoundManager.inst.volumeRate))
		{
			CommonUtilBase.StartCoroutine(FadeBGMTask(true, bgmInitVolumeRate, 0.1f));
		}
		this.ExitExec();
	}

	/// <summary>
	/// Acts only from Waiting. When the server answers PlayerPvpSingleMemberAlwaysStart, the
	/// countdown UI and start button are removed and the state moves to Stundby. The state is
	/// checked again after the request, because a poll may have changed it meanwhile.
	/// </summary>
	protected IEnumerator PvpForceStart()
	{
		if (this.state == PvController.PvState.Waiting)
		{
			ServerApiResult startResult = ServerApiResult.Success;
			yield return CommonApi.PvpForceStart(delegate(ServerApiResult dst)
			{
				startResult = dst;
			});
			if (startResult == ServerApiResult.PlayerPvpSingleMemberAlwaysStart)
			{
				this.CountUIDelete();
				this.StartButtonDelete();
				if (this.state == PvController.PvState.Waiting)
				{
					this.state = PvController.PvState.Stundby;
				}
			}
		}
		yield break;
	}

	protected virtual void OnStartButtonClick()
	{
		StartCoroutine(StartButtonClickTask());
	}

	/// <summary>
	/// Hides the main UI, asks for confirmation through StartButtonExec, and forces the start only
	/// if it was confirmed and the room is still waiting. The UI is shown again in every case.
	/// </summary>
	private IEnumerator StartButtonClickTask()
	{
		UIManager.MainUIVisible = false;
		bool yesNoFlag = false;
		yield return StartButtonExec(delegate(bool res)
		{
			yesNoFlag = res;
		});
		if (yesNoFlag && this.state == PvController.PvState.Waiting)
		{
			yield return PvpForceStart();
		}
		UIManager.MainUIVisible = true;
	}

	protected void OnExitButtonClick()
	{
		UIManager.MainUIVisible = false;
		StartCoroutine(ExitButtonExec(delegate(bool res)
		{
			// The controller may have been destroyed while the dialog was open, so the check on
			// this comes first. A running auto guide is stopped with an error message before
			// leaving.
			if ((bool)this && res)
			{
				if (PlayerController.inst.autoGuideController.IsRunning)
				{
					PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable((StringTable.TableData)StringTable.ErrorMessage.ERR_05913));
				}
				this.ExitStart();
			}
			else
			{
				UIManager.MainUIVisible = true;
			}
		}));
	}

	/// <summary>
	/// Clears the damage-annul flag however the controller goes away, matching the reset in
	/// ExitStart.
	/// </summary>
	private void OnDestroy()
	{
		NetManager.inst.isDamageAnnul = false;
	}

	public abstract RoomType roomType { get; }

	protected abstract bool isMemberDisp { get; }

	public abstract bool enableNameColorChange { get; }

	public abstract bool isWatching { get; }

	public abstract byte returnEntranceNo { get; }

	public virtual void ResponseNotify(PvpNotifyType in_type)
	{
	}

	public virtual void ReceiveEnemyCountNotify(int _remainingCount, int _maxCount)
	{
	}

	public virtual int GetTeamIndex(GameConstants.TeamType teamType)
	{
		return -1;
	}

	/// <summary>
	/// Takes seconds and formats minutes, seconds and hundredths; hours are dropped. For example,
	/// 75.5 gives "01:15:50".
	/// </summary>
	public static string GetCountTimeText(float in_time)
	{
		if (in_time <= 0f)
		{
			return "--:--:--";
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
		return $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}:{timeSpan.Milliseconds / 10:00}";
	}

	/// <summary>
	/// Takes milliseconds. For example, 75500 becomes 75.5 seconds and gives "01:15:50".
	/// </summary>
	public static string GetCountTimeText(int in_time)
	{
		return GetCountTimeText((float)in_time * 0.001f);
	}

	/// <summary>
	/// With includeHour, hours are folded into the minutes. For example, 3725 gives "62:05" with
	/// hours and "02:05" without them.
	/// </summary>
	public static string GetCountTimeMinutesText(int in_time, bool includeHour = false)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
		return string.Format("{0:00}:{1:00}", ((!includeHour) ? 0 : (timeSpan.Hours * 60)) + timeSpan.Minutes, timeSpan.Seconds);
	}

	public static string GetCountTimeMinutesText2(int in_time)
	{
		if (in_time <= 0f)
		{
			return "--:--";
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
		return $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
	}

	public static string GetCountHoursTimeText(float in_time)
	{
		if (in_time <= 0f)
		{
			return string.Empty;
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
		return $"{timeSpan.Hours:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
	}

	/// <summary>
	/// Days are folded into hours. For example, 90000 gives "25:00:00".
	/// </summary>
	public static string GetCountDayHoursTimeText(float in_time)
	{
		if (in_time <= 0f)
		{
			return string.Empty;
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
		return $"{timeSpan.Days * 24 + timeSpan.Hours:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
	}

	/// <summary>
	/// Moves volumeRate linearly from its current value to end over time seconds of scaled time, so
	/// it pauses while the time scale is zero. It stops once end is reached. For example, fading
	/// down from 1.0 to 0.5 over 0.5 seconds gives 0.75 after 0.25 seconds.
	/// </summary>
	private IEnumerator FadeBGMTask(bool fadeIn, float end, float time)
	{
		float rate = 0;
		float startTime = Time.time;
		float startRate = SoundManager.inst.volumeRate;
		if (fadeIn)
		{
			float diff = end - startRate;
			while (true)
			{
				rate = Mathf.Clamp01((Time.time - startTime) / time);
				SoundManager.inst.volumeRate = startRate + diff * rate;
				if (SoundManager.inst.volumeRate >= end)
				{
					break;
				}
				yield return null;
			}
		}
		else
		{
			float diff = startRate - end;
			while (true)
			{
				rate = Mathf.Clamp01((Time.time - startTime) / time);
				SoundManager.inst.volumeRate = startRate - diff * rate;
				if (SoundManager.inst.volumeRate <= end)
				{
					break;
				}
				yield return null;
			}
		}
	}
}
