/*
 * Shows one guild's member list in pages of ten rows and opens a member's profile when a row is
 * clicked. Create picks the plain or league layout and records the parent ranking window. Awake
 * builds a fixed pool of ten bars once and hooks up the paging and click callbacks. The caller
 * then runs SetInfo as a coroutine, which fetches the members and fills page 1; after that, paging
 * only rewrites the pooled bars from m_GuildMemberInfo. In league mode the window handles its own
 * close button, back key and focus graph, and reports closing through Result; otherwise its focus
 * links go into the parent ranking window's focus component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GvgRankingTeamInfo : UiPanelControl
{
    //表示するBar数
    private const int MAX_BAR_COUNT = 10;

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel CloseLabel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    //自分自身のランク表記顔色
    private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

    /// <summary>
    /// Holds exactly MAX_BAR_COUNT bars, all created in Awake; slot i always shows member
    /// (page-1)*10+i of the current page.
    /// </summary>
    private List<TimeAttackJoinPlayerBar> m_BarList;
    private GameObject m_BarPrefab;

    /// <summary>
    /// Stays null until the SetInfo request callback runs; UpdateBar reads it without a null check,
    /// so no page drawing may happen before SetInfo has fetched the data.
    /// </summary>
    private GuildMemberInfo[] m_GuildMemberInfo;

    private GvgRanking m_RankingWindow;

    // リーグモード有効中
    private bool m_enableGvLeagueMode = false;

    // UIフォーカス制御コンポーネント
    private UIFocusableComponent m_FocusCom = null;

    // ウィンドウを閉じた時のコールバック
    private System.Action m_Result = null;

    public GameObject DefaultFocusObj
    {
        get {
            // Returns the first pooled bar whenever Awake has run, even if that bar is hidden
            // because the list is empty.
            return (this.m_BarList != null && 0 < this.m_BarList.Count) ? this.m_BarList[0].gameObject : null;
        }
    }

    public System.Action Result
    {
        get {
            return m_Result;
        }
        set {
            m_Result = value;
        }
    }

    /// <summary>
    /// 生成
    /// GvgRankingTeamInfo
    /// </summary>
    /// <returns>生成されたGvgRankingTeamInfo</returns>
    public static GvgRankingTeamInfo Create(GvgRanking in_ranking)
    {
        // The layout prefab is chosen from the same league flag that Awake caches, so the layout
        // and the behaviour always match.
        bool isEnableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();
        GvgRankingTeamInfo desc = null;
        if(!isEnableGvLeagueMode)
        {
            desc = CommonApi.CreateUi("UI Root (2D)", "ui/PvController/GvGRankingTeamInfoWindow").GetComponent<GvgRankingTeamInfo>();
        }
        else
        {
            desc = CommonApi.CreateUi("UI Root (2D)", "ui/PvController/GvGRankingWithLeagueTeamInfoWindow").GetComponent<GvgRankingTeamInfo>();
        }
        // The parent is set only after instantiation, so Awake cannot use it; ClickBar and the
        // non-league branch of AddFocusEle depend on it.
        desc.m_RankingWindow = in_ranking;

        return desc;
    }

    protected override void Awake()
    {
        base.Awake();

        m_enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();

        //プレイヤーBarリスト生成
        m_BarList = new List<TimeAttackJoinPlayerBar>();
        m_BarPrefab = (GameObject)Resources.Load("ui/PvController/GvgRankingJoinPlayerBar");
        if(m_enableGvLeagueMode)
        {
            // Only the league layout relabels the close button; otherwise the prefab's text stays.
            CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.GVG_RANKING_LEAGUE_WARD_CLOSE);
        }
        CreateBar();

        // A page change from BarPageCtrl only redraws the pool; UpdateBar reads the new page back
        // from NowPage.
        m_BarPageCtrl.UpdateFunc = page =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = bar =>
        {
            ClickBar(bar);
        };
    }

    /// <summary>
    /// ギルド情報を取得してメンバー一覧を表示
    /// </summary>
    /// <param name="guildNo">ギルド番号</param>
    /// <returns></returns>
    public IEnumerator SetInfo(int guildNo)
    {
        CommonUtil.CreateConnectDialog();
        // The yield waits for the guild info request; its callback sets the title and the member
        // array before the code below runs.
        yield return CommonApi.GetGuildInfoStart(
            (info, member) =>
            {
                TitleLabel.text = info.name;
                m_GuildMemberInfo = member;
            },
            guildNo, true
        );

        // The pager gets the member total and the page size only after the data has arrived, and
        // then starts on page 1.
        m_BarPageCtrl.CalcMaxPage(m_GuildMemberInfo.Length, MAX_BAR_COUNT);

        m_BarPageCtrl.NowPage = 1;
        UpdateBar();
        CommonUtil.DeleteConnectDialog();

        if( m_enableGvLeagueMode )
        {
            // Focus is built only in league mode, and only once the bars hold data.
            SetFocus();
        }
    }

    private void CreateBar ()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // Each bar is a child of the scroll root and gets a UIDragPanelContents tied to the
            // draggable panel, so dragging on a row scrolls the list.
            TimeAttackJoinPlayerBar bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TimeAttackJoinPlayerBar>();
            UIDragPanelContents content = bar.gameObject.AddComponent<UIDragPanelContents>();
            content.draggablePanel = m_ScrollBarPanel.draggablePanel;

            m_ScrollBarPanel.AddBar(bar.gameObject);
            // Bars stay hidden until UpdateBar fills them with a member.
            bar.gameObject.SetActive(false);
            m_BarList.Add(bar);
        }
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    //ページ番号からBar内情報を更新
    private void UpdateBar ()
    {
        // Example: on page 3, playerNo is 20; with 24 members, bars 0–3 show members 20–23 and
        // bars 4–9 are hidden.
        int playerNo = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            int info_no = playerNo + i;
            if (info_no < m_GuildMemberInfo.Length)
            {
                m_BarList[i].gameObject.SetActive(true);

                GuildMemberInfo info = m_GuildMemberInfo[info_no];
                m_BarList[i].PlayerNo = info.charactor_no;
                m_BarList[i].Name = info.name;
                m_BarList[i].Level = info.lv;
                string job_name = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName( info.job_no );
                m_BarList[i].JobName = job_name;

                // The logged-in character's row is green and every other row white; the colour is
                // set each time because pooled bars are reused across pages.
                if (ShortCutManager.m_inst.loginCharaNo == info.charactor_no)
                {
                    m_BarList[i].LabelColorSet(Color.green);
                }
                else
                {
                    m_BarList[i].LabelColorSet(Color.white);
                }
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }
        // Resets the scroll so each page starts at the top.
        m_ScrollBarPanel.ScrollReset();
    }

    private void ClickBar (GameObject barObject)
    {
        if (barObject == null)
        {
            return;
        }
        TimeAttackJoinPlayerBar bar = barObject.GetComponent<TimeAttackJoinPlayerBar>();
        if (bar == null)
        {
            return;
        }
        // Clicking your own row does nothing.
        if (bar.PlayerNo == PlayerController.inst.fieldPlayer.playerNo)
        {
            return;
        }

        // Both windows are hidden while the profile is open. The profile callback shows this
        // window again, and in non-league mode the ranking window too; in league mode the ranking
        // window stays hidden.
        FriendProfileExec FriendProfile = FriendProfileExec.Create(
            (res) =>
            {
                if(!m_enableGvLeagueMode)
                {
                    this.gameObject.SetActive(true);
                    m_RankingWindow.gameObject.SetActive(true);
                }
                else
                {
                    this.gameObject.SetActive(true);
                }
            }
            , bar.PlayerNo);
        m_RankingWindow.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

    }

    /// <summary>
    /// ボタンクリック判定
    /// </summary>
    /// <param name="component">ボタンオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // In non-league mode clicks are ignored here.
        if( m_enableGvLeagueMode )
        {

            switch (component.name)
            {
            case "CloseButton":
                CloseWindow();
                break;
            default:
                break;
            }

        }
    }

    //リーグモードのとき上書き
    public override void OnBackKey()
    {
        // Without league mode the back key does nothing in this class.
        if( m_enableGvLeagueMode )
        {
            CloseWindow();
        }
    }

    private void CloseWindow()
    {
        if( m_enableGvLeagueMode )
        {
            // The window is deactivated, not destroyed, so the bar pool and member data remain and
            // it can be shown again.
            this.gameObject.SetActive( false );

            if( null != m_Result )
            {
                m_Result();
            }
        }
    }

    private void SetFocus()
    {
        // The null check builds the focus component only once, so calling SetInfo again adds no
        // second component and no duplicate links.
        if( m_enableGvLeagueMode && null == m_FocusCom )
        {
            m_FocusCom = UIFocusableComponent.CreateAndSetFocus( this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Linkage, this.gameObject );
            this.AddFocusEle();
        }
    }


    /// <summary>
    /// The list holds the ten bars in order, then the pager objects, then (in league mode) the
    /// close button, which is the parent of CloseLabel.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();

        foreach( TimeAttackJoinPlayerBar bar in m_BarList )
        {
            focusObjList.Add( bar.gameObject );
        }

        focusObjList.AddRange( m_BarPageCtrl.GetFocusObjList() );

        if( m_enableGvLeagueMode )
        {
            focusObjList.Add( this.CloseLabel.transform.parent.gameObject );
        }

        return focusObjList;
    }

    public void AddFocusEle()
    {
        if( !m_enableGvLeagueMode )
        {
            // In non-league mode the links go into the ranking window's focus component, so
            // nothing is added until that window has one.
            if( null == this.m_RankingWindow || null == this.m_RankingWindow.FocusCom )
            {
                return;
            }

            UIFocusableComponent rankingComp = this.m_RankingWindow.FocusCom;
            GameObject rankingDefFocusObj = this.m_RankingWindow.DefaultFocusObj;

            for( int i = 0; i < this.m_BarList.Count; ++i )
            {
                // The bars form a vertical chain: the first bar's previous neighbour is the right
                // arrow and the last bar's next neighbour is the left arrow. Index 9 further down
                // is always the last bar, because the pool always holds ten.
                GameObject left_top = i == 0 ? m_BarPageCtrl.RightArrowObject : this.m_BarList[ i - 1 ].gameObject;
                GameObject right_bottom = i >= this.m_BarList.Count - 1 ? m_BarPageCtrl.LeftArrowObject : this.m_BarList[ i + 1 ].gameObject;

                UIFocusableItemLinkElem linkElem = new UIFocusableItemLinkElem( this.m_BarList[ i ].gameObject, left_top, right_bottom, rankingDefFocusObj, rankingDefFocusObj );
                rankingComp.AddItemLinkElem( linkElem );
            }

            // All three pager controls link back to the last and first bars, and they chain
            // sideways from left arrow to page input to right arrow to the ranking window's
            // default object.
            UIFocusableItemLinkElem left = new UIFocusableItemLinkElem( this.m_BarPageCtrl.LeftArrowObject, this.m_BarList[ 9 ].gameObject, this.m_BarList[ 0 ].gameObject, this.m_BarPageCtrl.PageInputObject, rankingDefFocusObj );
            UIFocusableItemLinkElem page = new UIFocusableItemLinkElem( this.m_BarPageCtrl.PageInputObject, this.m_BarList[ 9 ].gameObject, this.m_BarList[ 0 ].gameObject, this.m_BarPageCtrl.RightArrowObject, this.m_BarPageCtrl.LeftArrowObject );
            UIFocusableItemLinkElem right = new UIFocusableItemLinkElem( this.m_BarPageCtrl.RightArrowObject, this.m_BarList[ 9 ].gameObject, this.m_BarList[ 0 ].gameObject, rankingDefFocusObj, this.m_BarPageCtrl.PageInputObject );

            rankingComp.AddItemLinkElem( left );
            rankingComp.AddItemLinkElem( page );
            rankingComp.AddItemLinkElem( right );
        }
        else
        {
            // League mode requires SetFocus to have set m_FocusCom first. The first bar's upper
            // neighbour is the close button, and the close button links to the page input and the
            // first bar, which closes the loop.
            GameObject defFocusObj = this.m_BarList.Count > 0 ? this.m_BarList[ 0 ].gameObject : null;
            GameObject bottomTargetObj = this.m_BarList.Count > 0 ? this.m_BarList[ 9 ].gameObject : null;

            GameObject left = this.m_BarPageCtrl.LeftArrowObject;
            GameObject page = this.m_BarPageCtrl.PageInputObject;
            GameObject right = this.m_BarPageCtrl.RightArrowObject;
            GameObject close = this.CloseLabel.transform.parent.gameObject;

            for( int i = 0; i < this.m_BarList.Count; ++i )
            {
                GameObject left_top = i == 0 ? close : this.m_BarList[ i - 1 ].gameObject;
                GameObject right_bottom = i >= this.m_BarList.Count - 1 ? m_BarPageCtrl.LeftArrowObject : this.m_BarList[ i + 1 ].gameObject;

                UIFocusableItemLinkElem linkElem = new UIFocusableItemLinkElem( this.m_BarList[ i ].gameObject, left_top, right_bottom );
                m_FocusCom.AddItemLinkElem( linkElem );
            }

            m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( left, bottomTargetObj, close, page, right ) );
            m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( page, bottomTargetObj, close, right, left ) );
            m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( right, bottomTargetObj, close, left, page ) );

            m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( close, page, defFocusObj ) );
        }
    }
}
