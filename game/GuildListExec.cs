/*
 * Shows the guilds that are recruiting, ten per page, from one full server fetch that can then be
 * filtered by policy and keyword. InfoUpdate requests the recruit list page by page until the
 * server reports no more. It moves the player's pending application to the top, or inserts a
 * placeholder when that guild is missing, and drops guilds led by blocked characters. It then
 * hands the first 100 entries to CreateInfo. CreateInfo works out the page count, and CreateExec
 * rebuilds the bar objects for the current page; each bar starts its own request for member
 * counts. m_guildInfoList keeps the full filtered result and m_searchInfoList the list being
 * paged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ギルドリストコンテンツ
/// </summary>
public class GuildListExec : UiPanelControl
{
    // クリップ範囲の初期化用
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, -30.0f, 0.0f);
    /// <summary>
    /// Resting position and clip rectangle that PanelPosInit restores to scroll the list back to
    /// its start. In NGUI's clipRange the last two values are the width and height of the visible
    /// area.
    /// </summary>
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 690.0f, 320.0f);

    /// <summary>
    /// The player's current guild application as read from the server. enable marks an open
    /// application, guildNo is its target, and last_result holds the decision once the server has
    /// one. InfoUpdate fills it, and SelectExec passes it to the detail window.
    /// </summary>
    public struct ApplyInfo
    {
        public bool enable;
        public int guildNo;
        public bool? last_result;
    }

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel GuildNameLabel;
    [SerializeField]
    private UILabel GuildPolicyLabel;
    [SerializeField]
    private UILabel SearchButtonLabel;
    [SerializeField]
    private UILabel ResetButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UILabel PageLabel;
    [SerializeField]
    private InputCheck PageInput;
    [SerializeField]
    private InputCheck KeywordInput;
    [SerializeField]
    private PullDownListButton m_GuildPolicyPullDownListButton;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIDraggablePanel m_ParentDraggablePanel;
    [SerializeField]
    private UICheckbox m_checkBox;

    /// <summary>
    /// Bars per page. It sets both the page count in CreateInfo and the slice that CreateExec
    /// shows.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;
    private List<GameObject> barList;
    private GameObject barPrefab;
    private SpringPanel springPanel;
    /// <summary>
    /// One field shared by every member-count request and overwritten by each. Each request reads
    /// it right after setting it, before yielding again.
    /// </summary>
    private int maxMember = 10;
    /// <summary>
    /// pageMax and numPage are 1-based. CreateInfo keeps numPage no higher than pageMax, and
    /// pageMax is never below 1.
    /// </summary>
    private int pageMax = 1;
    private int numPage = 1;
    /// <summary>
    /// Set only when the keyword field is submitted, so Search uses the last submitted text rather
    /// than what is currently typed.
    /// </summary>
    private string m_keyword = string.Empty;
    private List<GuildRecruitListRespons.GuildRecruitInfo> m_guildInfoList;
    /// <summary>
    /// The list currently being paged: either the first 100 entries of the full list or the result
    /// of the last search.
    /// </summary>
    private List<GuildRecruitListRespons.GuildRecruitInfo> m_searchInfoList;
    /// <summary>
    /// Maps guild number to the bar on the current page so that late member-count replies can find
    /// their bar. DeleteBar clears it together with the bars.
    /// </summary>
    private CompactDictionary<int, GuildBar> m_guildBarList;
    /// <summary>
    /// Policy filter for Search; 0 means every policy.
    /// </summary>
    private int m_policy;
    private System.Action<GuildManager.Result> result;
    /// <summary>
    /// True while InfoUpdate runs. The checkbox handler checks it so that a toggle cannot start a
    /// second fetch over the first.
    /// </summary>
    private bool m_isInfoUpdate;
    private string guildPolicyAllStr;

    /// <summary>
    /// Placeholder row put at the top when the applied guild is not in the recruit list. Its name
    /// is cleared at the start of each refresh.
    /// </summary>
    public GuildRecruitListRespons.GuildRecruitInfo nonGuildInfo;
    public ApplyInfo m_applyInfo;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// セットアップ用取得メソッド
    /// </summary>
    public static GuildListExec Create(System.Action<GuildManager.Result> res)
    {
        // Builds the window under the 2D UI root and keeps the callback that later receives Back
        // or Close when the window is destroyed.
        GuildListExec window = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildListWindow").GetComponent<GuildListExec>();
        window.result = res;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();

        // The bar prefab is loaded once here. If it fails to load, CreateBar builds nothing and no
        // member requests are sent.
        barPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildBar");
        barList = new List<GameObject>();
        m_guildBarList = new CompactDictionary<int, GuildBar>();

        m_guildInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>();
        m_searchInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>();

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowTitle);
        GuildNameLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildWindowGuildName);
        GuildPolicyLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildWindowGuildPolicy);
        SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowSearch);
        ResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowReset);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowClose);
        KeywordInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowKeywordPlaceHolder);
        KeywordInput.defaultText = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowKeywordPlaceHolder);
        m_checkBox.GetComponentInChildren<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.eData_GuildSoloBattle);
        guildPolicyAllStr = StringTable.GetStringTable(StringTable.TableData.eData_GuildPolicyAll);
        m_checkBox.isChecked = false;

        // Focus is set up before any bars exist. CreateExec and InfoUpdate replace its parts once
        // bars have been built.
        SetFocus();
    }

    private IEnumerator Start()
    {
        // The checkbox value is sent with every list request, so toggling it reruns the whole
        // fetch. A toggle is ignored while a fetch is already running.
        m_checkBox.onStateChange = (bool state) =>
        {
            if (!m_isInfoUpdate)
            {
                StartCoroutine(InitTask());
            }
        };

        List<string> guildPolicyList = new List<string>(GuildUtil.GetGuildPolicyList());
        // Index 0 of the policy names is replaced with the "all" label. Choosing it maps back to
        // policy 0, which matches every guild.
        guildPolicyList[0] = guildPolicyAllStr;
        m_GuildPolicyPullDownListButton.Init(guildPolicyList, (string selLabelText) =>
        {
            if (selLabelText == guildPolicyAllStr)
            {
                m_policy = 0;
            }
            else
            {
                // Other labels map back to their policy index, which KeywordSearch compares with
                // each guild's policy. The value takes effect only when Search is pressed.
                m_policy = GuildUtil.GetGuildPolicyIndex(selLabelText);
            }
        });

        // サーバー情報更新
        yield return InfoUpdate();
    }

    public IEnumerator InfoUpdate()
    {
        // The connect dialog stays up for the whole refresh and is removed only after the bars are
        // built.
        CommonUtilBase.CreateConnectDialog();
        m_isInfoUpdate = true;
        nonGuildInfo.name = string.Empty;

        yield return CommonApi.GetGuildApplicationStart((bool in_enable, int in_guildNo, bool? in_lastResult) =>
        {
            m_applyInfo.enable = in_enable;
            m_applyInfo.guildNo = in_guildNo;
            m_applyInfo.last_result = in_lastResult;
        });
        // An application that already has a decision is cancelled without waiting for the call to
        // finish. m_applyInfo keeps the values just read.
        if(m_applyInfo.last_result.HasValue)
        {
            CommonApi.CancelGuildApplicationStart((obj) => { });
        }

        {
            // ギルド情報を取得（全部）
            int search_start_no = 0;
            m_guildInfoList.Clear();
            // Requests continue until the server reports no more. Each request starts at the
            // number of entries collected so far. For example, a first reply of 50 entries with
            // more to come makes the next request start at 50.
            for(;;)
            {
                bool exist_next = false;
                yield return CommonApi.ListGuildOrderRecruittStart((GuildRecruitListRespons.GuildRecruitInfo[] in_guildInfo, bool in_exist_next) =>
                {
                    m_guildInfoList.AddRange(in_guildInfo);
                    exist_next = in_exist_next;
                }, search_start_no, m_checkBox.isChecked);
                if(exist_next)
                {
                    search_start_no = m_guildInfoList.Count;
                    continue;
                }
                break;
            }

            int applingGuildNo = 0;
            // The applied guild is looked up with a separate info request so that it can be shown
            // first even when it is not recruiting.
            if (m_applyInfo.enable)
            {
                GuildInfo myGuildInfo = new GuildInfo();
                yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) =>
                {
                    myGuildInfo = info;
                }, m_applyInfo.guildNo, false);

                if (myGuildInfo.enable)
                {
                    // Entries are matched by guild number. A guild_no above zero counts as a
                    // match.
                    GuildRecruitListRespons.GuildRecruitInfo info = m_guildInfoList.Find((GuildRecruitListRespons.GuildRecruitInfo in_info) => { return (in_info.guild_no == m_applyInfo.guildNo); });
                    if (info.guild_no > 0)
                    {
                        // The match is moved to the front and its number is remembered so that the
                        // block-list pass never removes it.
                        applingGuildNo = info.guild_no;
                        m_guildInfoList.Remove(info);
                        m_guildInfoList.Insert(0, info);
                    }
                    else
                    {
                        // The guild exists but is not in the recruit list, so a placeholder with
                        // the RecruitOut text takes the top row.
                        nonGuildInfo.name = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowRecruitOut);
                        nonGuildInfo.guild_no = m_applyInfo.guildNo;
                        m_guildInfoList.Insert(0, nonGuildInfo);
                    }
                }
                else
                {
                    // The guild info reports the guild as not enabled, so the placeholder carries
                    // the RecruitDisband text instead.
                    nonGuildInfo.name = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowRecruitDisband);
                    nonGuildInfo.guild_no = m_applyInfo.guildNo;
                    m_guildInfoList.Insert(0, nonGuildInfo);
                }
            }

            BlackListElement[] blackLists = new BlackListElement[0];
            yield return CommonApi.BlackListGetStart((BlackListElement[] list) => { blackLists = list; });

            if (blackLists.Length > 0 && m_guildInfoList.Count > 0)
            {
                foreach (BlackListElement blackList in blackLists)
                {
                    // For each blocked character, the list is scanned from the end so that
                    // RemoveAt cannot shift entries still to be visited. The scan skips the
                    // applied guild and stops at the first guild whose leader matches.
                    for (int i = m_guildInfoList.Count - 1; i >= 0; i--)
                    {
                        if (applingGuildNo > 0)
                        {
                            if (m_guildInfoList[i].guild_no == applingGuildNo)
                            {
                                continue;
                            }
                        }

                        if (blackList.charactor_no == m_guildInfoList[i].guild_master_no)
                        {
                            m_guildInfoList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        // リスト作成
        numPage = 1;
        // Paging restarts at page 1 over at most the first 100 entries. For example, 250 entries
        // give 100 shown in 10 pages. KeywordSearch filters the full list instead and has no such
        // cap.
        m_searchInfoList = m_guildInfoList.GetRange(0, Mathf.Min(100, m_guildInfoList.Count));
        CreateInfo(m_searchInfoList);

        m_isInfoUpdate = false;
        CommonUtilBase.DeleteConnectDialog();

        // Refocuses after the refresh, passing true rather than the false that CreateExec uses.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// バー作成
    /// </summary>
    private void CreateInfo(List<GuildRecruitListRespons.GuildRecruitInfo> list)
    {
        // ページ数更新
        pageMax = list.Count / MAX_BAR_COUNT;
        // The page count rounds up. For example, 23 entries give 2 full pages plus 3 left over, so
        // 3 pages. An empty list still counts as one page.
        if ((list.Count % MAX_BAR_COUNT) > 0)
        {
            pageMax++;
        }

        if (pageMax == 0)
        {
            pageMax++;
        }

        // Keeps the current page valid after the list shrinks, for example a search that leaves
        // fewer pages.
        if (numPage > pageMax)
        {
            numPage = pageMax;
        }

        // 表示を更新
        LabelUpdate();

        // 指定ページ内の表示を更新
        CreateExec(list);
    }

    private void CreateExec(List<GuildRecruitListRespons.GuildRecruitInfo> list)
    {
        // Bars of the previous page are destroyed first and the guild-number map is cleared.
        // Member replies still due for those guilds then find no bar.
        DeleteBar();

        // ページ毎の表示位置
        int startNum = (numPage - 1) * MAX_BAR_COUNT;

        // 表示個数
        int barCount = list.Count - startNum;
        // For example, with 23 entries on page 3, startNum is 20 and barCount is 3, so indices 20 to 22
        // are shown.
        if (barCount > MAX_BAR_COUNT)
        {
            barCount = MAX_BAR_COUNT;
        }

        for (int i = startNum; i < startNum + barCount; i++)
        {
            if (CreateBar(list[i]))
            {
                // A member-count request is started only for bars that were actually created.
                GuildInfoGetTask(list[i].guild_no);
            }
        }

        // Lays out the new bars as grid children.
        m_Grid.Reposition();

        // The focus list holds the bar objects, so it is rebuilt whenever the bars change.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    /// <summary>
    /// バー作成
    /// </summary>
    private bool CreateBar(GuildRecruitListRespons.GuildRecruitInfo in_info)
    {
        if (barPrefab != null)
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
            if (bar != null)
            {
                UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                // Lets dragging a bar scroll the list panel.
                content.draggablePanel = m_ParentDraggablePanel;

                GuildBar guildBar = bar.GetComponent<GuildBar>();
                // Registered under its guild number so that guildInfoGetTask can set its member
                // count later.
                m_guildBarList.Add(in_info.guild_no, guildBar);
                guildBar.SetInfo(this, (GuildRecruitListRespons.GuildRecruitInfo recruitInfo) => SelectExec(recruitInfo), in_info);

                barList.Add(bar);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 表示バーの削除
    /// </summary>
    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; ++i)
            {
                // DestroyImmediate removes the old bars from the grid before Reposition runs in
                // the same frame.
                DestroyImmediate(barList[i]);
            }

            barList.Clear();
            m_guildBarList.Clear();
        }
    }

    /// <summary>
    /// バー選択時に動作する選択処理
    /// </summary>
    private void SelectExec(GuildRecruitListRespons.GuildRecruitInfo info)
    {
        // Hides the list while the detail window is open. Close from the detail window closes the
        // list too. Any other result shows the list again and rebuilds the current page, which
        // also fetches fresh member counts.
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        GuildDetailExec.Create((GuildManager.Result res) =>
        {
            if (res == GuildManager.Result.Close)
            {
                result(GuildManager.Result.Close);
                DestroyImmediate(gameObject);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(gameObject, true);
                CreateExec(m_searchInfoList);
            }
        }, info, m_applyInfo);
    }

    /// <summary>
    /// ページ移動
    /// </summary>
    /// <param name="in_page">移動先のページ数</param>
    public void PageUpdate(int in_page)
    {
        // With a single page there is nothing to move to, so arrow presses and page input do
        // nothing.
        if (pageMax <= 1)
        {
            return;
        }

        CommonUtilBase.CreateConnectDialog();

        if (springPanel == null)
        {
            springPanel = m_ParentDraggablePanel.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            // Stops any running spring animation so it cannot pull the panel away from the
            // position PanelPosInit sets.
            springPanel.enabled = false;
        }

        int targetPage = in_page;
        // Pages wrap around. Stepping left from page 1 asks for 0 and lands on pageMax; stepping
        // right from pageMax lands on 1.
        if (targetPage < 1)
        {
            targetPage = pageMax;
        }
        else if (targetPage > pageMax)
        {
            targetPage = 1;
        }

        // 移動先で表示を更新
        numPage = targetPage;
        LabelUpdate();

        // ページの移動位置を初期化する
        PanelPosInit();

        // 指定ページ内の表示を更新
        CreateExec(m_searchInfoList);

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// スクロールバーを初期化する
    /// </summary>
    private void PanelPosInit()
    {
        m_ParentDraggablePanel.transform.localPosition = (DEFAULT_PANEL_POS);
        m_ParentDraggablePanel.panel.clipRange = (DEFAULT_PANEL_CLIPRANGE);
    }

    private Coroutine GuildInfoGetTask(int in_guildNo)
    {
        return StartCoroutine(guildInfoGetTask(in_guildNo));
    }

    /// <summary>
    /// Sends a guild info request and waits for a reply that carries the same guild number; replies
    /// about other guilds are passed over. The member count is the length of the reply's member
    /// array.
    /// </summary>
    private IEnumerator guildInfoGetTask(int in_guildNo)
    {
        int member = 0;
        GuildInfoGetRespons guildResPacket = null;

        NetManager.inst.SendPacket(new GuildInfoGetRequest(in_guildNo, true, false, true), true);

        PacketRecieveHandler handler = null;
        handler = new PacketRecieveHandler(delegate (PacketType packetType, ResponsePacket packet)
        {
            if (this == null)
            {
                NetManager.inst.packetRecieveEvent -= handler;
                return;
            }
            if (packet is GuildInfoGetRespons && ((GuildInfoGetRespons)packet).info.guild_no == in_guildNo)
            {
                guildResPacket = (GuildInfoGetRespons)packet;
                NetManager.inst.packetRecieveEvent -= handler;
            }
        });
        NetManager.inst.packetRecieveEvent += handler;

        // Polls once a frame with no timeout until the matching reply arrives.
        while (guildResPacket == null)
        {
            yield return null;
        }

        // The handler is removed as soon as its reply arrives.
        NetManager.inst.packetRecieveEvent -= handler;

        member = guildResPacket.member_infoS.Length;

        // The member cap is DefaultMemberMax plus the effect value of the guild skill entry found
        // for the guild's extend_member_lv. For example, a default of 10 and an effect of 5 give
        // 15. With no entry, the cap is the default alone.
        GuildSkillElement ele = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find((short)2, (byte)guildResPacket.info.extend_member_lv);
        if (ele != null)
        {
            maxMember = GuildManager.DefaultMemberMax + (int)ele.effect_value;
        }
        else
        {
            maxMember = GuildManager.DefaultMemberMax;
        }

        GuildBar bar = null;
        // The bar may be gone if the page changed while waiting. In that case the count is
        // dropped.
        if (m_guildBarList.TryGetValue(in_guildNo, out bar))
        {
            bar.SetMemberCount(member, maxMember);
        }
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    private void LabelUpdate()
    {
        PageLabel.text = StringTable.GetStringTable(StringTable.TableData.eData_GuildListWindowPageNum) + numPage + "/" + pageMax;
        // Keeps the page input field showing the current page number.
        PageInput.text = numPage.ToString();
    }

    private void KeywordSearch(string keyword, int policy)
    {
        m_searchInfoList.Clear();
        // Policy 0 matches every guild. An empty keyword matches everything; otherwise the guild's
        // name or message must contain it under one of three culture-aware comparisons, each
        // ignoring only kana type, case or width.
        m_searchInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>(m_guildInfoList.FindAll((GuildRecruitListRespons.GuildRecruitInfo recruitInfo) =>
        {
            bool visible = false;
            if (policy == 0 || recruitInfo.policy == policy)
            {
                CompareInfo ci = CultureInfo.CurrentCulture.CompareInfo;
                if (string.IsNullOrEmpty(keyword) ||
                    ci.IndexOf(recruitInfo.name, keyword, CompareOptions.IgnoreKanaType) >= 0 ||
                    ci.IndexOf(recruitInfo.name, keyword, CompareOptions.IgnoreCase) >= 0 ||
                    ci.IndexOf(recruitInfo.name, keyword, CompareOptions.IgnoreWidth) >= 0 ||
                    ci.IndexOf(recruitInfo.message, keyword, CompareOptions.IgnoreKanaType) >= 0 ||
                    ci.IndexOf(recruitInfo.message, keyword, CompareOptions.IgnoreCase) >= 0 ||
                    ci.IndexOf(recruitInfo.message, keyword, CompareOptions.IgnoreWidth) >= 0)
                {
                    visible = true;
                }
            }
            return visible;
        }));

        // Each search returns to the first page and scrolls back to the top.
        PanelPosInit();
        numPage = 1;
        CreateInfo(m_searchInfoList);
    }

    /// <summary>
    /// Clears the keyword and both lists, then runs the full fetch again. The chosen policy in
    /// m_policy is kept.
    /// </summary>
    private IEnumerator InitTask()
    {
        KeywordInput.text = string.Empty;
        m_keyword = string.Empty;

        m_guildInfoList.Clear();
        m_searchInfoList.Clear();
        PanelPosInit();
        yield return InfoUpdate();
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Buttons are told apart by GameObject name, so these strings must match the names in the
        // window prefab.
        switch (component.name)
        {
            case "CloseButton":
                // The close button reports Back to the creator before the window is destroyed.
                result(GuildManager.Result.Back);
                DestroyImmediate(gameObject);
                break;
            case "LeftPageButton":
                PageUpdate(numPage - 1);
                break;
            case "RightPageButton":
                PageUpdate(numPage + 1);
                break;
            case "SearchButton":
                KeywordSearch(m_keyword, m_policy);
                break;
            case "ResetButton":
                // Reset waits for the whole refetch to finish.
                yield return InitTask();
                break;
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            // The typed text is parsed with 1 and pageMax passed as bounds and written back to the
            // field before moving to that page.
            numPage = CommonUtilBase.StringToInt(1, pageMax, PageInput.text);
            PageInput.text = numPage.ToString();
            PageUpdate(numPage);
        }
        else if (component.name == "KeywordInput")
        {
            // Only stores the keyword; no search runs until the Search button is pressed.
            m_keyword = KeywordInput.text;
        }
    }

    public override void OnBackKey()
    {
        result(GuildManager.Result.Back);
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        // Directional navigation follows the order that GetFocusObjList returns.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UpDownLeftRight, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        // Order: keyword field, policy pulldown, Search, Reset, checkbox, the bars in page order,
        // left arrow, page input, right arrow, Close. The pager objects are found as children by
        // name.
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.Add(KeywordInput.gameObject);
        focusObjList.AddRange(m_GuildPolicyPullDownListButton.GetFocusObjList());
        focusObjList.Add(SearchButtonLabel.transform.parent.gameObject);
        focusObjList.Add(ResetButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_checkBox.gameObject);
        foreach (GameObject guildBarObj in barList)
        {
            focusObjList.Add(guildBarObj.gameObject);
        }
        focusObjList.Add(transform.Find("LeftPageButton").gameObject);
        focusObjList.Add(transform.Find("PageInput").gameObject);
        focusObjList.Add(transform.Find("RightPageButton").gameObject);
        focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);

        return focusObjList;
    }
}
