/*
 * Lists the scores of the players on the local player's own team after an official PvP match, and
 * highlights the local player. InfoUpdate requests the room's player details, creates a bar under
 * the grid for each team-mate and then lays the grid out. The result window waits on InfoUpdate
 * and then adds these bars to its focus list through GetFocusObjList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式Pvの結果詳細画面のスクリプト
/// </summary>
public class OfficialPvResultDetailWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private UIDraggablePanel DraggablePanel;

    /// <summary>
    /// Holds every bar created by InfoUpdate, so GetFocusObjList can return them.
    /// </summary>
    private List<GameObject> barList;
    private GameObject      barPrefab;


    public static OfficialPvResultDetailWindow Create()
    {
        var prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvResultDetailWindow");
        return prefab.GetComponent<OfficialPvResultDetailWindow>();
    }

    protected override void Awake()
    {
        base.Awake();
        barList     = new List<GameObject>();
        barPrefab   = Resources.Load("ui/OfficialPvWindow/OfficialPvResultBar") as GameObject;
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_OFFICIAL_PV_PARTY_RANKING);
    }

    public IEnumerator InfoUpdate()
    {
		CommonUtilBase.CreateConnectDialog();
        PvpRoomPalyerInfo[] playerInfos = null;
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            (infos) =>
        {
            playerInfos = infos;
        });
        for (int i = 0; i < playerInfos.Length; i++)
        {
            // Players on a different team from the local field player are skipped, so only your
            // own team is listed.
            if (playerInfos[i].team_type != PlayerController.inst.fieldPlayer.teamType)continue;

            GameObject bar = CommonApiBase.CreatePreUI(barPrefab,Grid.transform);
            // When a bar cannot be created, that player is left out of the list.
            if (bar != null)
            {
                UIDragPanelContents panelConts = bar.AddComponent<UIDragPanelContents>();
                panelConts.draggablePanel = DraggablePanel;
                var resBar = bar.GetComponent<OfficialPvResultBar>();
                resBar.SetInfo(playerInfos[i].name, playerInfos[i].score, 210f);
                barList.Add(bar);

                // Your own row is found by comparing the character number with the field player's
                // playerNo.
                if (playerInfos[i].character_no == PlayerController.inst.fieldPlayer.playerNo)
                {
                    resBar.SetMyInfoColor();
                }
            }
        }        
        // Lays the grid out once, after all the bars have been added.
        Grid.Reposition();
		CommonUtilBase.DeleteConnectDialog();
    }
	
    /// <summary>
    /// Returns a new list, so a caller can change it without affecting barList.
    /// </summary>
    public List<GameObject> GetFocusObjList()
	{
		List<GameObject> res = new List<GameObject>();
		foreach(var c in barList)
		{
			res.Add (c);
		}
		return res;
	}
}
