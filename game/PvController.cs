/*
 * The free PvP / guild-versus-guild room on the client, on the group room state machine of
 * DungeonControllerSuperClass (PvState). While it exists (m_inst, isEnable) ground is computed for
 * every character, names change colour during the fight, and a team may be shown with a fixed
 * avatar (isMonsterAvatarRules / the team's fixed avatar). Team leaders come from the room's team
 * infos; TeamRank pairs a team with its place for the result. Leaving returns the player to the
 * PvP reception at PV_RETURN_CENTER_POS. Create builds it when the player is moved into a room that has
 * started: it plays for the room's time limit (its count, the exit button) until the server ends it
 * (End), then counts down a moment and returns the player to the field it came from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvController : DungeonControllerSuperClass
{
    public enum PvState
    {
        Non,
        Create,
        Stundby,
        Waiting,
        Playing,
        ExitWait,
        End,
    }

    /// <summary>A team and its place in the result.</summary>
    public class TeamRank
    {
        public int rank;
        public PvpRoomTeamInfo teamInfo;
    }

    /// <summary>Where the player appears in the reception field after the room.</summary>
    public static readonly Vector3 PV_RETURN_CENTER_POS = new Vector3(0f, 0f, 0f);

    public static PvController m_inst;

    public static bool isEnable
    {
        get { return m_inst != null; }
    }

    /// <summary>Players of the room are shown as monsters.</summary>
    public bool isMonsterAvatarRules;

    /// <summary>The fixed avatar each team is shown with, for teams that use one.</summary>
    public readonly Dictionary<GameConstants.TeamType, AvatarsElement> fixedAvatars = new Dictionary<GameConstants.TeamType, AvatarsElement>();

    public override RoomType roomType
    {
        get { return RoomType.PvGv; }
    }

    protected override bool isMemberDisp
    {
        get { return true; }
    }

    public override bool enableNameColorChange
    {
        get { return IsGameFighting(); }
    }

    public override bool isWatching
    {
        get { return false; }
    }

    public override byte returnEntranceNo
    {
        get { return 0; }
    }

    /// <summary>Seconds from the end of the battle to the return.</summary>
    const float EXIT_WAIT_TIME = 10f;

    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
    }

    public static IEnumerator Create(PvpRoomDetailInfo roomDetailInfo)
    {
        if (m_inst != null)
        {
            yield break;
        }
        PvController controller = new GameObject("PvController").AddComponent<PvController>();
        controller.myRoomDetailInfo = roomDetailInfo;
        controller.state = PvState.Playing;
        controller.SetCountTime(Time.unscaledTime, roomDetailInfo.duration_sec);
    }

    protected override void PlayingStateExec()
    {
        if (!createdExitButton)
        {
            UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.XME_UI_DUNGEON_GIVEUP_TEXT));
        }
        if (countObj == null)
        {
            CountUICreate();
            MemberCountUICreate();
        }
        countLabel.text = GetCountTimeMinutesText(GetCountTime());
    }

    public override void ResponseNotify(PvpNotifyType type)
    {
        if (type == PvpNotifyType.End && state == PvState.Playing)
        {
            BattleFinishUICreate();
            UIManager.DestroyExitButton();
            SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);
            state = PvState.ExitWait;
        }
    }

    protected override void ExitWaitStateExec()
    {
        int countTime = GetCountTime();
        countLabel.text = GetCountTimeMinutesText(countTime);
        if (countTime <= 0)
        {
            state = PvState.Non;
            ExitStart();
        }
    }

    protected override IEnumerator ExitButtonExec(System.Action<bool> res)
    {
        return AskExit(res);
    }

    /// <summary>Asks whether to give up the room and leave it.</summary>
    public static IEnumerator AskExit(System.Action<bool> res)
    {
        GameObject window = GuildManager.CreateYesNoWindow(flag => res(flag), StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_EXIT),
            StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_QUEST_EXIT), GameConstants.UI_ROOT_PATH);
        while (window)
        {
            yield return null;
        }
    }

    /// <summary>Leaving the room removes what it put on the main UI (its exit button and member count).</summary>
    public override void Delete()
    {
        UIManager.DestroyExitButton();
        MemberCountUIDelete();
        base.Delete();
    }

    public bool IsGameFighting()
    {
        return state == PvState.Playing;
    }

    public bool IsUseFixedAvatar(GameConstants.TeamType team)
    {
        return fixedAvatars.ContainsKey(team);
    }

    /// <summary>Dresses target in its team's fixed avatar.</summary>
    public IEnumerator LoadFixedAvatar(FieldPlayerController target)
    {
        AvatarsElement element;
        if (target == null || !fixedAvatars.TryGetValue(target.fieldPlayer.teamType, out element))
        {
            yield break;
        }
        yield return AvatarUtil.SetFixedAvatarTask(element, target);
    }

    public bool IsTeamLeader(int playerNo, GameConstants.TeamType team)
    {
        if (myRoomDetailInfo.teamInfoS == null)
        {
            return false;
        }
        foreach (PvpRoomTeamInfo info in myRoomDetailInfo.teamInfoS)
        {
            if (info != null && (int)info.team_type == (int)team)
            {
                return info.leader_character_no == playerNo;
            }
        }
        return false;
    }
}
