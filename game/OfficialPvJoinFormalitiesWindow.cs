/*
 * Shows one team's leader, points, rank and members, and in one mode lets the player apply to join
 * it. The overload taking tournament_no and numMax looks up the session and shows members against
 * the maximum, with an apply button. The overload taking the session removes apply, shows the team
 * name as the title and centres the back button. Awake sets fixed texts and an initial focus, Init
 * fills the team fields, and Start then fetches the rank and members and rebuilds the focus. Every
 * close reports a WindowResult through the stored callback before destroying the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class OfficialPvJoinFormalitiesWindow : UiPanelControl
{
    [SerializeField]
    private UILabel LeftTitleLabel;
    [SerializeField]
    private UILabel LeaderLabel;
    [SerializeField]
    private UILabel LeaderTextLabel;
    [SerializeField]
    private UILabel PointLabel;
    [SerializeField]
    private UILabel PointTextLabel;
    [SerializeField]
    private UILabel RankLabel;
    [SerializeField]
    private UILabel RankTextLabel;
    [SerializeField]
    private UILabel MemberLabel;
    [SerializeField]
    private UILabel MemberTextLabel;
    [SerializeField]
    private UILabel ApplyButtonLabel;
    [SerializeField]
    private UILabel BackButtonLabel;
    [SerializeField]
    private UILabel RightTitleLabel;
    [SerializeField]
    private UIDraggablePanel DraggablePanel;
    [SerializeField]
    private UIGrid MemberGrid;

    /// <summary>
    /// The team shown; its team_no and the session's tournament_no key both the member fetch and
    /// the application.
    /// </summary>
    private OfficialPvpTeamdata selectTeamData;
    private OfficialPvElement PvInSessionEle;
    /// <summary>
    /// Caller's callback: Back from the back button or key, Decide after an application message is
    /// closed.
    /// </summary>
    private System.Action<GameConstants.WindowResult> result;
    private List<PlayerInfoBar> barList;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Set for one frame per button click, so member bar taps in that frame are ignored.
    /// </summary>
    private bool isProcessing = false;

    public static OfficialPvJoinFormalitiesWindow Create(System.Action<GameConstants.WindowResult> res
        , OfficialPvpTeamdata data, int tournament_no, int numMax)
    {
        OfficialPvJoinFormalitiesWindow inst = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvJoinFormalitiesWindow").GetComponent<OfficialPvJoinFormalitiesWindow>();
        inst.Init(res, data, tournament_no, numMax);
        return inst;
    }

    public static OfficialPvJoinFormalitiesWindow Create(System.Action<GameConstants.WindowResult> res
        , OfficialPvpTeamdata data, OfficialPvElement ele)
    {
        OfficialPvJoinFormalitiesWindow inst = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvJoinFormalitiesWindow").GetComponent<OfficialPvJoinFormalitiesWindow>();
        inst.Init(res, data, ele);
        return inst;
    }

    private void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, int tournament_no, int numMax)
    {
        result = res;
        selectTeamData = data;
        PvInSessionEle = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(tournament_no);
        LeaderLabel.text = selectTeamData.leader_name;
        // A score of 1200 shows as "1200BP".
        PointLabel.text = selectTeamData.score + "BP";
        // Shows current members against the maximum, e.g. 3 of 5 as "3/5".
        MemberLabel.text = selectTeamData.member_num + "/" + numMax;
    }

    private void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, OfficialPvElement ele)
    {
        result = res;
        selectTeamData = data;
        PvInSessionEle = ele;
        // Overwrites the title text set in Awake with the team name.
        LeftTitleLabel.text = selectTeamData.team_name;
        LeaderLabel.text = selectTeamData.leader_name;
        PointLabel.text = selectTeamData.score + "BP";
        MemberLabel.text = selectTeamData.member_num.ToString();
        // This mode has no apply action; the back button moves to x = 0 and keeps its height and
        // depth.
        Destroy(ApplyButtonLabel.transform.parent.gameObject);
        Vector3 newPos = BackButtonLabel.transform.parent.localPosition;
        BackButtonLabel.transform.parent.localPosition = new Vector3(0.0f, newPos.y, newPos.z);
    }

    protected override void Awake()
    {
        base.Awake();
        barList = new List<PlayerInfoBar>();

        // 表示文言設定
        LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_9_TITLE);
        LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_9_LEADER);
        PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_9_POINT);
        RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_9_RANK);
        MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_9_MEMBER);
        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_APPLICATION);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CAPTION_BACK);
        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_5_MEMBER_LIST);
        ApplyButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        SetFocus();
    }

    /// <summary>
    /// Unity runs Start after Create's Init has set selectTeamData and PvInSessionEle, which both
    /// fetches need.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        int myRank = 0;

        yield return OfficialPvMenuManager.GetMyTeamRank((int rank) =>
        {
            myRank = rank;
        }, selectTeamData, false, PvInSessionEle);
        // A rank of 0 or below shows "-".
        RankLabel.text = myRank > 0 ? myRank.ToString() : "-";
        yield return SetTeamMemberInfos();
        CommonUtilBase.DeleteConnectDialog();
    }

    IEnumerator SetTeamMemberInfos()
    {
        // Starts empty, so no bars are built if the callback never assigns members.
        OfficialPvPteamMemberData[] datas = new OfficialPvPteamMemberData[0];
        yield return CommonApi.OPvPGetMemberinfo((OfficialPvPteamMemberData[] dst) =>
        { datas = dst; }, 
            PvInSessionEle.tournament_no, selectTeamData.team_no);

        GameObject barPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/PlayerInfoBar");
        for (int i = 0; i < datas.Length; ++i)
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, MemberGrid.transform);
            if (bar != null)
            {
                UIDragPanelContents dPanel = bar.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = DraggablePanel;
                PlayerInfoBar pBar = bar.GetComponent<PlayerInfoBar>();

                // Each bar calls SelectExec by name on this gameObject and carries its member data
                // for that call.
                pBar.SetInfo(gameObject, "SelectExec", datas[i], 420);
                barList.Add(pBar);
            }
        }

        MemberGrid.Reposition();
        // The focus from Awake held only the buttons; it is rebuilt now that the member bars
        // exist.
        ResetFocus();
    }

    IEnumerator TeamApplyExec()
    {
        CommonUtilBase.CreateConnectDialog();
        // The callback closes the dialog and hides this window before showing any message.
        yield return CommonApi.OPvPApplication((ServerApiResult res) =>
        {
            CommonUtilBase.DeleteConnectDialog();
            gameObject.SetActive(false);
            switch (res)
            {
                // An existing entry gets MESSAGE_35_6 with the leader name; every other result
                // gets MESSAGE_35_7. Closing either one reports Decide and destroys the window.
                case ServerApiResult.EntryAlreadyExists:
                    OkWindowExec.Create((bool o_res) =>
                    {
                        result(GameConstants.WindowResult.Decide);
                        Destroy(gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.WORD_APPLICATION)
                    , string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_35_6)
                    , LeaderLabel.text));
                    break;
                default:
                    OkWindowExec.Create((bool o_res) =>
                    {
                        result(GameConstants.WindowResult.Decide);
                        Destroy(gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.WORD_APPLICATION)
                    , StringTable.GetStringTable(StringTable.TableData.MESSAGE_35_7));
                    break;
            }
        }, selectTeamData.team_no, PvInSessionEle.tournament_no);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        isProcessing = true;
        switch (component.name)
        {
            case "ApplyButton":
                // Only a yes answer starts the application; no leaves the window as it is.
                YesNoExec.Create((bool res) =>
                {
                    if (res)
                    {
                        StartCoroutine(TeamApplyExec());
                    }
                }, StringTable.GetStringTable(StringTable.TableData.WORD_APPLICATION)
                    , string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_35_5)
                        , LeaderLabel.text));
                break;
            case "BackButton":
                result(GameConstants.WindowResult.Back);
                Destroy(gameObject);
                break;
        }

        // Waits one frame before clearing isProcessing.
        yield return null;
        isProcessing = false;
    }

    /// <summary>戻るキー</summary>
    public override void OnBackKey()
    {
        // Ignored while an overlay panel is open.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        result(GameConstants.WindowResult.Back);
        Destroy(gameObject);
    }

    private void SelectExec(PlayerInfoBar bar)
    {
        if (isProcessing)
        {
            return;
        }
        // Bars without member data do nothing.
        OfficialPvPteamMemberData? in_data = bar.MemberData;
        if (in_data == null)
        {
            return;
        }
        // Opens the member's profile by char_no and shows this window again however the profile
        // closes.
        var w =FriendProfileExec.Create((FriendManager.Result result) =>
        {
            gameObject.SetActive(true);
        }, ((OfficialPvPteamMemberData)in_data).char_no);
        gameObject.SetActive(false);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray()
            , UIFocusableComponent.OperationMode.UpDown
            , gameObject);
    }

    private void ResetFocus()
    {
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        // Buttons come first, then the member bars in fetch order.
        if (ApplyButtonLabel != null)
        {
            ret.Add(ApplyButtonLabel.transform.parent.gameObject);
        }
        ret.Add(BackButtonLabel.transform.parent.gameObject);
        foreach (PlayerInfoBar bar in barList)
        {
            ret.Add(bar.gameObject);
        }

        return ret;
    }
}
