/*
 * Runs one official tournament match room on the client and drives it through a state machine:
 * Create shows the opening effect, Waiting counts down to the start, Stundby clears the countdown,
 * Playing shows the remaining time and the score, End shows the result window and then goes idle
 * in Non. Create builds the single instance, and Awake registers it in m_inst and sets the
 * shortcut and spectating flags that OnDestroy clears again. Room updates and server notices
 * (RoomInfoUpdate, ResponseNotify) re-time the countdown, recompute team ranks and can restart or
 * end the match. Players on the Watching team are spectators who see both teams' scores instead of
 * a rank.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;
using System;
using System.Collections;

public class OfficialPvController : DungeonControllerSuperClass
{
    private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";

    /// <summary>
    /// Index of the local player's team in the filtered teamInfoS array, or -1 when that team is
    /// not in it.
    /// </summary>
    private int myTeam;
    private bool m_IsWatching = false;
    /// <summary>
    /// Rank of each competing team, rebuilt by RankUpdate on every room update while playing.
    /// </summary>
    private CompactDictionary<GameConstants.TeamType, int> teamRank;

    // true = 観戦状態
    public override bool isWatching => m_IsWatching;

    public override byte returnEntranceNo => 5;

    protected UGUI.DungeonController.PvpCountPanel countPanel { get; set; }
    private Text redResultCountLabel => countPanel.redResultCountLabel;
    private Text blueResultCountLabel => countPanel.blueResultCountLabel;
    protected override Text countLabel => countPanel.countLabel;
    protected override GameObject countObj => countPanel != null ? countPanel.gameObject : null;
    public static OfficialPvController m_inst;

    public override DungeonControllerSuperClass.RoomType roomType => RoomType.OfficialPv;
    // プレイヤー情報を表示しない
    protected override bool isMemberDisp => false;

    /// <summary>
    /// Player names can change colour only while IsGamePlaying is true, that is during Playing and
    /// End.
    /// </summary>
    public override bool enableNameColorChange => IsGamePlaying();

    public PvController.PvState GetPvState()
    {
        return state;
    }

    public bool IsGamePlaying()
    {
        if (state == PvController.PvState.Playing ||
            state == PvController.PvState.End)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the controller for a room and picks the starting state from the room's timers. It
    /// returns at once if an instance already exists, so only one controller lives at a time.
    /// </summary>
    public static IEnumerator Create(PvpRoomDetailInfo in_roomDetailInfo)
    {
        if (m_inst != null)
        {
            yield break;
        }

        PvpRoomDetailInfo roomInfo = in_roomDetailInfo;

        GameObject gameObject = new GameObject("OfficialPvController");

        OfficialPvController controller = gameObject.AddComponent<OfficialPvController>();
        if (controller == null)
        {
            yield break;
        }

        // AddComponent runs Awake immediately, and Awake assigns m_inst, so these lines write
        // through m_inst to the controller just created.
        m_inst.myRoomDetailInfo = in_roomDetailInfo;
        m_inst.beforeRoomPlayerInfoS = in_roomDetailInfo.playerInfoS;

        // The team list is filtered before GetTeamIndex runs, so myTeam indexes only the competing
        // teams.
        m_inst.RoomTeamInfoSetUp(ref controller.myRoomDetailInfo);
        m_inst.myTeam = controller.GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);

        // A positive wait time means the match has not started, so the countdown covers the wait.
        // A positive total means play is under way. Otherwise the match is already over.
        if (roomInfo.waitTime_sec > 0)
        {
            //　生成後、 n秒後開始
            controller.state = PvController.PvState.Create;
            controller.SetCountTime(Time.unscaledTime, roomInfo.waitTime_sec);
            controller.waitMsg = StringTable.GetStringTable((StringTable.TableData)3414);
            yield break;
        }

        if (roomInfo.duration_sec + roomInfo.waitTime_sec > 0)
        {
            // 生成後、対戦中
            controller.state = PvController.PvState.Playing;
            NetManager.inst.isDamageAnnul = false;
            controller.SetCountTime(Time.unscaledTime, roomInfo.duration_sec + roomInfo.waitTime_sec);
            yield break;
        }

        //　生成後、終了
        controller.state = PvController.PvState.End;
        controller.SetCountTime(Time.unscaledTime, roomInfo.duration_sec + roomInfo.waitTime_sec);
    }

    protected override void Awake()
    {
        base.Awake();

        m_inst = this;
        teamRank = new CompactDictionary<GameConstants.TeamType, int>();

        ShortCutManager.m_inst.ShortcutItemUnavailable = true;

        // チームが"観戦"なら観戦フラグON
        if (PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.Watching)
        {
            m_IsWatching = true;
            ShortCutManager.m_inst.IsPvpWatching = true;
        }

        // The draw range is widened to the PvP distance for the life of the room, and OnDestroy
        // restores the normal draw distance.
        CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);
    }

    protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info)
    {
        base.RoomInfoUpdate(in_info);

        RoomTeamInfoSetUp(ref myRoomDetailInfo);

        // A finished room ends the match only while no screen fade is running.
        if (in_info.finished && UGUI.FadeView.instance.isIdle)
        {
            state = PvController.PvState.End;
            return;
        }

        if (state == PvController.PvState.Waiting)
        {
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
        }
        else if (state == PvController.PvState.Playing)
        {
            // The count base is moved forward by the remaining wait seconds, so the play time is
            // counted after the wait ends.
            SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
            CountUICreate();

            if (!m_IsWatching)
            {
                RankUpdate();
                // Players see their own team's rank out of the number of competing teams, plus
                // their team's score. With rank 2 of 4 teams and a score of 120, the labels read
                // "2/4" and "120BP".
                ResultCountSet(teamRank[PlayerController.inst.fieldPlayer.teamType], myRoomDetailInfo.teamInfoS.Length, myRoomDetailInfo.teamInfoS[myTeam].score);
            }
            else
            {
                // Spectators see team 0's score on the red label and team 1's score on the blue
                // label.
                ResultCountSet(0, myRoomDetailInfo.teamInfoS[0].score);
                ResultCountSet(1, myRoomDetailInfo.teamInfoS[1].score);
            }
        }

    }

    protected override void CreateStateExec()
    {
        // 生成演出
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {
            dispTime = 0f;
            state = PvController.PvState.Waiting;

            if (m_IsWatching)
            {
                UIManager.CreateExitButton(OnExitButtonClick, null);
            }
        }
    }

    protected override void WaitingStateExec()
    {
        // Damage is cancelled for as long as the room waits for the start.
        if (!NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = true;
        }

        if (m_IsWatching && !createdExitButton && !PlayerController.inst.isDead)
        {
            UIManager.CreateExitButton(OnExitButtonClick, null);
        }

        //カウントUI生成
        if (countObj == null)
        {
            CountUICreate();
        }

        int countTime = GetCountTime();

        //開始時間になったら
        if (countTime < 0)
        {
            CountUIDelete();
            state = PvController.PvState.Stundby;
        }
        else if (countLabel != null)
        {
            countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(countTime);
        }
    }

    protected override void StundbyStateExec()
    {
        CountUIDelete();
    }

    protected override void PlayingStateExec()
    {
        if (m_IsWatching && !createdExitButton && !PlayerController.inst.isDead)
        {
            UIManager.CreateExitButton(OnExitButtonClick, null);
        }

        //カウントUI生成
        CountUICreate();

        int countTime = GetCountTime();

        if (countTime < 0)
        {
            CountUIDelete();
        }
        else
        {
            countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(countTime);
        }
    }

    /// <summary>
    /// Runs once, because it ends by setting the state to Non. It freezes play and the UI and then
    /// opens the result window.
    /// </summary>
    protected override void EndStateExec()
    {
        UIManager.inst.AllUIDelete();
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        NetManager.inst.isDamageAnnul = true;
        PlayerController.inst.DoIdling();

        // ダンジョンステージ情報
        OfficialPvElement officialPvElement = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(myRoomDetailInfo.any_master_id);

        // Spectators get two portals to the PvP reception field. The portals are placed from the
        // rule of the current stage, final selection or qualifying.
        if (m_IsWatching)
        {
            OfficialPvMenuManager.OfficialPvState pvState = OfficialPvMenuManager.GetOfficialPvState(officialPvElement, true);
            int rule_no = pvState == OfficialPvMenuManager.OfficialPvState.FinalSelection ? officialPvElement.finalselection_rule_no : officialPvElement.qualifying_rule_no;
            OfficialPvRulesElement ruleEle = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(rule_no);
            SceneManager.portalManager.AddNewEtcPortal(ruleEle.portal1_pop_pos, FieldSpecialInfo.SystemFieldPvpReception.fieldId);
            SceneManager.portalManager.AddNewEtcPortal(ruleEle.portal2_pop_pos, FieldSpecialInfo.SystemFieldPvpReception.fieldId);
        }

        OfficialPvResultWindow.Create(res =>
        {
            NetManager.inst.isDamageAnnul = false;
            SceneManager.invalidGamePlay = false;
            UIManager.MainUIVisible = true;
            // The callback restores play. Only players leave the field automatically, and
            // spectators stay where they are.
            if (!m_IsWatching) ExitExec();
        }, officialPvElement);

        state = PvController.PvState.Non;
    }


    public override void ResponseNotify(PvpNotifyType in_type)
    {
        // When the room is removed, every attack collision manager (local player, game system and
        // each OPC) is disposed before the room detail is fetched again.
        if (in_type == PvpNotifyType.Remove)
        {
            // オブジェクト表示
            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();

            foreach (var item in OPCManager.inst)
            {
                item.attackCollisionManager.Dispose();
            }

            StartCoroutine(RoomRemove());
            return;
        }

        if (in_type == PvpNotifyType.End)
        {
            state = PvController.PvState.End;
            return;
        }

        if (in_type == PvpNotifyType.Cancel)
        {
            StartCoroutine(PvCancel());
            return;
        }
    }

    /// <summary>
    /// Stops the current match and asks the server for the room detail. If the room still lists two
    /// or more teams, the match restarts at once in Playing with a countdown of duration_sec.
    /// Otherwise a message is shown for 3 seconds and the player is sent back to reception.
    /// </summary>
    private IEnumerator RoomRemove()
    {
        state = PvController.PvState.Non;

        CountUIDelete();

        UIManager.DestroyExitButton();

        // ルーム詳細情報を受信できた場合、強制的に対戦状態で待機画面とし、情報をAPIリクエスト間隔ごとに更新する
        bool finished = false;

        yield return CommonApi.PvpGetRoomDetailStart((Nullable<PvpRoomDetailInfo> info) =>
        {
            // ルーム詳細情報を取得できたか
            if (info.HasValue)
            {
                // 対戦中であるか
                if (info.Value.teamInfoS.Length >= 2)
                {
                    beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
                    myRoomDetailInfo = info.Value;
                    RoomTeamInfoSetUp(ref myRoomDetailInfo);

                    // 対戦開始演出
                    BattleStartUICreate();
                    CountUICreate();
                    SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

                    state = PvController.PvState.Playing;
                    NetManager.inst.isDamageAnnul = false;
                    finished = true;
                }
            }
        });

        // finished is set only inside the callback, so it tells whether the restart happened.
        if (finished)
        {
            yield break;
        }

        //　対戦が出来なかった場合
        UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1089), false);
        yield return new WaitForSeconds(3f);

        ExitExec();
    }

    private IEnumerator PvCancel()
    {
        // ルームが消えたら
        UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1088), false);
        yield return new WaitForSeconds(3f);

        ExitExec();
    }

    /// <summary>
    /// countPanel is tested through Unity's object test, so a destroyed panel counts as absent and
    /// gets rebuilt.
    /// </summary>
    protected override void CountUICreate()
    {
        if (countPanel) return;

        countPanel = UGUI.UIUtil.CreateUI<UGUI.DungeonController.PvpCountPanel>(CountPrefabPath);
        UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
    }

    protected override void CountUIDelete()
    {
        if (countObj)
        {
			Destroy (countObj);
			// Clearing the field makes countObj null, which lets the Waiting and Playing states
			// build a new panel.
			countPanel = null;
        }
    }

    private void ResultCountSet(int numRank, int teamMax, int numScore)
    {
        redResultCountLabel.text = numRank + "/" + teamMax;
        blueResultCountLabel.text = numScore + "BP";
    }

    private void ResultCountSet(int in_team, int numScore)
    {
        if (in_team == 0)
        {
            redResultCountLabel.text = numScore + "BP";
        }
        else
        {
            blueResultCountLabel.text = numScore + "BP";
        }
    }

    /// <summary>
    /// Removes Watching entries, so team indexes, the team count shown with the rank, and the
    /// spectator's indexes 0 and 1 refer only to competing teams.
    /// </summary>
    private void RoomTeamInfoSetUp(ref PvpRoomDetailInfo roomInfo)
    {
        // リストから他チームを除外する
        var list = new System.Collections.Generic.List<PvpRoomTeamInfo>(roomInfo.teamInfoS);
        list.RemoveAll(info => info.team_type == GameConstants.TeamType.Watching);
        roomInfo.teamInfoS = list.ToArray();
    }

    public override int GetTeamIndex(GameConstants.TeamType teamType)
    {
        for (int i = 0; i < myRoomDetailInfo.teamInfoS.Length; i++)
        {
            if (myRoomDetailInfo.teamInfoS[i].team_type == teamType)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Standard competition ranking: a team's rank is 1 plus the number of other teams with a
    /// strictly higher score. Scores 50, 50 and 30 give ranks 1, 1 and 3.
    /// </summary>
    private void RankUpdate()
    {
        teamRank.Clear();

        foreach (var info in myRoomDetailInfo.teamInfoS)
        {
            int rank = 1;

            foreach (var rankInfo in myRoomDetailInfo.teamInfoS)
            {
                if (info.team_type == rankInfo.team_type)
                    continue;

                if (info.score < rankInfo.score)
                {
                    rank++;
                }
            }

            teamRank.Add(info.team_type, rank);
        }
    }

    /// <summary>
    /// Shows a yes/no dialog and checks it every frame. If the count panel disappears while the
    /// dialog is open, the dialog is destroyed at once and res is never called.
    /// </summary>
    protected override IEnumerator ExitButtonExec(Action<bool> res)
    {
        GameObject yesNoWindow = GuildManager.CreateYesNoWindow(
            (flg) => { res(flg); }, StringTable.GetStringTable((StringTable.TableData)1096), StringTable.GetStringTable((StringTable.TableData)1097), GameConstants.UI_ROOT_PATH);

        while (yesNoWindow)
        {
            if (!countObj)
            {
                DestroyImmediate(yesNoWindow);
                break;
            }

            yield return null;
        }
    }

    public void StartInvincible()
    {
        if (GetPvState() != PvController.PvState.Playing)
        {
            return;
        }

        // Invincibility lasts 5 seconds unless the first value of the PV_INVINCIBLE_TIME constant
        // is non-empty, in which case that value is parsed as seconds. It applies only while the
        // match is Playing.
        int time = 5;
        ConstElement ctEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PV_INVINCIBLE_TIME);
        if (ctEle != null && ctEle.value[0] != string.Empty)
        {
            time = int.Parse(ctEle.value[0]);
        }

        NetManager.inst.SpecifiedSecondDamageAnnul(time);
    }

    protected override void ExitExec()
    {
        CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PvController.PV_RETURN_CENTER_POS);
    }

    /// <summary>
    /// Undoes the settings made in Awake and in the match states, so leaving the room never leaves
    /// shortcuts blocked or damage cancelled.
    /// </summary>
    private void OnDestroy()
    {
        ShortCutManager.m_inst.ShortcutItemUnavailable = false;
        NetManager.inst.isDamageAnnul = false;

        // 観戦フラグを落とす
        if (m_IsWatching)
        {
            ShortCutManager.m_inst.IsPvpWatching = false;
        }

        CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());
    }
}
