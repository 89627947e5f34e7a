/*
 * Runs the client side of one fort siege battle for the player's current field. The static Create
 * coroutine builds a single controller, loads the fort's live info and compares the fort owner
 * with the player's alliance to decide whether the player is attacking or defending. It then moves
 * the inherited state from Non to Create. CreateStateExec shows the attacker's goal text and
 * switches to Playing, after which PlayingStateExec keeps the exit button and count panel alive
 * and ticks a local countdown that is re-synced from the server every few minutes. Server notices
 * for a crystal break or battle finish freeze play and send the player back to the siege reception
 * field. Revive helpers let players pay guild points to restore a guardian, or repair another fort
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using UGUI.DungeonController;
using UnityEngine.SceneManagement;
using PvState = PvController.PvState;

/// <summary>
/// 砦戦の戦い部分のコントローラーです。
/// </summary>
public class TowerAttackController : DungeonControllerSuperClass
{
    /// <summary>
    /// カウント関連UIのプレハブへのパスです。
    /// </summary>
    private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";


    /// <summary>
    /// 無敵になる時間（秒）
    /// </summary>
    private const int START_INVINCIBLE_TIME = 2;

    /// <summary>
    /// 時間取得インターバル
    /// </summary>
    private const int GET_SERVER_TIME_INTERVAL = 300;

    /// <summary>
    /// 蘇生画面の時間
    /// </summary>
    private const int REVIVE_COUNT_TIME = 10;

    /// <summary>
    /// 終わった時のウエイトタイム
    /// </summary>
    private const float EXIT_WAIT_TIME = 5.0f;

    /// <summary>
    /// 砦戦レーダー表示長い距離BRAC1.0対応
    /// </summary>
    public const float SIEGE_RADER_RANGE_LONG = 100.0f;

    /// <summary>
    /// 演出カウントOBJect
    /// </summary>
    GameObject countPre;

    /// <summary>
    /// 自身のインスタンスです。
    /// </summary>
    public static TowerAttackController m_inst = null;

    /// <summary>
    /// 現在のフィールドNo
    /// </summary>
    private int m_NowFieldNo;

    /// <summary>
    /// 砦No
    /// </summary>
    private int m_FortNo;

    /// <summary>
    /// 時間取得時間のカウント
    /// </summary>
    private float m_GetServerTimeCnt = 0.0f;

    /// <summary>
    /// 所属:攻めTrue 守りFalse
    /// </summary>
    private bool m_isAttackGuild;

    /// <summary>
    /// 蘇生のカウントイメージUI
    /// </summary>
    private CountDownUI m_CountUI;

    /// <summary>
    /// 蘇生演者
    /// </summary>
    private FieldPlayerController m_ReviveObject;

    /// <summary>
    /// 砦戦時間帯
    /// </summary>
    private SiegeTimeTableElement m_SiegeTimeTable;

    /// <summary>
    /// 現在の砦情報
    /// </summary>
    private SiegeFortSimpleInfo m_NowFortInfo;

    /// <summary>
    /// 現在の発注リングギルド情報
    /// </summary>
    private AllianceData m_MyAllienceData;

    /// <summary>
    /// 残り時間
    /// </summary>
    private TimeSpan m_RemainTime;

    /// <summary>
    /// 部屋の種類を取得します。
    /// </summary>
    public override RoomType roomType { get { return RoomType.TowerAttack; } }

    /// <summary>
    /// 他メンバーのフレームインする名前やメーターの表示を行うか。
    /// </summary>
    protected override bool isMemberDisp { get { return false; } }

    /// <summary>
    /// 名前の色を変える処理を有効にする。
    /// </summary>
    public override bool enableNameColorChange { get { return true; } }

    /// <summary>
    /// 観戦しているか。
    /// </summary>
    public override bool isWatching { get { return false; } }

    /// <summary>
    /// ダンジョンから退出するとき、ロビーに戻る設定のEntranceNoを返します。
    /// </summary>
    public override byte returnEntranceNo { get { return 13; } }

    /// <summary>
    /// カウント用のUIを保持します。
    /// </summary>
    protected PvpCountPanel countPanel { get; set; }

    /// <summary>
    /// 赤軍の結果用カウントラベルを保持します。
    /// </summary>
    Text redResultCountLabel { get { return countPanel.redResultCountLabel; } }
    /// <summary>
    /// 青軍の結果用カウントラベルを保持します。
    /// </summary>
    Text blueResultCountLabel { get { return countPanel.blueResultCountLabel; } }

    /// <summary>
    /// カウントに表示するラベルを取得します。
    /// </summary>
    protected override Text countLabel { get { return countPanel.countLabel; } }

    /// <summary>
    /// カウントに関する物を保持しているオブジェクトを取得します。
    /// </summary>
    protected override GameObject countObj { get { return (bool)countPanel ? countPanel.gameObject : null; } }

    /// <summary>
    /// PvPの状態取得
    /// </summary>
    /// <returns></returns>
    public PvState GetPvState()
    {
        // Exposes the inherited state field so that outside code can read the battle phase without
        // changing it.
        return state;
    }

    /// <summary>
    /// 砦戦時間
    /// </summary>
    public SiegeTimeTableElement TimeTable
    {
        get { return m_SiegeTimeTable; }
        set { m_SiegeTimeTable = value; }
    }

    /// <summary>
    /// ゲーム継続中
    /// </summary>
    /// <returns></returns>
    public bool IsGamePlaying()
    {
        // Playing and End both count as an ongoing game, so code checking this still sees the
        // battle as running while the end sequence plays; any other state returns false.
        if (state == PvState.Playing || state == PvState.End)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 現在の砦番号
    /// </summary>
    public int FortNo
    {
        get { return m_FortNo; }
        set { m_FortNo = value; }
    }

    /// <summary>
    /// 現在の砦情報
    /// </summary>
    public SiegeFortSimpleInfo NowFortInfo
    {
        get { return m_NowFortInfo; }
        set
        {
            m_NowFortInfo = value;
            // Every assignment also resets the local countdown to the server's remaining battle
            // time, so each fort info refresh corrects the drift that builds up from subtracting
            // frame times in TimeUpdate.
            m_RemainTime = m_NowFortInfo.battle_rest_time;
        }
    }

    /// <summary>
    /// 攻め側の陣営
    /// </summary>
    public bool IsAttackGuild
    {
        get { return m_isAttackGuild; }
        set { m_isAttackGuild = value; }
    }

    /// <summary>
    /// 現在の発注リングデータ
    /// </summary>
    public AllianceData MyAllianceData
    {
        get { return m_MyAllienceData; }
        set { m_MyAllienceData = value; }
    }

    /// <summary>
    /// コントローラーを作成するコルーチンです。
    /// </summary>
    /// <param name="dst">作成したコントローラーを受け取るデリゲートを指示します。</param>
    /// <returns>IEnumerator</returns>
    static public IEnumerator Create(Action<TowerAttackController> dst)
    {
        // A second call while an instance exists ends at once without invoking dst, so a caller
        // waiting on dst gets nothing in that case.
        if (m_inst != null)
        {
            yield break;
        }

        // Adding the component runs Awake immediately, which already stores the instance in m_inst
        // and fills the field number before the fort lookup below uses it.
        GameObject go = new GameObject("TowerAttackController");
        var controller = go.AddComponent<TowerAttackController>();

        m_inst = controller;

        //砦のフィールドINFOを取る
        yield return controller.UpdateFortInfo(controller);

        //自分が攻め側か守り側かを調べる、ギルドIDが違えば攻め側、同じなら守り側
        yield return CommonApi.SiegeGetAllianceInfo((data) =>
        {
            // This relies on UpdateFortInfo having filled NowFortInfo first; the owner alliance
            // number decides the side, so the owning alliance defends and every other alliance
            // attacks.
            controller.MyAllianceData = data;
            if (controller.NowFortInfo.owner_allience_no == data.alli_no)
            {
                controller.IsAttackGuild = false;
            }
            else
            {
                controller.IsAttackGuild = true;
            }
        }, 0);

        //レーダーマークの表示用距離
        CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);

        // Only a fresh controller is moved to Create; a state that has already advanced is left as
        // it is.
        if (controller.state == PvController.PvState.Non)
        {
            controller.state = PvController.PvState.Create;
        }

        //終了時にコントローラーを設定。
        dst(controller);
    }

    /// <summary>
    /// ゲーム起動時に最初に実行されます。
    /// </summary>
    protected override void Awake()
    {
        // Awake reads the channel field once; m_NowFieldNo is not refreshed later, so GetNowFloor
        // and the field checks all use the field the controller was created on.
        base.Awake();
        m_inst = this;
        countPre = (GameObject)Resources.Load("ui/PvController/CountObject");
        m_NowFieldNo = NetManager.inst.channelFieldNo;
        // Awake defaults to the attacking side, and Create overwrites this once the alliance
        // lookup returns.
        m_isAttackGuild = true;
    }

    /// <summary>
    /// 時間更新処理
    /// </summary>
    private void TimeUpdate()
    {
        //落ちた時
        if (state == PvState.End || state == PvState.Non) { return; }

        //残り時間計算
        m_RemainTime = m_RemainTime.Subtract(TimeSpan.FromSeconds(Time.deltaTime));

        //砦の時間更新タイマ
        m_GetServerTimeCnt += Time.deltaTime;
        // With an interval of 300 seconds, the fort info is requested again roughly every five
        // minutes, and the counter restarts from zero, dropping any overshoot. The returned
        // coroutine is not waited on, so the countdown jumps to the server value whenever the
        // reply arrives through the NowFortInfo setter.
        if (GET_SERVER_TIME_INTERVAL <= m_GetServerTimeCnt)
        {
            m_GetServerTimeCnt = 0.0f;
            UpdateFortInfo(this);
        }

        var timeSpan = m_RemainTime;

        // Only the displayed copy is clamped; m_RemainTime itself keeps going below zero until a
        // refresh replaces it.
        if (timeSpan.TotalSeconds <= 0)
        {
            timeSpan = TimeSpan.Zero;
        }
        // Example: 125.7 seconds left gives 2 whole minutes, shown as "02", and 125 % 60 = 5,
        // shown as "05", so the label reads "02:05"; 100 minutes or more would show three minute
        // digits.
        string unitStr = ((int)(timeSpan.TotalSeconds / 60)).ToString("00");
        string secondStr = ((int)timeSpan.TotalSeconds % 60).ToString("00");

        countLabel.text = string.Format("{0}:{1}", unitStr, secondStr);
    }

    /// <summary>
    /// 砦情報を取得
    /// </summary>
    public Coroutine UpdateFortInfo(TowerAttackController controller)
    {
        // Scans every fort for one whose field list contains the current channel field; the loop
        // does not stop early, so the last match wins, and with no match FortNo keeps its previous
        // value.
        for (int fnum = 0; fnum < GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements.Length; fnum++)
        {
            for (int fnum2 = 0; fnum2 < GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements[fnum].fort_field_no.Length; fnum2++)
            {
                if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements[fnum].fort_field_no[fnum2] == NetManager.inst.channelFieldNo)
                {
                    controller.FortNo = GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements[fnum].fort_no;
                }
            }
        }
        // The callback keeps the listed fort whose number matches FortNo; if none matches,
        // NowFortInfo and the countdown stay unchanged.
        return CommonApi.FortInfoListingStart((data) =>
        {
            for (int fnum = 0; fnum < data.Length; ++fnum)
            {
                if (data[fnum].fort_no == controller.FortNo)
                {
                    controller.NowFortInfo = data[fnum];
                }
            }
        });
    }

    /// <summary>
    /// Create状態の処理を行います。
    /// </summary>
    protected override void CreateStateExec()
    {
         // The goal message is shown only once, on the move from Create to Playing.
         PurPoseDisp();

        state = PvState.Playing;

        // countObj is null whenever countPanel is missing or destroyed, so the panel is built here
        // only if it does not exist yet.
        if (!countObj)
        {
            CountUICreate();
        }
    }

    /// <summary>
    /// Playing状態の処理を行います。
    /// </summary>
    protected override void PlayingStateExec()
    {
        // createdExitButton comes from the base class; the button is requested each frame until it
        // has been made.
        if (!createdExitButton)
        {
            UIManager.CreateExitButton(OnExitButtonClick);
        }

        // CountUICreate is called every Playing frame but returns early while the panel exists, so
        // it only rebuilds the panel after CountUIDelete cleared it.
        CountUICreate();
        TimeUpdate();
    }

    /// <summary>
    /// カウントのUIを作成します。
    /// </summary>
    protected override void CountUICreate()
    {
        // Unity's bool conversion treats a destroyed panel as false, so a panel that was destroyed
        // elsewhere is recreated here.
        if (countPanel)
        {
            return;
        }

        //リザルト用のUI
        countPanel = UIUtil.CreateUI<PvpCountPanel>(CountPrefabPath);
        // The owner guild name written just below needs NowFortInfo to be loaded before the first
        // Playing frame.
        UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
        //左上の名前ラベル
        redResultCountLabel.text = m_NowFortInfo.owner_guild_name;
    }

    /// <summary>
    /// カウントのUIを削除します。
    /// </summary>
    protected override void CountUIDelete()
    {
        // countPanel is cleared as well, so the next CountUICreate builds a new panel instead of
        // returning early.
        if (countObj)
        {
            Destroy(countObj);
            countPanel = null;
        }
    }

    /// <summary>
    /// 戻りの処理を行います。
    /// </summary>
    protected override void ExitExec()
    {
       // Damage annulment set by the end notices is lifted before the player is moved back to the
       // siege reception field.
       NetManager.inst.isDamageAnnul = false;
       //砦のロビーへ戻る
       CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldSiegeReception.fieldId, PvController.PV_RETURN_CENTER_POS);
    }

    /// <summary>
    /// 敵陣に入った時の表示
    /// </summary>
    private void PurPoseDisp()
    {
        // Defenders get no goal message; only the attacking side is told what to aim for on each
        // floor.
        if (!m_isAttackGuild)
        {
            return;
        }

        //現在の階層によって
        switch (GetNowFloor(m_NowFieldNo))
        {
            // Floors come from GetNowFloor, where 1 is the first field in the fort's list; a field
            // that belongs to no fort gives 0 and falls into default with no message.
            case 1:
                //水の神殿
                InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_PURPOSE_BOSS_ROOM1), true);
                break;
            case 2:
                //火の神殿
                InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_PURPOSE_BOSS_ROOM2), true);
                break;
            case 3:
                //風の神殿
                InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_PURPOSE_BOSS_ROOM1), true);
                break;
            case 4:
                //地の神殿
                InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_PURPOSE_BOSS_ROOM3), true);
                break;
            case 5:
                //最南端
                InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_PURPOSE_CRYSTAL), true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// fieldnoに対しての階層を返す
    /// </summary>
    /// <returns></returns>
    private int GetNowFloor(int fieldNo)
    {
        // The floor is the field's position in its fort's field list plus one. For example, a
        // field stored at index 2 gives floor 3. The first matching fort wins, and 0 means no fort
        // lists the field.
        int ret = 0;
        SiegeFortsData siegeFortsData = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
        // This loop is bounded by element_count, unlike the other scans in this class, which use
        // the elements array itself.
        for (int fnum = 0; fnum < siegeFortsData.element_count; fnum++)
        {
            for (int fnum2 = 0; fnum2 < siegeFortsData.elements[fnum].fort_field_no.Length; fnum2++)
            {
                if (siegeFortsData.elements[fnum].fort_field_no[fnum2] == fieldNo)
                {
                    //フィールド0を拠点前として階層が拠点前が０～４なので１足す
                    ret = fnum2 + 1;
                    return ret;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 復活処理の開始
    /// </summary>
    /// <param name="objID"></param>
    public void ObjReviveStart(int objID)
    {
        // The task runs on this component, so it ends if the controller is destroyed before the
        // player answers.
        StartCoroutine(ObjReviveTask(objID));
    }

    /// <summary>
    /// 復活処理の開始
    /// </summary>
    /// <returns></returns>
    private IEnumerator ObjReviveTask(int objID)
    {
        // The main UI stays hidden while the revive dialogs are open and is shown again at the end
        // of the task or by DestroyObjReviveUI.
        UIManager.MainUIVisible = false;
        
        SceneManager.invalidGamePlay = false;

        bool res = false;

        SiegeObjectElement ele = GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByID(objID);

        // Objects sharing the dead object's portal number form one group, and the whole group
        // decides which revive flow applies.
        var eleList = GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByPortalNo(ele.portalNo);

        bool isGuildGuardian = false;

        // If any object in the group has the variable name GuildGardian, the paid guardian rebirth
        // flow is used; otherwise the fort repair flow is used.
        for (int eleNum = 0; eleNum < eleList.Count; eleNum++)
        {
            if (eleList[eleNum].var_name == "GuildGardian")
            {
                isGuildGuardian = true;
                break;
            }      
        }

        if (isGuildGuardian)
        {
            // The first lookup searches the player's own alliance for a guardian whose taking
            // state is not zero.
            GuardianData? guardianData = null;
            //ギルドの守護モンスターは死んでしまうと蘇生が出来ない
            yield return CommonApi.GuildGuardianGetInfoLAlli((datas) =>
            {
                if (datas != null)
                {
                    foreach (var info in datas)
                    {
                        if (info.taking_state != 0)
                        {
                            guardianData = info;
                            break;
                        }
                    }
                }
            },
            MyAllianceData.alli_no);

            int takingNum = 0;
            // The second lookup counts the guardians returned across all alliances for the
            // surcharge below. If the own alliance had none, it takes the first returned entry,
            // because the loop breaks right after that assignment.
            yield return CommonApi.GuildGuardianGetInfoLAllAlli((dst) =>
            {
                if (dst != null)
                {
                    //守護してる数
                    takingNum = dst.Length;
                    for (int fnum = 0; fnum < dst.Length; fnum++)
                    {
                        if (guardianData == null)
                        { 
                            //ギルドが守護担当してないなら受注してる　パーティのメンバーの誰かに声をかける
                            guardianData = dst[fnum];
                            break;
                        }
                    }
                }
            });

            bool isYes = false;
            // If neither lookup found a guardian, no cost window appears, isYes stays false and
            // the task goes straight to showing the main UI again.
            if (guardianData != null)
            {
                FacilityData[] m_FacilityDatas = null;
                int cutGP = 0;
                // The first facility whose master entry has type 7 supplies the amount that is
                // taken off the rebirth cost; facilities that are not in the master table are
                // skipped.
                yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
                {
                    m_FacilityDatas = datas;
                    if (datas == null) { return; }
                    foreach (var facilityData in datas)
                    {
                        var faculityEle = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(facilityData.facility_no);
                        if (faculityEle == null)
                        {
                            continue;
                        }

                        if (faculityEle.type == 7)
                        {
                            cutGP = faculityEle.value;
                            break;
                        }
                    }
                });

                //ギルドの持ち金を取る
                long guildPoint = 0;
                yield return CommonApi.GetGuildInfoStart((info, members) =>
                {
                    guildPoint = info.deliveryPoint;
                }, 0);

                GuildGuardianInfoListElement guardianMobInfo = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(guardianData.Value.mob_no);

                int multiCost = 0;
                // A missing SiegeMultiGuardianCost constant leaves the surcharge per extra
                // guardian at 0.
                var conEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("SiegeMultiGuardianCost");
                if (conEle != null)
                {
                    multiCost = int.Parse(conEle.value[0]);
                }

                int costPoint = 0;
                // Example: cost_gp 500, facility cut 100, three guardians counted and a surcharge
                // of 50 gives 500 - 100 + 50 × 2 = 500. With one guardian there is no surcharge, a
                // negative result is clamped to 0, and an unknown monster leaves the cost at 0.
                if (guardianMobInfo != null)
                {
                    //ギルド所有モンスターのコストにカットする、手数料を+
                    costPoint = (guardianMobInfo.cost_gp - cutGP + (takingNum > 1 ? multiCost * (takingNum - 1) : 0));
                    if (costPoint <= 0)
                    {
                        costPoint = 0;
                    }
               }


                //ギルド持ち金表示ウィンドウの表示
                var wnd = GuildGuardianRebirthWindow.Create((result) =>
                {
                    // The window's answer is stored in isYes and read only after the window has
                    // gone.
                    isYes = result;
                },
                    StringTable.GetStringTable(StringTable.TableData.SIEGE_DIED_BY_MONSTER),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_REBIRTH_MONSTER), costPoint.ToString()) + "\n\n" + "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.SIEGE_REBIRTH_MONSTER_SECOND),
                    StringTable.GetStringTable(StringTable.TableData.SIEGE_REBIRTH_GUILD_POINT_TITLE),
                    StringTable.GetStringTable(StringTable.TableData.GUILD_DELIVERY_POINT) + guildPoint.ToString(),
                    StringTable.GetStringTable(StringTable.TableData.SIEGE_REBIRTH),
                    StringTable.GetStringTable(StringTable.TableData.BTN_YES), false);

                // The loop waits one frame at a time until wnd compares equal to null.
                while (wnd != null)
                {
                    yield return null;
                }

            }

            //蘇生処理が選択されたとき
            if (isYes)
            {
                // Agreeing to pay opens a second, timed confirmation that counts down from
                // REVIVE_COUNT_TIME (10).
                int time = REVIVE_COUNT_TIME;
                m_CountUI = CountDownUI.Create(time,
                StringTable.GetStringTable(StringTable.TableData.SIEGE_DIED_BY_MONSTER),
                StringTable.GetStringTable(StringTable.TableData.SIEGE_REVIVE_REQUEST),
                StringTable.GetStringTable(StringTable.TableData.BTN_YES),
                    (pressedYes) =>
                    {
                        res = pressedYes;
                    });

                // The loop ends when the countdown UI is destroyed, either when the player answers
                // or when DestroyObjReviveUI removes it; res stays false unless yes was pressed.
                while (m_CountUI)
                {
                    yield return null;
                }

                if (res)
                {
                    // The rebirth request sends the chosen guardian's uid together with the dead
                    // object's id.
                    ServerApiResult rebirthResult = ServerApiResult.FAILED;
                    //復活してもらう
                    yield return CommonApi.GuildGuardianRebirth((result) =>
                    {
                        rebirthResult = result;
                    }, guardianData.Value.uid, ele.id);
                }
            }
        }
        else
        {
            // For an object that is not a guardian, the player is asked whether to revive it, with
            // the same timed countdown.
            int time = REVIVE_COUNT_TIME;
            m_CountUI = CountDownUI.Create(time, StringTable.GetStringTable(StringTable.TableData.SIEGE_REVIVE_ASK_ON),
                StringTable.GetStringTable(StringTable.TableData.SIEGE_WANT_TO_REVIVE),
                StringTable.GetStringTable(StringTable.TableData.BTN_YES),
                (pressedYes) =>
                {
                    res = pressedYes;
                });

            while (m_CountUI)
            {
                yield return null;
            }

            if (res)
            {
                //修理予定のモブIDを記載
                SiegeObjectElement mobele = null;
                for (int objNum = 0; objNum < eleList.Count; objNum++)
                {
                    if (eleList[objNum].var_name == "Gardian" || eleList[objNum].var_name == "GateDef")
                    {
                        mobele = eleList[objNum];
                    }
                }

                // A confirmed answer sends a repair request for the dead object itself.
                yield return CommonApi.FortRepairStart((repairResult) =>
                {
                }, ele.id);
            }
        }

        // The main UI comes back after either flow, including when the player declined or no
        // guardian was found.
        UIManager.MainUIVisible = true;
    }

    /// <summary>
    /// 復活処理のUI破棄処理
    /// </summary>
    public void DestroyObjReviveUI()
    {
        // Destroying the countdown from outside ends the waiting loop in ObjReviveTask, which then
        // goes on with whatever answer res holds.
        if (m_CountUI)
        {
            Destroy(m_CountUI.gameObject);      
        }
        m_CountUI = null;
        UIManager.MainUIVisible = true;
    }

    /// <summary>
    /// ObjectのNPCを生成
    /// </summary>
    /// <param name="objID"></param>
    public void CreateReviveObject(int objID)
    {
        SiegeObjectElement siEle = GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByID(objID);
        // Objects on other fields are ignored, since only the current field's revive point is
        // spawned here.
        if (siEle.fieldNo != m_NowFieldNo)
        {
            //今いるフィールドと違うなら処理しない
            return;
        }
        // Defenders are told which of their fields is regenerating, using that field's display
        // name.
        if (!IsAttackGuild)
        {
            //陣地の攻め側HP表示
            FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_NowFieldNo);
            InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_PURPOSE_REGENERATION), field.field_jname), true);
        }

        // The NPC used as the revive marker comes from a constant table entry; a missing entry or
        // a non-numeric value makes this line throw.
        int siegeRegeNPC = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_REGENE_NPC_NO).value[0]);
        NPCElement siegeRegeEle = GlobalResources.GLOBAL_RESOURCES.npcData.find(siegeRegeNPC);

        // The object's rotation is written into the shared NPC table element before spawning, so
        // the spawned NPC faces the right way.
        siegeRegeEle.directionY = siEle.rot;

        // The spawn callback places the NPC at the siege object's stored position and tags it with
        // the object id, which DestroyReviveObject later uses; m_ReviveObject keeps only the
        // latest spawn.
        StartCoroutine(
        SceneManager.npcManager.AddNPCTaskSiegeObj( (siegeObject) =>
        {
            m_ReviveObject = siegeObject;

            m_ReviveObject.transform.position = new Vector3(siEle.pos.x, siEle.pos.y, siEle.pos.z);

            m_ReviveObject.siegeObjectID = siEle.id;
        }, siegeRegeEle, objID)
        );
    }

    /// <summary>
    /// ReviveObjectを消す
    /// </summary>
    public void DestroyReviveObject(int obj_id)
    {
        // Removal goes by siege object id, the tag set in CreateReviveObject.
        SceneManager.npcManager.DestroyNPCBySiegeObjID(obj_id);
    }

    /// <summary>
    /// 砦戦フィールドかどうか
    /// </summary>
    public static bool CheckSiegeField(int fieldNo)
    {
        // Being static, this check works before any controller exists and returns false while the
        // fort table is not loaded.
        if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData == null || GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements == null)
        {
            return false;
        }

        foreach (var fortsElem in GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements)
        {
            foreach (var field in fortsElem.fort_field_no)
            {
                //1回テーブルのフィールドNoは０が入っているので０を除外
                if (field == 0)
                {
                    continue;
                }

                if (field == fieldNo)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// RecieveCrystalBreakを受け取る
    /// </summary>
    public void RecieveCrystalBreak(string[] argS)
    {
        // The crystal break freezes the round before the message: it clears all UI, blocks play,
        // annuls damage, stops the player and moves the state to ExitWait.
        UIManager.inst.AllUIDelete();
        UIManager.MainUIVisible = false;

        SceneManager.invalidGamePlay = true;

        NetManager.inst.isDamageAnnul = true;

        PlayerController.inst.DoIdling();
        state = PvState.ExitWait;

        // The message uses argS[2], so the notice must carry at least three arguments.
        StartCoroutine(CrystalBreakTask(argS));
    }

    /// <summary>
    /// RecieveCrystalBreak内の処理部分
    /// </summary>
    private IEnumerator CrystalBreakTask(string[] argS)
    {
        InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_CRYSTAL_BREAK), argS[2]), true);

        // The result stays on screen for EXIT_WAIT_TIME (5 seconds) before the player is sent back
        // to reception.
        yield return new WaitForSeconds(EXIT_WAIT_TIME);
        ExitExec();
    }

    /// <summary>
    /// FinishRecieveを受け取る
    /// </summary>
    public void FinishRecieve(string[] argS)
    {
        // Follows the same freeze sequence as RecieveCrystalBreak before the finish message is
        // shown.
        UIManager.inst.AllUIDelete();
        UIManager.MainUIVisible = false;

        SceneManager.invalidGamePlay = true;

        NetManager.inst.isDamageAnnul = true;

        PlayerController.inst.DoIdling();
        state = PvState.ExitWait;

        StartCoroutine(FinishRecieveTask(argS));
    }

    /// <summary>
    /// FinishRecieve内の処理部分
    /// </summary>
    private IEnumerator FinishRecieveTask(string[] argS)
    {
        // The fort name comes from the fort whose field list contains the current field; the last
        // match wins and stays empty if none matches.
        string fortName = string.Empty;

        foreach (var fortsElem in GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements)
        {
            foreach (var field in fortsElem.fort_field_no)
            {
                if (field == m_NowFieldNo)
                {
                    fortName = fortsElem.fort_name;
                }
            }
        }

        // The message combines argS[2] from the notice with the fort name, then waits 5 seconds
        // before leaving.
        InformTextWindow.ShowText( string.Format( StringTable.GetStringTable(StringTable.TableData.SIEGE_FINISH), argS[2], fortName), true);

        yield return new WaitForSeconds(EXIT_WAIT_TIME);
        ExitExec();
    }

    /// <summary>
    /// Destroyされる時の処理を行います。
    /// </summary>
    void OnDestroy()
    {
        //レーダーマークの表示用距離
        CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());

        // Damage annulment is also cleared here, in case the controller is destroyed while an end
        // sequence is waiting, and m_inst is reset so that Create can build a new controller.
        NetManager.inst.isDamageAnnul = false;

        m_inst = null;
    }

    /// <summary>
    /// 対応するフィールドへ移動したか
    /// </summary>
    public static bool CheckAfterSiegeField(int fieldNo)
    {
        // Unlike CheckSiegeField, this matches the fort's released field list rather than its
        // battle fields, and does not skip 0.
        if (GlobalResources.GLOBAL_RESOURCES.siegeFortsData == null || GlobalResources.GLOBAL_RESOURCES.siegeFortsData.elements == null)
        {
            return false;
        }

        var datasEle = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
        foreach (var fortsElem in datasEle.elements)
        {
            foreach (var field in fortsElem.released_field_no)
            {
                if (fieldNo == field)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 開始何秒無敵にするか
    /// </summary>
    public void StartInvincible()
    {
        //デフォルトは定数テーブルが正しく読み込まれなかった時
        int time = START_INVINCIBLE_TIME;

        var conEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_START_INVINCIBLE_TIME);
        // The constant table value replaces the default of 2 seconds only when the entry exists
        // and its first value is not empty; a non-numeric value throws from int.Parse.
        if (conEle != null && conEle.value[0] != string.Empty)
        {
            time = int.Parse(conEle.value[0]);
        }

        // Damage is annulled for the chosen number of seconds at the start of play.
        NetManager.inst.SpecifiedSecondDamageAnnul(time);
    }

    /// <summary>
    /// 退出ボタンの演出を行ったあと、結果を返すコルーチンです。終了したら、引数で渡されたメソッドを実行します。
    /// </summary>
    /// <param name="res">演出の結果を受け取るメソッドを指示します。</param>
    protected override IEnumerator ExitButtonExec(Action<bool> res)
    {
        // The yes or no answer is passed straight to res, which the base class uses to decide
        // whether to leave.
        var exitWindow = GuildManager.CreateYesNoWindow((isYes) =>
        {
            res(isYes);
        }, StringTable.GetStringTable(StringTable.TableData.SIEGE_EXIT_NOTICE), StringTable.GetStringTable(StringTable.TableData.SIEGE_MOVE_QUESTION), GameConstants.UI_ROOT_PATH);

        while (exitWindow)
        {
            // If the count panel vanishes while the question is open, for example after
            // CountUIDelete, the window is destroyed at once and the loop stops.
            if (!countObj)
            {
                DestroyImmediate(exitWindow);
                break;
            }
            yield return null;
        }
    }
}
