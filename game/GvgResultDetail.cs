/*
 * Match result window that lists teams five per page with their guild names, plus the local
 * player's name, level, kill/death record and ranking points. Create or CreateRankingGvG
 * instantiates the prefab and stores the team ranks. Start then loads the matching bar prefab and
 * runs InfoUpdate, which fetches the room players, finds the local player, computes the page count
 * and draws page 1. CreateExec rebuilds the bars for numPage each time and waits until every guild
 * name lookup has reported back; names are cached per guild number across pages. Paging wraps
 * around, and the exit button or back key destroys the window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GvgResultDetail : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel ExitButtonLabel;

    [SerializeField]
    private UILabel PlayerNameLabel;
    [SerializeField]
    private UILabel PlayerLevelLabel;
    [SerializeField]
    private UILabel PlayerScoreLabel;
    [SerializeField]
    private UILabel PlayerLevelTextLabel;
    [SerializeField]
    private UILabel PlayerRankingPointLabel;

    [SerializeField]
    private InputCheck PageInput;
    [SerializeField]
    private UILabel PageLabel;
    [SerializeField]
    private GameObject LeftPageObj;
    [SerializeField]
    private GameObject RightPageObj;

    [SerializeField]
    private UIGrid m_Grid;

    /// <summary>
    /// Holds only the current page's bars; they are destroyed and rebuilt on each page change.
    /// </summary>
    private List<GameObject> barList;  //プレイヤーバー保存場所

    private GameObject barPrefab;

    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 55f, -1f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 300f);
    private readonly int BAR_SIZE = 60;
    private readonly int DispBarMax = 5;

    /// <summary>
    /// Maps guild number to name and is filled by guildNameSet, so revisiting a page sends no
    /// request for a guild already known.
    /// </summary>
    private CompactDictionary<int, string> guildNamesDic;

    private List<PacketRecieveHandler> pendingHandlers = new List<PacketRecieveHandler>();

    private PvController.TeamRank[] teamRanks;
    /// <summary>
    /// Stays empty when the local character is not among the room players; the own-player labels
    /// are then hidden and no bar is highlighted.
    /// </summary>
    private PvpRoomPalyerInfo? myInfo;
    private readonly int MAX_BAR_COUNT = 5;
    private int pageMax = 1;
    private int numPage = 1;
    private bool m_rankingGvGMode = false;

    public static GvgResultDetail Create(PvController.TeamRank[] in_teamRanks)
    {
        GvgResultDetail window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/GvgResultDetailWindow").GetComponent<GvgResultDetail>();
        window.Init(in_teamRanks);
        return window;
    }

    public static GvgResultDetail CreateRankingGvG(PvController.TeamRank[] in_teamRanks)
    {
        GvgResultDetail window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/GvgRankingResultDetailWindow").GetComponent<GvgResultDetail>();
        window.Init(in_teamRanks);
        // The flag is set after Init but before Start runs, so Start sees it when choosing the bar
        // prefab. Awake runs inside CreateUi and cannot see it.
        window.m_rankingGvGMode = true;

        return window;
    }

    private void Init(PvController.TeamRank[] in_teamRanks)
    {
        this.teamRanks = in_teamRanks;
    }


    protected override void Awake()
    {
        base.Awake();

        barList = new List<GameObject>();

        //ギルド名キャッシュ
        guildNamesDic = new CompactDictionary<int, string>();

        //ラベル記述
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GVG_RESULT);
        ExitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
    }

    private void OnDestroy()
    {
        if (NetManager.inst != null)
        {
            foreach (PacketRecieveHandler h in pendingHandlers)
            {
                NetManager.inst.packetRecieveEvent -= h;
            }
        }
        pendingHandlers.Clear();
    }
    IEnumerator Start()
    {
        if (m_rankingGvGMode)
        {
            barPrefab = (GameObject)Resources.Load("ui/PvController/GvgRankingResultBar");
        }
        else
        {
            barPrefab = (GameObject)Resources.Load("ui/PvController/GvgResultBar");
        }

        yield return InfoUpdate();
    }

    IEnumerator InfoUpdate()
    {
        CommonUtil.CreateConnectDialog();
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            infos =>
            {
                foreach (PvpRoomPalyerInfo data in infos)
                {
                    // Matches on the field player's playerNo; if several entries match, the last
                    // one wins.
                    if (data.character_no == PlayerController.inst.fieldPlayer.playerNo)
                    {
                        myInfo = data;
                    }
                }
            }
        );

        if (!myInfo.HasValue)
        {
            // The whole own-player section is hidden when the player is not found.
            this.PlayerNameLabel.enabled = false;
            this.PlayerLevelLabel.enabled = false;
            this.PlayerScoreLabel.enabled = false;
            this.PlayerLevelTextLabel.enabled = false;
            if( null != this.PlayerRankingPointLabel )
            {
                this.PlayerRankingPointLabel.enabled = false;
            }
        }
        else
        {
            PlayerNameLabel.text = myInfo.Value.name;
            PlayerLevelLabel.text = myInfo.Value.base_lv.ToString();
            PlayerScoreLabel.text = myInfo.Value.all_kill_count + "/" + myInfo.Value.all_dead_count;

            // Ranking points are shown only in ranking mode, and only when the prefab has the
            // label.
            if( null != this.PlayerRankingPointLabel && m_rankingGvGMode )
            {
                PlayerRankingPointLabel.text = myInfo.Value.rankingScore + "P";
            }
        }




        // Rounds up: 12 teams give 2 full pages plus a remainder of 2, so 3 pages. 0 teams give 0,
        // which is forced to 1 so the label reads 1/1.
        pageMax = teamRanks.Length / MAX_BAR_COUNT;
        if (teamRanks.Length % MAX_BAR_COUNT > 0)
        {
            pageMax += 1;
        }
        if (pageMax == 0)
        {
            pageMax += 1;
        }

        LabelUpdate();
        yield return CreateExec();
    }

    IEnumerator CreateExec()
    {
        CommonUtil.CreateConnectDialog();
        DeleteBar();

        // Example: page 3 with 12 teams gives startPos 10 and max 2, so bars are built for teams
        // 10 and 11.
        int startPos = (numPage - 1) * MAX_BAR_COUNT;
        int max = teamRanks.Length - startPos;
        if (max > MAX_BAR_COUNT)
        {
            max = MAX_BAR_COUNT;
        }

        int cnt = 0;
        for (int i = startPos; i < startPos + max; i++)
        {
            GameObject barObject = CommonApi.CreatePreUI(barPrefab, m_Grid.transform);
            if (barObject != null)
            {
                GvgResultBar bar = barObject.GetComponent<GvgResultBar>();

                var myTeamRank = teamRanks[i];
                if (m_rankingGvGMode)
                {
                    bar.SetRankingGvGInfo(myTeamRank.teamInfo, myTeamRank.rank);
                }
                else
                {
                    bar.SetInfo(myTeamRank.teamInfo, myTeamRank.rank);
                }

                // Each lookup calls back exactly once: at once if the name is cached or the guild
                // number is not positive, and later if a request is needed. cnt counts these
                // callbacks.
                GuildNameSet(
                    res =>
                    {
                        cnt++;
                    }, myTeamRank.teamInfo, bar
                );
                if (myInfo != null)
                {
                    // The own team's bar is found by matching team_type.
                    if (myTeamRank.teamInfo.team_type == myInfo.Value.team_type)
                    {
                        bar.SetSelectColor();
                    }
                }
                barList.Add(barObject);
            }
        }

        m_Grid.Reposition();
        // Waits one frame at a time until every bar actually created has had its guild lookup
        // report back, and only then removes the connect dialog.
        while (barList.Count > cnt)
        {
            yield return null;
        }

        CommonUtil.DeleteConnectDialog();
    }

    private void DeleteBar ()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                // DestroyImmediate removes the old bars at once, so the next Reposition lays out
                // only the new ones; Destroy would delay removal to the end of the frame.
                GameObject.DestroyImmediate(barList[i]);
            }
            barList.Clear();
        }
    }

    /// <summary>
    /// ギルド名取得
    /// </summary>
    /// <param name="res">完了通知</param>
    /// <param name="info">チーム情報</param>
    /// <param name="bar">名前を設定するバー</param>
    /// <returns>開始したコルーチン</returns>
    public Coroutine GuildNameSet( Action<bool> res, PvpRoomTeamInfo info, GvgResultBar bar )
    {
        return StartCoroutine( this.guildNameSet( res, info, bar ) );
    }

    /// <summary>
    /// ギルド名取得
    /// </summary>
    /// <param name="res">完了通知</param>
    /// <param name="info">チーム情報</param>
    /// <param name="bar">名前を設定するバー</param>
    IEnumerator guildNameSet( Action<bool> res, PvpRoomTeamInfo info, GvgResultBar bar )
    {
        // A team without a positive guild number keeps the prefab's name text.
        if(info.guild_no <= 0)
        {
            res(true);
            yield break;
        }

        if (guildNamesDic.ContainsKey(info.guild_no))
        {
            string name = guildNamesDic[info.guild_no];
            bar.SetName(name);
        }
        else
        {
            GuildInfoGetRespons g_res = null;
            // The request is sent, then a handler is subscribed that ignores responses for other
            // guilds by comparing guild_no; the coroutine checks every frame until the matching
            // response arrives, with no time limit.
            NetManager.inst.SendPacket(new GuildInfoGetRequest(info.guild_no, false, false, false), true);
            PacketRecieveHandler handler = (packetType, packet) =>
            {
                if (packet is GuildInfoGetRespons)
                {
                    if (((GuildInfoGetRespons)packet).info.guild_no == info.guild_no)
                    {
                        g_res = ((GuildInfoGetRespons)packet);
                    }
                }
            };
            NetManager.inst.packetRecieveEvent += handler;
            pendingHandlers.Add(handler);
            while (g_res == null)
            {
                yield return null;
            }
            // Unsubscribes once the answer has arrived, so the handler does not stay attached to
            // NetManager.
            NetManager.inst.packetRecieveEvent -= handler;
            pendingHandlers.Remove(handler);

            if (!guildNamesDic.ContainsKey(info.guild_no))
            {
                guildNamesDic.Add(info.guild_no, g_res.info.name);
            }
            if (bar != null)
            {
                bar.SetName(g_res.info.name);
            }
        }

        res(true);
    }

    /// <summary>
    /// ページ更新
    /// </summary>
    /// <param name="in_page">表示するページ</param>
    private void PageUpdate(int in_page)
    {
        // With a single page, the arrows and the input do nothing and nothing is redrawn.
        if (pageMax <= 1)
        {
            return;
        }
        int tmpPage = in_page;
        // Wraps around: 0 becomes the last page and pageMax+1 becomes page 1; for example, with 3
        // pages, pressing right on page 3 goes to page 1.
        if (tmpPage < 1)
        {
            tmpPage = pageMax;
        }
        else if (tmpPage > pageMax)
        {
            tmpPage = 1;
        }

        this.numPage = tmpPage;
        LabelUpdate();
        StartCoroutine(CreateExec());
    }

    private void LabelUpdate()
    {
        // The label is the localized prefix followed by numPage/pageMax, such as 2/3; the input
        // box mirrors numPage.
        PageLabel.text = StringTable.GetStringTable(StringTable.TableData.PAGE) + numPage + "/" + this.pageMax;
        PageInput.text = numPage.ToString();
    }

    /// <summary>
    /// ボタンクリック判定
    /// </summary>
    /// <param name="component">ボタンオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
        case "ExitButton":
            GameObject.DestroyImmediate(this.gameObject);
            break;
        case "LeftPageButton":
            PageUpdate(numPage - 1);
            break;
        case "RightPageButton":
            PageUpdate(numPage + 1);
            break;
        }
    }
    public override void OnBackKey ()
    {
        GameObject.DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// エンターが押された際の処理
    /// </summary>
    /// <param name="component">入力オブジェクト</param>
    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            // The typed text is converted with bounds 1 and pageMax, and the result is written
            // back to the input before the redraw.
            this.numPage = CommonUtil.StringToInt(1, pageMax, this.PageInput.text);
            this.PageInput.text = this.numPage.ToString();
            PageUpdate(numPage);
        }
    }
}
