/*
 * Shows the members of one ranked team or guild as a paged list of ten reusable bars, and opens a
 * member's profile when a bar is clicked. The ranking window creates it with Create and then
 * starts SetInfo for a team or SetGuildMenbers for a guild. Both methods fill m_MemberInfos, go
 * back to page one and redraw the bars. The page control's callback also redraws from that same
 * array. While a profile is open, this window and the ranking window are both hidden, and the
 * profile's callback shows them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvRankingTeamInfoWindow : UiPanelControl
{
    /// <summary>
    /// Bars are built once in Awake and reused for every page, so this value is both the bar count
    /// and the page size given to CalcMaxPage.
    /// </summary>
    private const int MAX_BAR_COUNT = 10;

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    private List<TimeAttackJoinPlayerBar> m_BarList;
    private GameObject m_BarPrefab;
    /// <summary>
    /// Tournament number taken from Create; it is passed to the member query and to the profile
    /// window.
    /// </summary>
    private int m_Tornament_no;
    /// <summary>
    /// Each bar's Index points into this array, so ClickBar reads the member shown on the clicked
    /// bar from here.
    /// </summary>
    private OfficialPvPteamMemberData[] m_MemberInfos;
    private OfficialPvRankingWindow m_RankingWindow;
    private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

    /// <summary>
    /// The ranking window reference is kept so ClickBar can hide that window while a profile is
    /// open and show it again afterwards.
    /// </summary>
    public static OfficialPvRankingTeamInfoWindow Create(OfficialPvRankingWindow in_ranking, int tounNo)
    {
        var f = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvRankingTeamInfoWindow");
        var self = f.GetComponent<OfficialPvRankingTeamInfoWindow>();
		self.m_RankingWindow = in_ranking;
        self.m_Tornament_no = tounNo;
        return self;
    }
	
    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<TimeAttackJoinPlayerBar>();
        // The prefab must be loaded before CreateBar, because CreateBar instantiates every bar
        // from it.
        m_BarPrefab = Resources.Load("ui/PvController/GvgRankingJoinPlayerBar") as GameObject;
        CreateBar();
        // The page number argument is ignored because UpdateBar reads NowPage itself.
        m_BarPageCtrl.UpdateFunc = (page) => UpdateBar();
        m_ScrollBarPanel.BarClickFunc = (bar) => ClickBar(bar);
    }
	
    public IEnumerator SetInfo(int team_no, string name)
    {
		CommonUtilBase.CreateConnectDialog();
        TitleLabel.text = name;
        // Clears the previous team's members before the request, so only the newly received data
        // is used when the page count is calculated.
        m_MemberInfos = null;
        yield return CommonApi.OPvPGetMemberinfo((OfficialPvPteamMemberData[] datas) =>
        {
            m_MemberInfos = datas;
        },
        m_Tornament_no,
        team_no);

        // With 23 members, for example, the pages show indexes 0–9, 10–19 and 20–22.
        m_BarPageCtrl.CalcMaxPage(m_MemberInfos.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        UpdateBar();
		CommonUtilBase.DeleteConnectDialog();
    }

    public IEnumerator SetGuildMenbers(int guild_no)
    {
		CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GetGuildInfoStart(
            (GuildInfo info, GuildMemberInfo[] members) =>
            {
                TitleLabel.text = info.name;
                // Only the character number, name, level and job number are copied, which are all
                // that UpdateBar and the profile need here; the other fields keep their default
                // values.
                m_MemberInfos = new OfficialPvPteamMemberData[members.Length];
                for (int i = 0; i < members.Length; i++)
                {
                    m_MemberInfos[i].char_no = members[i].charactor_no;
                    m_MemberInfos[i].charName = members[i].name;
                    m_MemberInfos[i].level = members[i].lv;
                    m_MemberInfos[i].featureNo = members[i].job_no;
                }
            },
            guild_no, true);

        m_BarPageCtrl.CalcMaxPage(m_MemberInfos.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        UpdateBar();
		CommonUtilBase.DeleteConnectDialog();
    }

    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TimeAttackJoinPlayerBar>();
            // A bar with this component makes the scroll panel move when the bar itself is
            // dragged.
            var panelConts = bar.gameObject.AddComponent<UIDragPanelContents>();
            panelConts.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);
            m_BarList.Add(bar);
        }
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    private void UpdateBar()
    {
        // Converts the page number to the first index shown, for example page 3 gives index 20 and
        // shows entries 20–29; slots past the end of the array are hidden.
        int head = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            int nowIndex = head + i;
            if (nowIndex < m_MemberInfos.Length)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].PlayerNo = m_MemberInfos[nowIndex].char_no;
                m_BarList[i].Name = m_MemberInfos[nowIndex].charName;
                m_BarList[i].Level = m_MemberInfos[nowIndex].level;
                m_BarList[i].Index = nowIndex;
                string name = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_MemberInfos[nowIndex].featureNo);
                m_BarList[i].JobName = name;
                // The logged-in character's own entry is tinted green and every other entry white,
                // so reused bars never keep a previous tint.
                if (ShortCutManager.m_inst.loginCharaNo == m_MemberInfos[nowIndex].char_no)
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
        // Scrolls back to the top after each redraw.
        m_ScrollBarPanel.ScrollReset();
    }

    private void ClickBar(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        var clickBar = obj.GetComponent<TimeAttackJoinPlayerBar>();
        if (clickBar == null)
        {
            return;
        }
		
		// Clicking your own character does nothing, so no profile is opened for yourself.
		if (clickBar.PlayerNo == PlayerController.inst.fieldPlayer.playerNo)
		{
			return;
		}

        var info = m_MemberInfos[clickBar.Index];
        OfficialPvProfileWindow.Create((res) => {
            this.gameObject.SetActive(true);
            m_RankingWindow.gameObject.SetActive(true);
        }, info, string.Empty, false, m_Tornament_no);
        m_RankingWindow.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
	
		/// <summary>
		/// All ten bars are returned, including hidden ones, followed by the page controls; the
		/// ranking window adds this list to its own focus list.
		/// </summary>
		public List<GameObject> GetFocusObjList()
	{
		List<GameObject> res = new List<GameObject>();
		foreach(var c in m_BarList)
		{
			res.Add (c.gameObject);
		}
		res.AddRange(m_BarPageCtrl.GetFocusObjList());
		return res;
	}
}
