/*
 * Lists the running official tournaments as scrollable bars and, when one is tapped, hides itself
 * and opens the menu that fits the player's stage in that tournament. Init stores the sessions and
 * starts InfoUpdate, which fetches the player's team for each session, works out its state and
 * stores both on the bar. selectExec later reads them back from the bar to choose the qualifying,
 * final selection, tournament, watching, end or entry menu. Each child window's callback either
 * reactivates this window on Back or destroys it, and destroying it always calls
 * OfficialPvMenuManager.Delete.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class OfficialPvInSessionWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UIGrid Grid;
    [SerializeField]
    private UIDraggablePanel DraggablePanel;
    [SerializeField]
    private GameObject m_helpBookButton; // 遊び方ボタン

    /// <summary>
    /// Bars in creation order; their count sets the next bar's height, and their order is the
    /// up/down focus order.
    /// </summary>
    private List<GameObject> barList;
    private GameObject barPrefab;
    /// <summary>
    /// Sessions given to Create; index i matches the i-th bar built in InfoUpdate.
    /// </summary>
    private OfficialPvElement[] PvInSessionEles;
    /// <summary>
    /// Passed to each bar along with this gameObject so the bar can call the private SelectExec by
    /// name; this string must change with any rename of that method.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly int BAR_WINDOW_SIZE = 80;
    private HelpBookElement m_helpBookElement;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Instantiates the window under the 2D UI root and hands it the sessions; the bars exist only
    /// once the InfoUpdate coroutine started by Init has finished.
    /// </summary>
    public static OfficialPvInSessionWindow Create(OfficialPvElement[] in_sessions)
    {
        OfficialPvInSessionWindow inst = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvInSessionWindow").GetComponent<OfficialPvInSessionWindow>();
        inst.Init(in_sessions);
        return inst;
    }

    private void Init(OfficialPvElement[] in_sessions)
    {
        PvInSessionEles = in_sessions;
        StartCoroutine(InfoUpdate());
    }

    protected override void Awake()
    {
        base.Awake();
        barList = new List<GameObject>();
        barPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/OfficialPvInSessionBar");

        // 表示文言設定
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_5_TITLE);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CAPTION_CLOSE);

        SetHelpBookElement();
    }

    /// <summary>
    /// ヘルプブックエレメント設定.
    /// </summary>
    private void SetHelpBookElement()
    {
        // ヘルプブック紐づける
        ContentInviteElement? inviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.OfficialPvInSessionWindow);
        // The button stays visible only when an invite entry exists, is enabled, and its
        // help_book_id resolves to a help book; a miss at any step leaves m_helpBookElement null.
        if (inviteElement != null)
        {
            if (inviteElement.Value.isEnable)
            {
                // ヘルプブックを有効
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(inviteElement.Value.help_book_id);
            }
        }
        // ヘルプブックのエレメントが未設定ならボタン非表示
        if(m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    private IEnumerator InfoUpdate()
    {
        // One connect dialog covers the team lookups for all sessions and closes only after focus
        // is set.
        CommonUtilBase.CreateConnectDialog();

        for (int findex = 0; findex < PvInSessionEles.Length; ++findex)
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                UIDragPanelContents dPanel = bar.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = DraggablePanel;
                OfficialPvInSessionBar sessionBar = bar.GetComponent<OfficialPvInSessionBar>();
                OfficialPvpTeamdata? teamData = null;
                // Waits for this session's team lookup; teamData stays null when no team comes
                // back, and that null or non-null result feeds the state.
                yield return OfficialPvMenuManager.GetMyTeamData((OfficialPvpTeamdata? team) =>
                    {
                        teamData = team;
                    }, PvInSessionEles[findex]);
                OfficialPvMenuManager.OfficialPvState state = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEles[findex], teamData!=null);

                // Stacks bars by BAR_WINDOW_SIZE using the current count, e.g. the third bar,
                // built while two are already listed, goes to y = 160 before Grid.Reposition lays
                // the grid out.
                bar.transform.localPosition = new Vector3(0,  BAR_WINDOW_SIZE * barList.Count, 0);
                sessionBar.SetInfo(gameObject, SELECT_METHOD_NAME, PvInSessionEles[findex], teamData, state);
                barList.Add(bar);
            }
        }
        Grid.Reposition();

        // Focus is built here, not in Awake, because the bar list is only complete at this point.
        SetFocus();
        
        CommonUtilBase.DeleteConnectDialog();
    }

    private void SelectExec(OfficialPvInSessionBar bar)
    {
        StartCoroutine(selectExec(bar));
    }

    /// <summary>
    /// Uses the session, team and state stored on the bar, so only the final stage fetches anything
    /// more.
    /// </summary>
    private IEnumerator selectExec(OfficialPvInSessionBar bar)
    {
        OfficialPvElement ele = null;
        OfficialPvpTeamdata? teamData = null;
        OfficialPvMenuManager.OfficialPvState state = OfficialPvMenuManager.OfficialPvState.Non;
        bar.GetInfo((OfficialPvElement in_ele, OfficialPvpTeamdata? in_team, OfficialPvMenuManager.OfficialPvState in_state) =>
        {
            ele = in_ele;
            teamData = in_team;
            state = in_state;
        });

        /***** 予選終了しているならメニューを開く */
        if (teamData != null && state == OfficialPvMenuManager.OfficialPvState.Qualifying)
        {
            // Only a player with a team in a qualifying session gets the preliminary menu; without
            // a team, the entry branch at the end handles it.
            gameObject.SetActive(false);
            var w = OfficialPvPreliminaryMenuWindow.Create((GameConstants.WindowResult res) =>
            {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                }
            }, (OfficialPvpTeamdata)teamData, ele);
        }
        /***** 本選中なら出場資格に応じたメニューを開く */
        else if (state == OfficialPvMenuManager.OfficialPvState.FinalSelection)
        {
            // This dialog is closed on every path before a window opens.
            CommonUtilBase.CreateConnectDialog();
            /***** 擬似・大型は順位で分岐 */
            if (ele.tournament_type == OfficialPvElement.TournamentType.LargeScale
                || ele.tournament_type == OfficialPvElement.TournamentType.Pseudo)
            {
                int rank = 0;
                yield return OfficialPvMenuManager.GetMyTeamRank((int r) =>
                {
                    rank = r;
                }, teamData, false, ele);
                CommonUtilBase.DeleteConnectDialog();
                gameObject.SetActive(false);
                // Ranks 1 through 50 open the final selection menu and stop here; rank 0 or 51
                // falls through to the watching menu below.
                if (rank > 0 && rank <= 50)
                {
                    var w = OfficialPvFinalSelectionMenuWindow.WindowCreate((GameConstants.WindowResult res) =>
                    {
                        if (res == GameConstants.WindowResult.Back)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }, (OfficialPvpTeamdata)teamData, ele);
                    yield break;
                }
            }
            else if (teamData != null)
            {
                TournamentData? tournamentData = null;
                yield return CommonApi.OTPvPGetNextBattleInfo((TournamentData data) =>
                {
                    // A round_no of 0 or less leaves tournamentData null, which sends the player
                    // to the watching menu instead of the tournament menu.
                    if (data.round_no > 0)
                    {
                        tournamentData = data;
                    }
                    else
                    {
                        tournamentData = null;
                    }
                }, ele.tournament_no, ((OfficialPvpTeamdata)teamData).team_no);
                CommonUtilBase.DeleteConnectDialog();
                gameObject.SetActive(false);
                if (tournamentData != null)
                {
                    var w = OfficialPvTournamentMenuWindow.Create((GameConstants.WindowResult res) =>
                    {
                        if (res == GameConstants.WindowResult.Back)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }, (OfficialPvpTeamdata)teamData, ele, (TournamentData)tournamentData);
                    yield break;
                }
            }
            else
            {
                CommonUtilBase.DeleteConnectDialog();
                gameObject.SetActive(false);
            }
            // Reached by large-scale or pseudo teams outside the rank range, by teams with no next
            // round and by players with no team; it gets this session's final-selection rule.
            var w2 = OfficialPvWatchingMenuWindow.Create((GameConstants.WindowResult res) =>
            {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                }
            }, ele, GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
        }
        /***** 終了しているなら結果メニューを開く */
        else if (state == OfficialPvMenuManager.OfficialPvState.End)
        {
            gameObject.SetActive(false);
            var w = OfficialPvEndMenuWindow.Create((GameConstants.WindowResult res) =>
            {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                }
            }, ele);
        }
        /***** エントリーしているなら出場メニューを開く */
        else if (teamData == null || (teamData != null && state == OfficialPvMenuManager.OfficialPvState.Entry))
        {
            // Also catches a player with no team in any state the branches above do not take, e.g.
            // no team during qualifying opens this entry menu.
            gameObject.SetActive(false);
            var w = OfficialPvMenu.Create(teamData, ele, (GameConstants.WindowResult res) =>
            {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        }
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                Destroy(gameObject);
                break;
            case "HelpBookButton":  // ヘルプブックボタン
                OnClickHelpBook();
                break;
        }
    }

    /// <summary>戻るキー</summary>
    public override void OnBackKey()
    {
        // The back key does nothing while an overlay panel is present.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Runs on every exit: the close button, the back key, and child windows that return
        // anything but Back.
        OfficialPvMenuManager.Delete();
    }

    /// <summary>ヘルプボタンクリック</summary>
    private void OnClickHelpBook()
    {
        if(m_helpBookElement == null)
        {
            return;
        }
        // Hidden while the help content shows, and reactivated whatever it returns.
        gameObject.SetActive(false);
        var w = HelpContentExec.Create((bool res) =>
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray()
            , UIFocusableComponent.OperationMode.UpDown
            , gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        foreach(GameObject go in barList)
        {
            ret.Add(go);
        }
        // The close button's parent comes last, so up/down moves through the bars and then to
        // close.
        ret.Add(CloseButtonLabel.transform.parent.gameObject);

        return ret;
    }
}
