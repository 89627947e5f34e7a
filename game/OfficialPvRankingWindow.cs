/*
 * Shows the ranking of an official PvP event in pages of ten, marks the player's own team, and
 * shows the selected entry's members in a companion OfficialPvRankingTeamInfoWindow. Create calls
 * Init, which sets the mode flags and builds the companion window. Start then loads the ranking
 * with InfoUpdate and sets controller focus over the controls of both windows. Selecting a bar
 * starts the companion's member load, and the first entry is selected automatically once loading
 * finishes. Closing by button or back key reports to the callback and destroys both windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvRankingWindow : UiPanelControl
{
    private readonly int MAX_BAR_COUNT = 10;

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel CloseLabel;

    [SerializeField]
    private GameObject myRankingBarObj;

    [SerializeField]
    private UILabel myRankLabel;

    [SerializeField]
    private UILabel myNameLabel;

    [SerializeField]
    private UILabel myPointLabel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    protected OfficialPvElement m_PvInSessionEle;
    /// <summary>
    /// Entries are in rank order, so an entry's array index plus one is the rank shown.
    /// </summary>
    private PvpTotalRanking[] m_Ranking;

    private List<GvgRankingBar> m_BarList;
    private GameObject m_BarPrefab;

    /// <summary>
    /// m_SelectBar is the bar highlighted last; m_SelectInfo keeps the selected entry itself, so
    /// the highlight follows that entry when paging reuses the bars.
    /// </summary>
    private GvgRankingBar m_SelectBar;
    private PvpTotalRanking? m_SelectInfo;

    private OfficialPvRankingTeamInfoWindow    m_TeamInfoWindow;

    private bool m_IsFinal;
    /// <summary>
    /// Compared against each entry's character_no; a value of zero or less skips the search for
    /// your own rank.
    /// </summary>
    private int m_MyTeamNo;
    /// <summary>
    /// True only for a final ranking of a Tournament or GuildTournament; in that mode every point
    /// label is left empty.
    /// </summary>
    private bool m_IsTournament;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Receives false from the close button and true from the back key.
    /// </summary>
    private System.Action<bool> m_Result;

    private bool m_IsMyRankVisible = true;
	
	    public static OfficialPvRankingWindow Create(System.Action<bool> res, OfficialPvElement ele, bool _isFinal, bool _isMyRankVisible, int in_myTeamNo)
    {
        var f = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OfficialPvWindow/OfficialPvRankingWindow");
        var self = f.GetComponent<OfficialPvRankingWindow>();
        self.Init(res, ele, _isFinal, _isMyRankVisible, in_myTeamNo);
        return self;
    }

    private void Init(System.Action<bool> res, OfficialPvElement ele, bool _isFinal, bool _isMyRankVisible, int in_myTeamNo)
    {
        m_Result = res;
        m_PvInSessionEle = ele;
        m_IsFinal = _isFinal;
        m_IsMyRankVisible = _isMyRankVisible;
        m_MyTeamNo = in_myTeamNo;
        m_IsTournament = m_IsFinal && (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Tournament || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GuildTournament);


        if (m_IsFinal)
        {
            TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_OFFICIAL_PV_TOP_RANKING);
        }
        else
        {
            TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_OFFICIAL_PV_RANKING);
        }

        // Once the own-rank bar is destroyed, InfoUpdate no longer writes to its labels, because
        // it checks m_IsMyRankVisible first.
        if (!m_IsMyRankVisible)
        {
            Destroy(myRankingBarObj);
        }

        // Built here so the companion knows the tournament number before ClickBar first starts a
        // member load.
        m_TeamInfoWindow = OfficialPvRankingTeamInfoWindow.Create(this, ele.tournament_no);
    }


    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<GvgRankingBar>();
		// Must be loaded before CreateBar, which instantiates the bars from it.
		m_BarPrefab = Resources.Load("ui/PvController/GvgRankingBar") as GameObject;
        CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_COMMON_CLOSE);
        CreateBar();
        m_BarPageCtrl.UpdateFunc = (page) => UpdateBar();
        m_ScrollBarPanel.BarClickFunc = (bar) => ClickBar(bar);
    }
    /// <summary>
    /// Focus is set only after loading, so the focus list is built from bars that have already been
    /// filled.
    /// </summary>
    private IEnumerator Start()
    {
        yield return InfoUpdate();
        SetFocus();
    }

    private IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();
        // A final ranking uses the TOP course and any other ranking uses the DAILY course.
        PvpTotalRankingCorse corse = m_IsFinal ? PvpTotalRankingCorse.TOP : PvpTotalRankingCorse.DAILY;
        yield return CommonApi.PvpGetTotalRankingStart(
            (dst) =>
            {
                m_Ranking = new PvpTotalRanking[dst.Length];
                dst.CopyTo(m_Ranking, 0);
            }, corse, m_PvInSessionEle.tournament_no);
        m_BarPageCtrl.CalcMaxPage(m_Ranking.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        UpdateBar();

        if (m_IsMyRankVisible)
        {
            // A linear search for your own team; for example, a match at index 4 shows rank 5.
            // When nothing matches, the label shows "-" and the name is left empty.
            int myRank = -1;
            PvpTotalRanking? myInfo = null;
            if (m_MyTeamNo > 0)
            {
                for (int i = 0; i < m_Ranking.Length; i++)
                {
                    if (m_Ranking[i].character_no == m_MyTeamNo)
                    {
                        myRank = i + 1;
                        myInfo = m_Ranking[i];
                        break;
                    }
                }
            }
            if (myInfo.HasValue)
            {
                myRankLabel.text = myRank.ToString();
                myNameLabel.text = myInfo.Value.name;
                if (m_IsTournament)
                {
                    myPointLabel.text = string.Empty;
                }
                else
                {
                    myPointLabel.text = myInfo.Value.pvp_point + "BP";
                }
            }
            else
            {
                myRankLabel.text = "-";
                myNameLabel.text = string.Empty;
                if (!m_IsTournament)
                {
                    yield return CommonApi.GetGuildPvpScoreStart((score) =>
                    {
                        myPointLabel.text = score.ToString() + "BP";
                    });
                }
            }
        }
        // When entries exist, the connect dialog is left to the member load started by ClickBar,
        // which ends by calling DeleteConnectDialog; with no entries it is closed here.
        if (m_Ranking != null && m_Ranking.Length > 0)
        {
            ClickBar(m_BarList[0].gameObject);
        }
        else
        {
            CommonUtilBase.DeleteConnectDialog();
        }
    }

    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<GvgRankingBar>();
            var panelConts = bar.gameObject.AddComponent<UIDragPanelContents>();
            panelConts.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);
            m_BarList.Add(bar);
        }
        // Lays the bars out once; after this, UpdateBar only changes their contents and
        // visibility.
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    private void UpdateBar()
    {
        // For example, page 2 covers entries 10–19, and those bars show ranks 11–20.
        int head = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            int nowIndex = head + i;
            if (nowIndex < m_Ranking.Length)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].RankInfo = m_Ranking[nowIndex];
                m_BarList[i].Rank = nowIndex + 1;
                if(!m_IsTournament)
                {
                    m_BarList[i].Point = m_Ranking[nowIndex].pvp_point + "BP";
                }
                else
                {
                    m_BarList[i].Point = string.Empty;
                }
                m_BarList[i].SetLabelColor(m_MyTeamNo == m_Ranking[nowIndex].character_no);

                // The continue keeps the bar that shows the selected entry highlighted; every
                // other visible bar is reset to unselected.
                if (m_SelectInfo.HasValue)
                {
                    if (m_SelectInfo.Value.character_no == m_Ranking[nowIndex].character_no)
                    {
                        m_BarList[i].ChangeColor(true);
                        continue;
                    }
                }
                m_BarList[i].ChangeColor(false);
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }
        m_ScrollBarPanel.ScrollReset();
    }

    private void ClickBar(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        var clickBar = obj.GetComponent<GvgRankingBar>();
        if (clickBar == null)
        {
            return;
        }

        // The previously highlighted bar is cleared before the new one is highlighted, so only one
        // bar is highlighted at a time.
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        clickBar.ChangeColor(true);
        m_SelectInfo = clickBar.RankInfo;
        m_SelectBar = clickBar;

        // For guild events the entry's character_no is used as a guild number; for other events it
        // is used as a team number, together with the entry's name.
        if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GuildTimeAttack ||
            m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.GuildTournament)
        {
            StartCoroutine(m_TeamInfoWindow.SetGuildMenbers(clickBar.RankInfo.character_no));
        }
        else
        {
            StartCoroutine(m_TeamInfoWindow.SetInfo(clickBar.RankInfo.character_no, clickBar.RankInfo.name));
        }
    }

    /// <summary>
    /// Only the button named "CloseButton" is handled; it reports false and destroys the companion
    /// window as well as this one.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
					
			case "CloseButton":
					m_Result(false);
					Destroy(m_TeamInfoWindow.gameObject);
					Destroy(gameObject);
                break;
        }
    }
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel is open; otherwise it reports true and
        // closes both windows.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        m_Result(true);
        Destroy(m_TeamInfoWindow.gameObject);
        Destroy(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.SCROLL_AREA,this.gameObject);
    }

    /// <summary>
    /// Order: this window's bars, its page controls, the companion's bars and page controls, then
    /// the close button (the parent of its label).
    /// </summary>
    public List<GameObject> GetFocusObjList()
	{
		List<GameObject> res = new List<GameObject>();
		foreach(var c in m_BarList)
		{
			res.Add (c.gameObject);
		}
		res.AddRange(m_BarPageCtrl.GetFocusObjList());
        res.AddRange(m_TeamInfoWindow.GetFocusObjList());
        res.Add(CloseLabel.transform.parent.gameObject);
		return res;
	}
}
