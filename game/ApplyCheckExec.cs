/*
 * Lists pending party, friend and guild applications under three tabs and lets the player answer
 * each one. Awake builds a pool of ten reusable bars and hooks up paging and bar clicks.
 * InfoUpdate loads the chosen tab's data: player profiles for party and friend applications, and
 * guild join or master-transfer requests for the guild tab. UpdateBar then fills the bars for the
 * current page. Answering a bar opens a prompt, and for party and friend applications this window
 * stays hidden until the prompt's callback re-shows it and reloads the tab. Keyboard focus uses
 * two groups, the tab buttons plus close and the bars plus the page controls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ApplyCheckExec : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_PartyApplyLabel;
    [SerializeField]
    private UILabel m_FriendApplyLabel;
    [SerializeField]
    private UILabel m_GuildApplyLabel;
    [SerializeField]
    private UILabel m_CloseLabel;
    [SerializeField]
    private UILabel m_ApplyNumLabel;

    [SerializeField]
    private UISprite m_PartyButtonBack;
    [SerializeField]
    private UISprite m_FriendButtonBack;
    [SerializeField]
    private UISprite m_GuildButtonBack;
    [SerializeField]
    private GameObject m_GuildButtonObj;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private GameObject m_helpBookButton;
    /// <summary>
    /// Stays null when the help entry is missing or disabled; the help button is then hidden and
    /// OnClickHelpBook returns early.
    /// </summary>
    private HelpBookElement helpBookElement;

    //フレンド申請者のバー.
    private List<FriendApplyPlayerBar> m_BarList;
    //バーのプレハブ
    private GameObject m_BarPrefab;

    /// <summary>
    /// Currently shown tab. It is cast straight to FriendManager.ApplyKind, so the two enums must
    /// share the same numbering.
    /// </summary>
    private BarKind m_SelectKind;


    /// <summary>
    /// Tint for the selected tab button.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(0x99, 0xFF, 0x33, 0xFF);
    /// <summary>
    /// Grey tint for the guild tab when it cannot be used.
    /// </summary>
    private readonly Color32 OFF_COLOR = new Color32(0x8D, 0x8D, 0x8D, 0xFF);
    /// <summary>
    /// Both the number of pooled bars and the page size. For example, page 3 starts at entry
    /// (3-1)*10 = 20.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    //プロフィールのディクショナリ
    private CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo> m_ProfDict;

    //プロフィール受信待ちのハンドラ
    private List<PacketRecieveHandler> m_ProfHandlers = new List<PacketRecieveHandler>();

    /// <summary>
    /// Rows for the guild tab, rebuilt by every guild InfoUpdate: local master-transfer entries
    /// first, then the server's join applications.
    /// </summary>
    List<GuildApplicationListRespons.GuildApplicationInfo> m_ApplyInfoArray = new List<GuildApplicationListRespons.GuildApplicationInfo>();


    /// <summary>
    /// Focus group for the three tab buttons and the close button.
    /// </summary>
    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Focus group for the bars and page controls. It is only enabled after a tab button is
    /// submitted.
    /// </summary>
    UIFocusableComponent m_ApplyFocusCom;

    /// <summary>
    /// バーのタイプ
    /// </summary>
    public enum BarKind
    {
        /// <summary>
        /// Values 0, 1 and 2 are reused through casts to FriendManager.ApplyKind.
        /// </summary>
        Party,
        Friend,
        Guild,
    }

    private static ApplyCheckExec m_Instance;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no window exists.
    /// </summary>
    public static ApplyCheckExec inst
    {
        get { return m_Instance; }
    }

    public static ApplyCheckExec Create()
    {
        // Instantiates the window prefab under the 2D UI root. Awake runs during this call, so
        // inst is set when Create returns.
        ApplyCheckExec mb = CommonApi.CreateUi("UI Root (2D)", "ui/FriendWindow/ApplyCheckWindow").GetComponent<ApplyCheckExec>();
        return mb;
    }

    protected override void Awake()
    {
        base.Awake();

        m_Instance = this;
        // Hides the main UI while this window is open. Both the close button and the back key turn
        // it back on.
        UIManager.MainUIVisible = false;

        m_BarList = new List<FriendApplyPlayerBar>();

        m_BarPrefab = (GameObject)Resources.Load("ui/FriendWindow/FriendApplyPlayerBar");

        m_ProfDict = new CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo>();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_TITLE);
        m_PartyApplyLabel.text = StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_PARTY);
        m_FriendApplyLabel.text = StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_FRIEND);
        m_GuildApplyLabel.text = StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_GUILD);
        m_CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_CLOSE);

        // Bars must exist before SetFocus, because the bar focus group is built from m_BarList.
        CreateBar();

        // Any page change just redraws the pooled bars from the current tab's data.
        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            ClickBar(bar);
        };

        //ヘルプブックデータ
        if(GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.Help_Friend).HasValue){
            if(GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.Help_Friend).Value.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.Help_Friend).Value.help_book_id);
            }
        }

        if(helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        // Runs last because it needs the label parents and the created bars.
        SetFocus();
    }

    IEnumerator Start() {

        // Needs m_ApplyFocusCom, which SetFocus created in Awake. Start always runs after Awake,
        // so it is present.
        AddFocusEle();
        if (m_ApplyFocusCom != null)
        {
            m_ApplyFocusCom.enabled = false;
        }
        

        // Picks the first tab to open: Party if any party applications exist, otherwise Friend if
        // any friend applications exist, otherwise Party.
        if(FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Party).Count > 0)
        {
            yield return InfoUpdate(BarKind.Party);
        } else if(FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend).Count > 0)
        {
            yield return InfoUpdate(BarKind.Friend);
        }
        else
        {
            yield return InfoUpdate(BarKind.Party);
        }
    }
    

    private void ButtonColorChange()
    {
        var permissionFlag = GuildManager.permmisionFlag;
        // The guild tab is usable only with guild permission or a pending master-transfer request.
        // Otherwise its collider is turned off so it cannot be clicked.
        if (!permissionFlag && !FriendManager.m_inst.isGuildMasterTrustApply())
        {
            m_GuildButtonObj.GetComponent<Collider>().enabled = false;
            m_GuildButtonBack.color = OFF_COLOR;
            m_GuildApplyLabel.color = OFF_COLOR;            
        }

        if (m_SelectKind == BarKind.Party)
        {
            m_PartyButtonBack.color = SELECT_COLOR;
            m_FriendButtonBack.color = Color.white;
            // The guild button is restored to white only when it is usable, so a disabled guild
            // tab keeps its grey tint.
            if (permissionFlag || FriendManager.m_inst.isGuildMasterTrustApply()) {                
                m_GuildButtonBack.color = Color.white;
                m_GuildApplyLabel.color = Color.white;
            }
        }
        else if (m_SelectKind == BarKind.Friend)
        {
            m_PartyButtonBack.color = Color.white;
            m_FriendButtonBack.color = SELECT_COLOR;
            if (permissionFlag || FriendManager.m_inst.isGuildMasterTrustApply())
            {
                m_GuildButtonBack.color = Color.white;
                m_GuildApplyLabel.color = Color.white;
            }
        }
        else
        {
            // This branch is only reached when the guild tab was selected, which requires its
            // collider to be on.
            m_PartyButtonBack.color = Color.white;
            m_FriendButtonBack.color = Color.white;
            m_GuildApplyLabel.color = Color.white;
            m_GuildButtonBack.color = SELECT_COLOR;
        }
    }


    private void CreateBar()
    {
        // Ten bars are created once and reused for every page and tab. UpdateBar only toggles and
        // refills them.
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            FriendApplyPlayerBar bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendApplyPlayerBar>();
            // Lets a drag that starts on a bar scroll the panel.
            UIDragPanelContents content = bar.gameObject.AddComponent<UIDragPanelContents>();
            content.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);

            m_BarList.Add(bar);
        }
        // Lays out the new bars in the scroll grid.
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// バー情報の更新
    /// </summary>
    private void UpdateBar()
    {
        // Index of the first entry on the current page. With NowPage 2 the offset is 10, and with
        // 13 entries bars 0-2 show entries 10-12 and bars 3-9 are hidden.
        int offset = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        List<FriendManager.ApplyInfo> applyList = FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)m_SelectKind);

        if (m_SelectKind != BarKind.Guild)
        {
            for (int i = 0; i < MAX_BAR_COUNT; ++i)
            {
                int infoNo = offset + i;
                if (infoNo < applyList.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i]._ApplyInfo = applyList[infoNo];
                    m_BarList[i].Kind = m_SelectKind;

                    // Profiles come from m_ProfDict, which InfoUpdate fills. An entry with no
                    // cached profile gets no Profile assignment here.
                    if (m_ProfDict.ContainsKey(applyList[infoNo].playerNo))
                    {
                        m_BarList[i].Profile = m_ProfDict[applyList[infoNo].playerNo];
                    }
                    // Showing an application on a page marks it as seen.
                    applyList[infoNo].newOld = FriendManager.ApplyInfo.NewOld.Old;
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < MAX_BAR_COUNT; ++i)
            {
                int infoNo = offset + i;
                if (infoNo < m_ApplyInfoArray.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i]._GuildApplyInfo = m_ApplyInfoArray[infoNo];
                    m_BarList[i].Kind = m_SelectKind;
                    if(applyList.Count > 0)
                    {
                        // Guild rows are matched to FriendManager entries by name only, to carry
                        // over the new/old flag.
                        var temp = applyList.Find(applied => m_ApplyInfoArray[infoNo].name == applied.name);
                        if (temp != null)
                        {
                            m_BarList[i].IsNew = temp.newOld == FriendManager.ApplyInfo.NewOld.New;

                            // A join application is dropped from FriendManager's list once it is
                            // shown, because the guild rows live in m_ApplyInfoArray. A
                            // master-transfer entry stays and is only marked seen, since
                            // InfoUpdate rebuilds its row from that list.
                            if (!temp.guildMasterTrust)
                            {
                                applyList.Remove(temp);
                            }
                            else
                            {
                                temp.newOld = FriendManager.ApplyInfo.NewOld.Old;
                            }
                        }
                    }
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
        }

        // Returns the scroll view to the top after every redraw.
        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// バークリック時の処理
    /// </summary>
    /// <param name="barObject"></param>
    private void ClickBar(GameObject barObject)
    {
        if (barObject == null)
        {
            return;
        }

        FriendApplyPlayerBar bar = barObject.GetComponent<FriendApplyPlayerBar>();
        if (bar == null)
        {
            return;
        }

        if (bar.Kind != BarKind.Guild)
        {
            // A bar flagged for deletion shows a failure notice instead of the answer prompt.
            if(bar.IsDeleteFlag)
            {
                ApplyFailureTask(bar.Kind, bar._ApplyInfo);
            }
            else
            {
                FriendPromptExec.Create((GameConstants.WindowResult res) =>
                {
                    // Every result except NO removes the application from FriendManager's list
                    // before the tab is reloaded.
                    if (res != GameConstants.WindowResult.NO)
                    {
                        FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)bar.Kind).Remove(bar._ApplyInfo);
                    }

                    // Re-shows the window that was hidden while the prompt was open, then reloads
                    // the same tab.
                    gameObject.SetActive(true);
                    StartCoroutine(InfoUpdate(m_SelectKind));
                }, bar._ApplyInfo.playerNo, bar._ApplyInfo.name, bar._ApplyInfo.message, bar.Kind, bar._ApplyInfo.party_no);
                // Hiding the window also runs OnDisable, which drops any pending profile handlers.
                gameObject.SetActive(false);
            }
            
        }
        else
        {
            // Master-transfer rows and ordinary join applications need different answers.
            if (bar._GuildApplyInfo.master_trust)
            {
                CommonUtil.StartCoroutine(GuildMasterTrustAnswerExec(bar._GuildApplyInfo));
            }
            else
            {
                CommonUtil.StartCoroutine(ApplyAnswerExec(bar._GuildApplyInfo));
            }
        }
    }

    /// <summary>
    /// 情報を更新
    /// </summary>
    public IEnumerator InfoUpdate(BarKind kind)
    {
        // Sets the tab before recoloring, because ButtonColorChange reads m_SelectKind.
        m_SelectKind = kind;
        ButtonColorChange();

        // The connect dialog stays up until both branches finish their requests. It is closed
        // before UpdateBar.
        CommonUtil.CreateConnectDialog();

        if (m_SelectKind != BarKind.Guild)
        {
            List<FriendManager.ApplyInfo> applyList = FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)m_SelectKind);

            string friendNumStr = (m_SelectKind == BarKind.Party) ? StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_PARTY_NUM) :
                                  (m_SelectKind == BarKind.Friend) ? StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_FRIEND_NUM) :
                                   StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_GUILD_NUM);
            // The count label shows the raw list size.
            m_ApplyNumLabel.text = string.Format(friendNumStr, applyList.Count.ToString());

            m_BarPageCtrl.CalcMaxPage(applyList.Count, MAX_BAR_COUNT);
            // Each tab switch or reload returns to page 1.
            m_BarPageCtrl.NowPage = 1;

            int prof_cnt = 0;
            foreach (var apply in applyList)
            {
                // Each GetProfile calls back exactly once when it completes, with null if the
                // profile is already cached. prof_cnt therefore counts finished requests, cached
                // or not.
                GetProfile(apply.playerNo, (prof) =>
                {
                    ++prof_cnt;
                    if (prof != null)
                    {
                        m_ProfDict.Add(prof.info.character_no, prof.info);
                    }
                });
            }

            // Blocks until every requested profile has called back, so UpdateBar can attach
            // profiles from m_ProfDict.
            while (prof_cnt < applyList.Count)
            {
                yield return null;
            }

        }
        else
        {
            m_ApplyInfoArray.Clear();
            var applyList = FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)m_SelectKind);
            foreach (var applyinfo in applyList)
            {
                // Only master-transfer entries from FriendManager become guild rows here. Each one
                // is sent off one at a time.
                if (applyinfo.guildMasterTrust)
                {
                    GuildApplicationListRespons.GuildApplicationInfo _new_info = new GuildApplicationListRespons.GuildApplicationInfo();
                    _new_info.name = applyinfo.name;
                    _new_info.master_trust = true;
                    yield return CommonApi.GetGuildInfoStart((guildInfo, memberInfo) =>
                    {
                        // The row's character number is the current guild leader's, taken from the
                        // guild info response.
                        _new_info.charactor_no = guildInfo.leader_no;
                    },0,true);
                    m_ApplyInfoArray.Add(_new_info);
                }
            }
            // Only players with guild permission fetch the server's join applications.
            if (GuildManager.permmisionFlag)
            {
                yield return CommonApi.ListGuildApplicationStart(infos =>
                {
                    m_ApplyInfoArray.AddRange(infos);
                    // When the combined list is empty after the fetch, FriendManager's guild
                    // application data is cleared as well.
                    if (m_ApplyInfoArray == null || m_ApplyInfoArray.Count <= 0)
                    {
                        FriendManager.m_inst.GuildApplyInfoClear();
                    }
                });
            }

            m_ApplyNumLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_GUILD_NUM), m_ApplyInfoArray.Count);
            // Paging uses the combined guild row count rather than FriendManager's list.
            m_BarPageCtrl.CalcMaxPage(m_ApplyInfoArray.Count, MAX_BAR_COUNT);
            m_BarPageCtrl.NowPage = 1;
        }

        CommonUtil.DeleteConnectDialog();

        UpdateBar();
    }

    /// <summary>
    /// Called from outside when a new application arrives. It redraws only if the matching party or
    /// friend tab is the one on screen.
    /// </summary>
    public void AddBar(FriendManager.ApplyInfo in_info, BarKind in_kind)
    {
        if (m_SelectKind != in_kind || in_kind == BarKind.Guild)
        {
            return;
        }

        UpdateBar();
    }

    /// <summary>
    /// プロフィールを見ずにとりあえずコルーチンを発行返すだけのメソッド
    /// </summary>
    private Coroutine GetProfile(int pl_no, Action<GetCharacterProfileRespons> prof)
    {
        return StartCoroutine(getProfile(pl_no, prof));
    }


    private IEnumerator getProfile(int pl_no, Action<GetCharacterProfileRespons> prof)
    {
        // Skips the network call for a cached profile and reports null, so InfoUpdate counts it
        // without adding a duplicate key.
        if (m_ProfDict.ContainsKey(pl_no))
        {
            prof(null);
            yield break;
        }

        GetCharacterProfileRespons profileRespons = null;

        NetManager.inst.SendPacket(new GetCharacterProfileRequest(pl_no), true);

        // Responses from other profile requests are ignored by comparing character_no with the
        // requested player.
        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) =>
        {
            if (packet is GetCharacterProfileRespons)
            {
                if (((GetCharacterProfileRespons)packet).info.character_no == pl_no)
                {
                    profileRespons = (GetCharacterProfileRespons)packet;
                }
            }
        };
        NetManager.inst.packetRecieveEvent += handler;
        // Tracked so OnDisable can unsubscribe handlers whose coroutine never reaches the cleanup
        // below.
        m_ProfHandlers.Add(handler);

        // Polls once per frame until the matching response has been stored by the handler.
        while (profileRespons == null)
        {
            yield return null;
        }

        NetManager.inst.packetRecieveEvent -= handler;
        m_ProfHandlers.Remove(handler);

        prof(profileRespons);
    }

    /// <summary>
    /// Shows a failure notice for an application that can no longer be answered. When the notice is
    /// closed it removes the entry from the given kind's list and reopens the Party tab.
    /// </summary>
    public void ApplyFailureTask(BarKind in_kind,FriendManager.ApplyInfo in_applyInfo)
    {
        OkWindowExec.Create((bool res) =>
        {
            gameObject.SetActive(true);

            FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)in_kind).Remove(in_applyInfo);

            StartCoroutine(InfoUpdate(BarKind.Party));
        }, StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_FAILURE_TITLE), StringTable.GetStringTable(StringTable.TableData.APPLY_CHECK_FAILURE_MESSAGE));

        gameObject.SetActive(false);
    }

    IEnumerator ApplyAnswerExec(GuildApplicationListRespons.GuildApplicationInfo info)
    {
        gameObject.SetActive(false);
        CommonUtil.CreateConnectDialog();
        int memberNum = 0;
        int MemberMaxCount = 0;

        // Collects the guild's current member count and its capacity. Capacity is DefaultMemberMax
        // plus the MemberMax skill effect at the guild's extend_member_lv, or the default alone
        // when no skill row matches.
        yield return CommonApi.GetGuildInfoStart((guildInfo, memberInfo) =>
        {
            memberNum = memberInfo.Length;
            var effect = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(GuildSkillDetailElement.Help.MemberMax, (byte)guildInfo.extend_member_lv);
            if(effect != null)
            {
                MemberMaxCount = GuildManager.DefaultMemberMax + effect.effect_value;
            }
            else {
                MemberMaxCount = GuildManager.DefaultMemberMax;
            }
        }, 0,true,false,true);
        CommonUtil.DeleteConnectDialog();

        bool YesNoflag = false;
        bool isReserve = false;

        yield return CommonUtil.StartCoroutine(GuildManager.CreateJoinApplyWindowTask((sbyte res) => {

            // Result 0 means hold the decision, 1 means accept, and any other value means refuse.
            if( res == 0)
            {
                isReserve = true;

            }else
            {
                YesNoflag = (res == 1);
            }
        }, info.name + " Lv" + info.lv.ToString(), string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_MESSAGE), info.name)+"\n" + StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_CONFIRM)));

        if (isReserve)
        {
            // On hold, no answer is sent and the window just comes back with the same tab
            // reloaded.
            gameObject.SetActive(true);
            StartCoroutine(InfoUpdate(m_SelectKind));
            yield break;
        }

        CommonUtil.CreateConnectDialog();
        string outputStr = string.Empty;

        if (YesNoflag)
        {
            // Accepting a full guild sends a refusal instead and reports that the guild is full.
            if (memberNum < MemberMaxCount)
            {
                yield return CommonApi.AddGuildMemberStart((ServerApiResult result) =>
                {
                    outputStr = (result == ServerApiResult.SUCCESS)
                    ? string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_ACCEPTED), info.name)
                    : StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_ACCEPT_FAILED);
                }, info.charactor_no);
            }
            else
            {
                yield return CommonApi.RefuseGuildApplicationStart((ServerApiResult result) =>
                {
                    outputStr = (result == ServerApiResult.SUCCESS)
                    ? StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_MEMBER_FULL)
                    : StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_REFUSE_FAILED);
                }, info.charactor_no);

            }
        }
        else
        {
            yield return CommonApi.RefuseGuildApplicationStart((ServerApiResult result) =>
            {
                outputStr = (result == ServerApiResult.SUCCESS)
                ? StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_REFUSED)
                : StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_REFUSE_FAILED);
            }, info.charactor_no);
        }

        CommonUtil.DeleteConnectDialog();

        // outputStr is always set by one of the server callbacks. The window reappears and the tab
        // reloads only after this result notice is closed.
        OkWindowExec.Create((bool res) =>
        {
            gameObject.SetActive(true);
            StartCoroutine(InfoUpdate(m_SelectKind));

        }, StringTable.GetStringTable(StringTable.TableData.GUILD_JOIN_APPLY_RESULT_TITLE), outputStr);

        yield break;
    }

    IEnumerator GuildMasterTrustAnswerExec(GuildApplicationListRespons.GuildApplicationInfo info)
    {
        bool YesNoflag = false;
        yield return GuildManager.CreateYesNoWindowTask((bool res) =>
        {
            YesNoflag = res;
        }, StringTable.GetStringTable(StringTable.TableData.GUILD_MASTER_TRUST_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_MASTER_TRUST_MESSAGE), info.name) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUILD_MASTER_TRUST_WARNING));

        ServerApiResult _result = ServerApiResult.UNKNOWN_ERROR;

        // Sends 1 to accept the master transfer and 0 to decline. _result stays UNKNOWN_ERROR if
        // the callback never sets it, which leads to the error path.
        yield return CommonApi.GuildChangeMasterAns((ServerApiResult res) =>
        {
            _result = res;
        }, YesNoflag ? 1 : 0);

        if (_result == ServerApiResult.SUCCESS)
        {
            // On success the master-transfer entries are removed and the Party tab is shown. The
            // guild row would otherwise be rebuilt from them on the next guild load.
            FriendManager.m_inst.ApplyListRemoveGuildMaster();
            StartCoroutine(InfoUpdate(BarKind.Party));
        }
        else
        {
            OkWindowExec.Create((bool res) =>
            {
                StartCoroutine(InfoUpdate(BarKind.Party));
            }, StringTable.GetStringTable(StringTable.TableData.GUILD_MASTER_TRUST_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR_MESSAGE));
        }
    }



    /// <summary>
    /// ウィンドウのオンオフ
    /// </summary>
    /// <param name="in_active"></param>
    private void WindowOnOff(bool in_active)
    {
        // Turns every child of the window on or off recursively, leaving the window's own
        // GameObject unchanged.
        for (int i = 0; i < transform.childCount; ++i)
        {
            CommonUtil.SetActiveRecursively(transform.GetChild(i).gameObject, in_active);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so the tab handlers can wait for InfoUpdate to finish.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Matches on GameObject names, so the prefab's button names must stay as written here.
        switch (component.name)
        {
            case "PartyApplyButton":
                yield return InfoUpdate(BarKind.Party);
                break;
            case "FriendApplyButton":
                yield return InfoUpdate(BarKind.Friend);
                break;
            case "GuildApplyButton":
                yield return InfoUpdate(BarKind.Guild);
                break;
            case "CloseButton":
                // Closing restores the main UI and game play that Awake suspended, then destroys
                // the window. Unlike OnBackKey it uses the deferred Destroy.
                FriendManager.m_inst.ApplyListCountCheck();

                UIManager.MainUIVisible = true;
                SceneManager.invalidGamePlay = false;

                GameObject.Destroy(gameObject);
                break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;

        }
        yield break;
    }

    /// <summary>
    /// ヘルプブックをクリック
    /// </summary>
    private void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        this.gameObject.SetActive(false);

        HelpContentExec content = HelpContentExec.Create((bool res) =>
        {
            // Only re-shows this window when the help content reports back.
            this.gameObject.SetActive(true);

        }, helpBookElement);
    }

    public override void OnBackKey()
    {
        // Does the same cleanup as the close button but destroys the window immediately.
        FriendManager.m_inst.ApplyListCountCheck();

        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;
        DestroyImmediate(this.gameObject);
    }

    private void OnDisable()
    {
        // Runs whenever the window is hidden, for example while a prompt is open, and unsubscribes
        // every profile handler still waiting.
        foreach (var h in m_ProfHandlers)
        {
            NetManager.inst.packetRecieveEvent -= h;
        }
        m_ProfHandlers.Clear();
    }

    private void OnDestroy()
    {
        m_Instance = null;
    }

    #region フォーカス関連
    /// <summary>
    /// フォーカス設定
    /// </summary>
    private void SetFocus()
    {
        // Creates the tab group first so its submit handler can enable the bar group created just
        // below. The submit handler only runs later, when m_ApplyFocusCom exists.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.BUTTON_MANUAL, this.gameObject);

        m_FocusCom.onSubmitKeyAction = (submitted) =>
        {
            if (submitted != null && (submitted.name == "PartyApplyButton" || submitted.name == "FriendApplyButton" || submitted.name == "GuildApplyButton"))
            {
                // Submitting a tab button moves keyboard control into the bar list for that tab.
                m_ApplyFocusCom.enabled = true;
                m_ApplyFocusCom.SelectReset();
            }
        };

        m_ApplyFocusCom = UIFocusableComponent.CreateAndSetFocus(GetApplyFocusObjList().ToArray(), UIFocusableComponent.OperationMode.BUTTON_MANUAL, this.gameObject);

        m_ApplyFocusCom.onCancelKeyAction = () =>
        {
            // Cancel in the bar list disables it and hands control back to the tab buttons.
            m_ApplyFocusCom.enabled = false;
        };

        m_FocusCom.onCancelKeyAction = () =>
        {
            // Cancel in the tab row moves the selection to the close button instead of closing the
            // window.
            m_FocusCom.SelectObject(m_CloseLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスオブジェクトのリストを取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        ret.Add(m_PartyApplyLabel.transform.parent.gameObject);
        ret.Add(m_FriendApplyLabel.transform.parent.gameObject);
        ret.Add(m_GuildApplyLabel.transform.parent.gameObject);
        ret.Add(m_CloseLabel.transform.parent.gameObject);

        return ret;
    }

    /// <summary>
    /// 全申請のフォーカスオブジェクトのリストを取得
    /// </summary>
    private List<GameObject> GetApplyFocusObjList()
    {
        // Holds the pooled bars in order, then the page controls supplied by BarPageCtrl.
        List<GameObject> ret = new List<GameObject>();

        foreach (var bar in m_BarList)
        {
            ret.Add(bar.gameObject);
        }
        ret.AddRange(m_BarPageCtrl.GetFocusObjList());

        return ret;
    }

    /// <summary>
    /// フォーカス情報の追加
    /// </summary>
    public void AddFocusEle()
    {
        // Turns off default left/right movement so only the links added below set horizontal
        // moves.
        m_ApplyFocusCom.disableDefaultLRMove = true;
        for (int i = 0; i < m_BarList.Count; i++)
        {
            // The bars form a chain in which "right" goes to the previous bar and "left" to the
            // next. The first bar's right link goes to the right page arrow and the last bar's
            // left link goes to the left page arrow.
            GameObject rightObj = (i > 0) ? m_BarList[i - 1].gameObject : m_BarPageCtrl.RightArrowObject;
            GameObject leftObj = (i < m_BarList.Count - 1) ? m_BarList[i + 1].gameObject : m_BarPageCtrl.LeftArrowObject;

            m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, rightObj, leftObj, null, null));
        }

        // The three page controls all link their second and third entries to the last and first
        // bar. Their last two entries cycle among the left arrow, the page input and the right
        // arrow. Indexing with MAX_BAR_COUNT requires the full pool from CreateBar.
        m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, m_BarList[0].gameObject, m_BarPageCtrl.PageInputObject, m_BarPageCtrl.RightArrowObject));
        m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, m_BarList[0].gameObject, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject));
        m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, m_BarList[0].gameObject, m_BarPageCtrl.LeftArrowObject, m_BarPageCtrl.PageInputObject));
    }
    #endregion
}
