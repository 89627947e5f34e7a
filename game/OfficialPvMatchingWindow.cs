/*
 * Runs the tournament matching dialog as a small state machine. Init stores the tournament, rule,
 * team number and phase, then shows the confirmation view. The matching button starts
 * MatchingExec, which lists rooms and then watches an existing room, reserves an open one or
 * creates a new one. MatchingOvservTask polls room details until another team leaves the waiting
 * state, the poll count runs out or the player cancels through InterruptionFlag. SetStateWindow is
 * the one place that switches buttons, labels and spinner, and Update animates the dots only while
 * the state is Matching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvMatchingWindow : UiPanelControl
{
    /// <summary>
    /// Phases of the dialog. SetStateWindow maps each one to a layout, and what the Ok button does
    /// depends on the current phase.
    /// </summary>
    private enum MatchingState
    {
        Check = 0,
        Matching,
        Complete,
        Retry,
        Create,
    }

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel MatchingButtonLabel;

    [SerializeField]
    private UILabel CancelButtonLabel;

    [SerializeField]
    private UILabel OkButtonLabel;

    [SerializeField]
    private UILabel RuleDetailLabel;

    [SerializeField]
    private UILabel MatchingLabel;

    [SerializeField]
    private UILabel MatchingTextLabel;

    [SerializeField]
    private UISprite MatchingSprite;

    [SerializeField]
    private GameObject MatchingButtonObj;

    [SerializeField]
    private GameObject CancelButtonObj;

    [SerializeField]
    private GameObject OkButtonObj;

    [SerializeField]
    private TweenRotation MatchingTweenRota;

    /// <summary>
    /// Dot animation settings: at most DOT_MAX - 1 dots are appended to baseText, one step every
    /// DOT_INTERVAL seconds.
    /// </summary>
    readonly int DOT_MAX = 4;
    readonly float DOT_INTERVAL = 0.7f;
    readonly char DOT_CHAR = '・';
    /// <summary>
    /// Minimum rest_time_sec a found room must still have before it can be reserved, compared in
    /// seconds.
    /// </summary>
    readonly float LIMIT_TIME = 180.0f;
    /// <summary>
    /// Message the dots are appended to, loaded once in Init.
    /// </summary>
    string baseText = string.Empty;
    OfficialPvMenuManager.OfficialPvState pvState = OfficialPvMenuManager.OfficialPvState.Qualifying;
    OfficialPvElement PvInSessionEle;
    OfficialPvRulesElement PvInSessionRule;
    /// <summary>
    /// Room chosen by the current attempt, or null before one is found; cleared at the start of
    /// every attempt.
    /// </summary>
    PvpRoomInfo? RoomInfo = null;
    /// <summary>
    /// Set by the Ok button while matching so the poll loop and its inner wait stop early; the poll
    /// callbacks clear it again.
    /// </summary>
    bool InterruptionFlag = false;
    /// <summary>
    /// Compared against each team's guild_no to tell the player's own team apart from opponents.
    /// </summary>
    int TeamNo = 0;
    float timer = 0.0f;
    int dotCount = 0;
    /// <summary>
    /// Room the Ok button enters in the Complete state, and the room cancelled after an
    /// unsuccessful watch.
    /// </summary>
    long waitRoomUID = 0;
    UIFocusableComponent m_FocusCom;
    System.Action<GameConstants.WindowResult> result;
    MatchingState matchingState = MatchingState.Check;

    /// <summary>
    /// Instantiates the dialog prefab under the "UI Root (2D)" root and runs Init at once, because
    /// the window cannot be used before Init has filled its fields and layout.
    /// </summary>
    public static OfficialPvMatchingWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, int _team_no, OfficialPvMenuManager.OfficialPvState state)
    {
        OfficialPvMatchingWindow ret =
        CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvMatchingWindow").GetComponent<OfficialPvMatchingWindow>();
        ret.Init(res, ele, rule, _team_no, state);
        return ret;
    }

    private void Init(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, int _team_no, OfficialPvMenuManager.OfficialPvState state)
    {
        result = res;
        PvInSessionEle = ele;
        PvInSessionRule = rule;
        TeamNo = _team_no;
        pvState = state;

        // The same message is the Matching title and the base text of the dot animation.
        baseText = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_MESSAGE);

        RuleDetailLabel.text = PvInSessionRule.description;

        // Starts in Check, which shows the confirmation text with the matching and No buttons.
        SetStateWindow(MatchingState.Check);

        SetFocus();
    }

    /// <summary>
    /// Runs every frame but only animates while matching. Example: with a 0.7 s interval, dotCount
    /// goes 1, 2, 3 and then wraps to 0 at DOT_MAX 4. The label cycles through one, two and three
    /// dots and then none, about every 2.8 s.
    /// </summary>
    void Update()
    {
        if (matchingState != MatchingState.Matching)
        {
            return;
        }

        this.timer += UnityEngine.Time.deltaTime;
        if (timer > DOT_INTERVAL)
        {
            // Resetting to zero rather than subtracting the interval drops the overshoot, so each
            // step lands slightly later than 0.7 s.
            timer = 0.0f;
            dotCount++;

            if (dotCount >= DOT_MAX)
            {
                dotCount = 0;
            }

            MatchingLabel.text = baseText;
            for (int i = 0; i < dotCount; i++)
            {
                MatchingLabel.text += DOT_CHAR;
            }
        }
    }

    void SetStateWindow(MatchingState state)
    {
        // The state is stored first because Update, the poll loop and the Ok button all read it.
        matchingState = state;

        switch (matchingState)
        {
            case MatchingState.Check:
                MatchingButtonObj.SetActive(true);
                CancelButtonObj.SetActive(true);
                OkButtonObj.SetActive(false);
                MatchingLabel.enabled = false;
                MatchingTextLabel.enabled = true;
                MatchingSprite.enabled = false;
                MatchingTweenRota.enabled = false;
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TITLE_CHECK);
                MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_OK_LABEL);
                CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_NO);
                MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TEXT_CHECK);
                break;
            // Only this layout shows the spinner and the animated label, and here the Ok button
            // works as a cancel button.
            case MatchingState.Matching:
                MatchingButtonObj.SetActive(false);
                CancelButtonObj.SetActive(false);
                OkButtonObj.SetActive(true);
                MatchingLabel.enabled = true;
                MatchingTextLabel.enabled = false;
                MatchingSprite.enabled = true;
                MatchingTweenRota.enabled = true;
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_MESSAGE);
                OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_CANCEL_LABEL);
                MatchingLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_MESSAGE);
                break;

            case MatchingState.Complete:
                MatchingButtonObj.SetActive(false);
                CancelButtonObj.SetActive(false);
                OkButtonObj.SetActive(true);
                MatchingLabel.enabled = false;
                MatchingTextLabel.enabled = true;
                MatchingSprite.enabled = false;
                MatchingTweenRota.enabled = false;
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TITLE_COMPLETE);
                OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_OK);
                MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TEXT_COMPLETE);
                break;
            // Retry brings back the matching button, so pressing it runs MatchingExec again from
            // the start.
            case MatchingState.Retry:
                MatchingButtonObj.SetActive(true);
                CancelButtonObj.SetActive(true);
                OkButtonObj.SetActive(false);
                MatchingLabel.enabled = false;
                MatchingTextLabel.enabled = true;
                MatchingSprite.enabled = false;
                MatchingTweenRota.enabled = false;
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TITLE_RETRY);
                MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_OK_RETRY_LABEL);
                CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_NO);
                MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TEXT_RETRY);
                break;
            case MatchingState.Create:
                MatchingButtonObj.SetActive(false);
                CancelButtonObj.SetActive(false);
                OkButtonObj.SetActive(true);
                MatchingLabel.enabled = false;
                MatchingTextLabel.enabled = true;
                MatchingSprite.enabled = false;
                MatchingTweenRota.enabled = false;
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TITLE_CREATE);
                OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_OK);
                MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MATCHING_TEXT_CREATE);
                break;
        }
    }

    /// <summary>
    /// One matching attempt. The connect dialog stays up during server calls and is removed before
    /// any long wait, so the animated view is visible.
    /// </summary>
    private IEnumerator MatchingExec()
    {
        CommonUtilBase.CreateConnectDialog();
        SetStateWindow(MatchingState.Matching);

        long uid = 0;
        PvpRoomInfo[] rooms = new PvpRoomInfo[0];

        // Cleared so that a retry does not reuse the room from the previous attempt.
        RoomInfo = null;

        yield return CommonApi.OfficialPvpListRoomStart((_uid, _rooms) =>
        {
            uid = _uid;
            rooms = _rooms;
        }, 3, PvInSessionEle.tournament_no);

        // If the first list call returns any room, the first one is watched directly. Otherwise
        // all rooms are searched for one to reserve, or a new room is created.
        if (rooms.Length > 0)
        {
            CommonUtilBase.DeleteConnectDialog();
            RoomInfo = rooms[0];

            bool mach = false;
            // Polls that room's uid up to 6 times, 5 seconds apart.
            yield return MatchingOvservExec((dst, room_uid) =>
            {
                InterruptionFlag = false;
                mach = dst;
                waitRoomUID = room_uid;
            }, TeamNo, 6, 5f, RoomInfo.Value.room_uid);

            if (mach)
            {
                // The window is hidden, not destroyed, while the participation menu is open. When
                // that menu closes, BACK_TITLE is forwarded as is, anything else as BACK_MENU, and
                // then this window is destroyed.
                gameObject.SetActive(false);
                OfficialPvParticipationMenuWindow.Create(new System.Action<GameConstants.WindowResult>((GameConstants.WindowResult res) =>
                {
                    if (res == GameConstants.WindowResult.BACK_TITLE)
                    {
                        this.result(GameConstants.WindowResult.BACK_TITLE);
                        Destroy(gameObject);
                    }
                    else
                    {
                        this.result(GameConstants.WindowResult.BACK_MENU);
                        Destroy(gameObject);
                    }
                }), PvInSessionEle, PvInSessionRule, RoomInfo.Value, false);
            }
            else
            {
                // No opponent arrived or the player cancelled, so the room is cancelled on the
                // server and Retry is shown.
                yield return MatchingInterruptionExec(waitRoomUID);
            }
        }
        else
        {
            yield return CommonApi.OfficialPvpListRoomStart((_uid, _rooms) =>
            {
                rooms = _rooms;
            }, 0, PvInSessionEle.tournament_no);

            // Takes the first room for this tournament that still has a free team slot and at
            // least LIMIT_TIME seconds left. Example: with join_team_max 2, a room with
            // team_amount 1 passes because 2 > 1, while team_amount 2 fails because 2 > 2 is
            // false.
            for (int i = 0; i < rooms.Length; i++)
            {
                if (rooms[i].mission_no == PvInSessionEle.tournament_no && PvInSessionRule.join_team_max > rooms[i].team_amount && rooms[i].rest_time_sec >= LIMIT_TIME)
                {
                    RoomInfo = rooms[i];
                    break;
                }
            }

            if (RoomInfo != null && RoomInfo.HasValue)
            {
                // On success the room is entered later from the Complete view through waitRoomUID,
                // and any other result shows Retry. The connect dialog is removed inside the
                // callback.
                yield return CommonApi.PvpReserveStart((res) =>
                {
                    CommonUtilBase.DeleteConnectDialog();
                    waitRoomUID = RoomInfo.Value.room_uid;

                    if (res == ServerApiResult.RESULT_SUCCESS)
                    {
                        SetStateWindow(MatchingState.Complete);
                    }
                    else
                    {
                        SetStateWindow(MatchingState.Retry);
                    }
                }, RoomInfo.Value.room_uid);
            }
            else
            {
                // War tournament types use the war rules and all other types the all-player rules.
                // Each set has a qualifying variant and a finals variant, chosen by pvState.
                FieldVsRule rule;
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.WarAll || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.WarInGuild)
                {
                    rule = (pvState == OfficialPvMenuManager.OfficialPvState.Qualifying) ? FieldVsRule.WarAll : FieldVsRule.WarAllFinalsAll;
                }
                else
                {
                    rule = (pvState == OfficialPvMenuManager.OfficialPvState.Qualifying) ? FieldVsRule.WarAllAllPlayer : FieldVsRule.WarAllFinalsAllPlayer;
                }

                // This local result hides the callback field of the same name for the rest of the
                // block.
                ServerApiResult result = ServerApiResult.RESULT_ERROR;
                // Room capacity is join_team_max times team_max_num; for example, 2 teams of 5
                // allow 10 players.
                yield return CommonApi.OfficialPvpMakeRoomStart((res) =>
                {
                    result = res;
                }, PvInSessionRule.mapNo, PvInSessionRule.join_team_max * PvInSessionRule.team_max_num, PvInSessionRule.game_time, 60, string.Empty, string.Empty, rule, 0, PvInSessionEle.tournament_no, 1,ReincarnationUtilBase.GetMaxLevelFromReinCountMax());
                CommonUtilBase.DeleteConnectDialog();
                if (result == ServerApiResult.RESULT_SUCCESS)
                {
                    bool mach = false;
                    // No room uid is passed, so the poll finds its room by listing first.
                    yield return MatchingOvservExec((dst, room_uid) =>
                    {
                        InterruptionFlag = false;
                        mach = dst;
                        waitRoomUID = room_uid;
                    }, TeamNo, 6, 5f);
                    // A match here goes straight to Complete, while the existing-room path opens
                    // the participation menu instead.
                    if (mach)
                    {
                        SetStateWindow(MatchingState.Complete);
                    }
                    else
                    {
                        yield return MatchingInterruptionExec(waitRoomUID);
                    }
                }
                else
                {
                    SetStateWindow(MatchingState.Retry);
                }
            }
        }
    }

    /// <summary>
    /// Both overloads run the poll as a separate coroutine, and yielding the returned Coroutine
    /// makes the caller wait until the poll ends. This overload passes 0, so the task looks up the
    /// room itself.
    /// </summary>
    private Coroutine MatchingOvservExec(System.Action<bool, long> dst, int team_no, int roop_count, float waitTime)
    {
        return StartCoroutine(MatchingOvservTask(dst, team_no, roop_count, waitTime, 0));
    }

    private Coroutine MatchingOvservExec(System.Action<bool, long> dst, int team_no, int roop_count, float waitTime, long in_room_id)
    {
        return StartCoroutine(MatchingOvservTask(dst, team_no, roop_count, waitTime, in_room_id));
    }

    /// <summary>
    /// Reports (matched, room uid) through dst exactly once on every path. A match means some team
    /// whose guild_no differs from team_no has a team_type other than Waiting.
    /// </summary>
    private IEnumerator MatchingOvservTask(System.Action<bool, long> dst, int team_no, int roop_count, float waitTime, long in_room_id)
    {
        long uid = in_room_id;
        int cnt = 0;
        if (uid <= 0)
        {
            yield return CommonApi.OfficialPvpListRoomStart((_uid, _rooms) =>
            {
                uid = _uid;
            }, 0, PvInSessionEle.tournament_no);
        }

        // Neither the caller nor the list call supplied a room, so there is nothing to watch.
        if (uid <= 0)
        {
            dst(false, uid);
            yield break;
        }

        // Stops when the state leaves Matching, when roop_count checks have been made or when the
        // player cancels.
        while (matchingState == MatchingState.Matching && cnt < roop_count && !InterruptionFlag)
        {
            PvpRoomDetailInfo? foundRoomDetail = null;
            yield return CommonApi.PvpGetRoomDetailStart((roomdetail) =>
            {
                foundRoomDetail = roomdetail;
            }, uid);

            // A failed detail request ends the watch as unmatched.
            if (foundRoomDetail == null || !foundRoomDetail.HasValue)
            {
                dst(false, uid);
                yield break;
            }

            for (int i = 0; i < foundRoomDetail.Value.teamInfoS.Length; i++)
            {
                if (team_no != foundRoomDetail.Value.teamInfoS[i].guild_no)
                {
                    if (foundRoomDetail.Value.teamInfoS[i].team_type != MissionConstants.MissionPvpTeamType.Waiting)
                    {
                        dst(true, uid);
                        yield break;
                    }
                }
            }

            // Waits by wall-clock time rather than frame time, and checks the cancel flag every
            // frame so a cancel takes effect on the next frame.
            System.DateTime time = System.DateTime.Now;
            while (System.DateTime.Now - time < System.TimeSpan.FromSeconds(waitTime) && !InterruptionFlag)
            {
                yield return null;
            }
            cnt++;
        }

        // One more check after the loop catches a team that joined during the last wait or just
        // before a cancel. With 6 rounds of 5 seconds, that gives about 30 seconds of waiting and
        // seven checks in all.
        PvpRoomDetailInfo? detail = null;
        yield return CommonApi.PvpGetRoomDetailStart((roomdetail) =>
        {
            detail = roomdetail;
        }, uid);

        if (detail != null && detail.HasValue)
        {
            for (int i = 0; i < detail.Value.teamInfoS.Length; i++)
            {
                if (team_no != detail.Value.teamInfoS[i].guild_no)
                {
                    if (detail.Value.teamInfoS[i].team_type != MissionConstants.MissionPvpTeamType.Waiting)
                    {
                        dst(true, uid);
                        yield break;
                    }
                }
            }
        }

        dst(false, uid);
    }

    /// <summary>
    /// The cancel result is ignored: after a fixed 1.5 s pause the dialog always ends in Retry.
    /// </summary>
    private IEnumerator MatchingInterruptionExec(long uid)
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.PvpCancelStart((res) =>
        {
        }, uid);

        yield return new WaitForSeconds(1.5f);
        CommonUtilBase.DeleteConnectDialog();

        SetStateWindow(MatchingState.Retry);
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks run as coroutines so a button can wait on server calls without blocking the
        // frame.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so the names here must match the button objects in
    /// the prefab.
    /// </summary>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "MatchingButton":
                // マッチング機能処理を呼び出し
                {
                    yield return MatchingExec();
                    break;
                }
            case "CancelButton":
                result(GameConstants.WindowResult.BACK_MENU);
                Destroy(gameObject);
                break;
            case "OkButton":
                {
                    // While matching, the Ok button only raises the flag. The poll then ends, and
                    // MatchingExec cancels the room and shows Retry.
                    if (matchingState == MatchingState.Matching)
                    {
                        InterruptionFlag = true;
                    }
                    else if (matchingState == MatchingState.Complete)
                    {
                        // Enters the room that was reserved or watched in this attempt.
                        CommonApi.PvpEnterMap(waitRoomUID);
                    }
                    else if(matchingState == MatchingState.Create)
                    {
                        // Enters the room uid returned by the list call, or 0 if the callback
                        // never sets it.
                        long uid = 0;
                        yield return CommonApi.OfficialPvpListRoomStart((_uid, _rooms) =>
                        {
                            uid = _uid;
                        }, 0, PvInSessionEle.tournament_no);

                        CommonApi.PvpEnterMap(uid);
                    }
                    break;
                }

        }
        yield return null;
    }

    public override void OnBackKey()
    {
        // Ignored while an overlay panel exists; otherwise behaves like the No button.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        result(GameConstants.WindowResult.BACK_MENU);
        Destroy(base.gameObject);
    }

    /// <summary>
    /// Focus order follows GetFocusObjList and does not wrap at either end.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NoLoop, this.gameObject);
    }

    /// <summary>
    /// All three buttons are listed, whatever their current visibility.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(this.MatchingButtonObj);
        list.Add(this.CancelButtonObj);
        list.Add(this.OkButtonObj);

        return list;
    }
}
