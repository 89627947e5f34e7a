/*
 * Shows the outcome of an official PvP match: a win, lose, draw or observer sprite, and the teams
 * ordered by score with each team's leader or guild name. Start runs InfoUpdate, which fetches the
 * room details and builds the team bars, waiting for one name lookup at a time. For players who
 * are not observers, it then opens OfficialPvResultDetailWindow and waits for it to load. Focus is
 * set only after that, across both windows. The exit button and the back key both report Button1
 * and destroy the detail window together with this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式Pvの結果画面のスクリプト
/// </summary>
public class OfficialPvResultWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel ExitButtonLabel;

    [SerializeField]
    private UISprite ResultSprite;

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private UIDraggablePanel DraggablePanel;

    private List<GameObject> barList;
    private GameObject      barPrefab;

    /// <summary>
    /// Remains null for observers, which is why the close paths check for null before destroying
    /// it.
    /// </summary>
    private OfficialPvResultDetailWindow ResultDetailWindow;
    private OfficialPvElement PvInSessionEle;

    private UIFocusableComponent m_FocusCom;

    private System.Action<GameConstants.WindowResult> result;

    public static OfficialPvResultWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele)
    {
        var prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvResultWindow");
        var self = prefab.GetComponent<OfficialPvResultWindow>();
        self.result = res;
        self.PvInSessionEle = ele;
        return self;
    }

    protected override void Awake()
    {
        base.Awake();
        barList     = new List<GameObject>();
        barPrefab   = Resources.Load("ui/OfficialPvWindow/OfficialPvResultBar") as GameObject;
        TitleLabel.text     = StringTable.GetStringTable(StringTable.TableData.UI_OFFICIAL_PV_TOURNAMENT_RANKING);
        ExitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_COMMON_EXIT);
        // Hidden until the result is known, then shown again by InfoUpdate.
        ResultSprite.enabled = false;
    }

    private IEnumerator Start()
    {
        yield return InfoUpdate();
        SetFocus();
    }

    private IEnumerator InfoUpdate()
    {
		CommonUtilBase.CreateConnectDialog();
        // Starts as a default value, which the callback replaces with the room details.
        PvpRoomDetailInfo myRoomDetailInfo = new PvpRoomDetailInfo();
        yield return CommonApi.PvpGetRoomDetailStart((info) =>
        {
            myRoomDetailInfo = info.Value;
        });
        // Observers see the title logo. Otherwise a winner counts only when winTeamIndex is above
        // 0 and within teamInfoS. If the winning team is your own team, the win sprite is shown;
        // if it is another team that is not an observer, the lose sprite is shown; every other
        // case shows the draw sprite. For example, with three teams and winTeamIndex 2 pointing at
        // your team, the result is a win; with winTeamIndex 0 the result is always a draw.
        if (PlayerController.inst.fieldPlayer.teamType == TeamTypes.TeamType.Observer)
        {
            ResultSprite.spriteName = "titlelogo";
        }
        else if (myRoomDetailInfo.winTeamIndex > 0 && 
                myRoomDetailInfo.winTeamIndex < myRoomDetailInfo.teamInfoS.Length &&
				(myRoomDetailInfo.teamInfoS[myRoomDetailInfo.winTeamIndex].team_type == PlayerController.inst.fieldPlayer.teamType))
		{
			ResultSprite.spriteName = "pvp_f_win";
		}
        else if (myRoomDetailInfo.winTeamIndex > 0 && 
                myRoomDetailInfo.winTeamIndex < myRoomDetailInfo.teamInfoS.Length &&
				(myRoomDetailInfo.teamInfoS[myRoomDetailInfo.winTeamIndex].team_type != TeamTypes.TeamType.Observer))
		{
            ResultSprite.spriteName = "pvp_f_lose";
        }
        else
        {
            ResultSprite.spriteName = "pvp_f_draw";
        }
        ResultSprite.enabled = true;
        // Resizes the sprite to the native size of the newly chosen image.
        ResultSprite.MakePixelPerfect();
        // The copy lets the observer entry be removed without changing the room details. Only the
        // first observer entry found is removed, because the loop breaks right after the removal.
        List<PvpRoomTeamInfo> list = new List<PvpRoomTeamInfo>(myRoomDetailInfo.teamInfoS);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].team_type == TeamTypes.TeamType.Observer)
            {
                list.Remove(list[i]);
                break;
            }
        }
        // Sorts from the highest score down; for example, scores 30 and 50 give a positive
        // comparison result, so 50 comes first.
        list.Sort((PvpRoomTeamInfo left, PvpRoomTeamInfo right) =>
        {
            return right.score - left.score;
        });

        for (int i = 0; i < list.Count; i++)
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                UIDragPanelContents dPanel = bar.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = DraggablePanel;
                var resBar = bar.GetComponent<OfficialPvResultBar>();
                barList.Add(bar);
                // Your own team's row is tinted by comparing team types, not player numbers.
                if (list[i].team_type == PlayerController.inst.fieldPlayer.teamType)
                {
                    resBar.SetMyInfoColor();
                }
                // For TimeAttack and Tournament events the row shows the leader's character name;
                // for other event types it shows the guild name. Each lookup is awaited before the
                // next bar is created.
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TimeAttack ||
                    PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Tournament)
                {
                    yield return CommonApi.GetCharacterProfileStart(
                        (prof) => resBar.SetInfo(prof.character_name, list[i].score, 105f),
                        list[i].leader_character_no);
                }
                else
                {
                    yield return CommonApi.GetGuildInfoStart(
                       (info, mem) =>
                       {
                           resBar.SetInfo(info.name, list[i].score, 105f);
                       },
                           list[i].guild_no, false);
                }
            }
        }
        Grid.Reposition();
		CommonUtilBase.DeleteConnectDialog();

        // Observers get no detail window, and this window is moved to the horizontal centre while
        // keeping its y and z.
        if (PlayerController.inst.fieldPlayer.teamType != TeamTypes.TeamType.Observer)
        {
            ResultDetailWindow = OfficialPvResultDetailWindow.Create();
            yield return ResultDetailWindow.InfoUpdate();
        }
        else
        {
            var position = transform.localPosition;
            transform.localPosition = new Vector3(0, position.y, position.z);
        }
    }
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            // Reports Button1 and destroys the detail window, if one exists, together with this
            // window.
            case "ExitButton":
                result(GameConstants.WindowResult.Button1);
                if (ResultDetailWindow != null)
                {
                    Destroy(ResultDetailWindow.gameObject);
                }
                Destroy(this.gameObject);
                break;
        }
    }
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel is open; otherwise it closes the window
        // the same way as the exit button.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        result(GameConstants.WindowResult.Button1);
        if (ResultDetailWindow != null)
        {
            Destroy(ResultDetailWindow.gameObject);
        }
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.SCROLL_AREA,this.gameObject);
    }

    /// <summary>
    /// Order: the team bars, the exit button (the parent of its label), then the detail window's
    /// bars for players who are not observers.
    /// </summary>
    public List<GameObject> GetFocusObjList()
	{
		List<GameObject> res = new List<GameObject>();
		foreach(var c in barList)
		{
			res.Add (c);
		}
        res.Add(ExitButtonLabel.transform.parent.gameObject);
        if (PlayerController.inst.fieldPlayer.teamType != TeamTypes.TeamType.Observer)
        {
            res.AddRange(ResultDetailWindow.GetFocusObjList());
        }
		return res;
	}
}
