/*
 * The challenge dungeon (annihilation battle) room on the group room state machine; m_inst is
 * the room being played. Create builds it for the room the player entered: while the room still
 * recruits it waits (the count of the wait, the owner's start button), then it plays for the room's
 * time limit (its count). The server's notices start it (GAME_START) and end it (PVE_CLEAR,
 * PVE_FAIL); at the end it counts down a moment and returns the player to the field it came from, or, from a
 * cleared challenge floor, leads on to the next floor.
 * The exit button gives up at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PvState = PvController.PvState;

public class CDgnController : DungeonControllerSuperClass
{
    public static CDgnController m_inst;

    /// <summary>Seconds from the end of the dungeon to the return.</summary>
    const float EXIT_WAIT_TIME = 10f;

    /// <summary>The room's monsters were all defeated (PVE_CLEAR).</summary>
    bool cleared;

    public override RoomType roomType
    {
        get { return RoomType.Challenge; }
    }

    protected override bool isMemberDisp
    {
        get { return true; }
    }

    public override bool enableNameColorChange
    {
        get { return false; }
    }

    public override bool isWatching
    {
        get { return false; }
    }

    public override byte returnEntranceNo
    {
        get { return 1; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
    }

    /// <summary>Builds the room's controller (a defense's, a tech battle's or an evolution dungeon's room plays as a challenge dungeon's).</summary>
    public static IEnumerator Create(PvpRoomDetailInfo roomDetailInfo)
    {
        if (m_inst != null)
        {
            yield break;
        }
        CDgnController controller = roomDetailInfo.roomMode == PvpRoomMode.Defense ? new GameObject("DefenseController").AddComponent<DefenseController>()
            : roomDetailInfo.roomMode == PvpRoomMode.Technical ? new GameObject("TechBattleRoomController").AddComponent<TechBattleRoomController>()
            : roomDetailInfo.roomMode == PvpRoomMode.EvolutionDungeon ? new GameObject("EvolutionDungeonController").AddComponent<EvolutionDungeonController>()
            : new GameObject("CDgnController").AddComponent<CDgnController>();
        controller.myRoomDetailInfo = roomDetailInfo;
        controller.participantList.AddRange(System.Array.ConvertAll(roomDetailInfo.playerInfoS, p => p.character_no));
        if (roomDetailInfo.waitTime_sec > 0)
        {
            controller.state = PvState.Waiting;
            controller.SetCountTime(Time.unscaledTime, roomDetailInfo.waitTime_sec);
        }
        else
        {
            controller.state = PvState.Playing;
            controller.SetCountTime(Time.unscaledTime, roomDetailInfo.duration_sec);
        }
    }

    protected override void WaitingStateExec()
    {
        if (!createdExitButton)
        {
            CreateExitButton();
        }
        if (countObj == null)
        {
            CountUICreate();
            MemberCountUICreate();
        }
        StartButtonCreate();
        countLabel.text = GetCountTimeMinutesText(GetCountTime());
    }

    protected override void PlayingStateExec()
    {
        if (!createdExitButton)
        {
            CreateExitButton();
        }
        if (countObj == null)
        {
            CountUICreate();
        }
        countLabel.text = GetCountTimeMinutesText(GetCountTime());
    }

    protected override void RoomInfoUpdate(PvpRoomDetailInfo info)
    {
        base.RoomInfoUpdate(info);
        UpdateMemberCountUI();
    }

    public override void ResponseNotify(PvpNotifyType type)
    {
        if (type == PvpNotifyType.GAME_START && state == PvState.Waiting)
        {
            StartButtonDelete();
            MemberCountUIDelete();
            state = PvState.Playing;
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
            BattleStartUICreate();
        }
        else if (type == PvpNotifyType.PVE_CLEAR || type == PvpNotifyType.PVE_FAIL)
        {
            cleared = type == PvpNotifyType.PVE_CLEAR;
            state = PvState.End;
        }
    }

    protected override void EndStateExec()
    {
        BattleFinishUICreate();
        UIManager.DestroyExitButton();
        SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);
        state = PvState.ExitWait;
    }

    protected override void ExitWaitStateExec()
    {
        if (countObj == null)
        {
            CountUICreate();
        }
        int countTime = GetCountTime();
        countLabel.text = GetCountTimeMinutesText(countTime);
        if (countTime <= 0)
        {
            state = PvState.Non;
            ExitStart();
        }
    }

    /// <summary>A cleared challenge floor leads on to the dungeon's next floor (after the last, its reward floor), which
    /// the room's map shows once entered again; any other end returns to the field the room was entered from.</summary>
    protected override void ExitExec()
    {
        ChallengeDungeonFloorElement[] floors = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(myRoomDetailInfo.any_master_id);
        int floor = System.Array.FindIndex(floors, f => f.field_no == SceneManager.currentField.field_no);
        if (cleared && roomType == RoomType.Challenge && floor >= 0 && floor + 1 < floors.Length)
        {
            GameCommandApi.RequestCommand("mapchange", NetManager.inst.channelMapNo);
            return;
        }
        base.ExitExec();
    }

    protected override IEnumerator StartButtonExec(System.Action<bool> res)
    {
        GameObject window = GuildManager.CreateYesNoWindow(flag => res(flag), StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_OK),
            StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_RAID_START), GameConstants.UI_ROOT_PATH);
        while (window)
        {
            yield return null;
        }
    }

    protected override IEnumerator ExitButtonExec(System.Action<bool> res)
    {
        return PvController.AskExit(res);
    }

    void CreateExitButton()
    {
        UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.XME_UI_DUNGEON_GIVEUP_TEXT));
    }
}
