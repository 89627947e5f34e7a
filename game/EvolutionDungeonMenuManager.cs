/*
 * The evolution dungeon screen of a dungeon NPC (npcElement): dungeon points and their restore
 * time, the bag (key items, repair items), and its windows. Its main step fetches the bag and the
 * try state and offers, one bar each, the evolution dungeons (evoDungeonData) and the open rooms;
 * a dungeon's bar opens its detail (EvolutionDungeonDetailMenu), a room's its recruit menu
 * (EvolutionDungeonRecruitMenu). ChangeMainWindow shows the main step again, AllClose ends the
 * screen. When a try lacks points, the restore window (EvolutionDungeonTryFailMenu) and the choice
 * of a repair item (EvolutionDungeonItemSelectMenu) open over the detail or recruit menu. Instance
 * is the open screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionDungeonMenuManager : UiPanelControl
{
    public static EvolutionDungeonMenuManager Instance;

    public NPCElement npcElement;
    readonly DungeonMenuManagerCore m_Core = new DungeonMenuManagerCore();

    [SerializeField]
    ScrollBarPanel m_ScrollBarPanel;
    [SerializeField]
    UILabel m_TryNumLabel;

    /// <summary>The open rooms listed, after the dungeons' bars (named Dungeon&lt;id&gt;, Room&lt;uid&gt;).</summary>
    PvpRoomInfo[] m_Rooms = new PvpRoomInfo[0];
    List<EvolutionDungeonItemBar> m_Bars = new List<EvolutionDungeonItemBar>();
    /// <summary>The detail or recruit menu opened from the main step (hidden while the points are restored).</summary>
    GameObject m_SubWindow;
    /// <summary>The choice of a repair item (EvolutionDungeonItemSelectMenu), open from the restore window.</summary>
    GameObject m_ItemSelect;

    public List<InventoryListResponsePacket.Bag> BagItemList
    {
        get { return m_Core.bagItems; }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(MainStep());
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    IEnumerator MainStep()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return UpdateBagItem();
        yield return GetNowTryState();
        yield return CommonApi.EvolutionDungeonListRoomStart((uid, rooms) => m_Rooms = rooms ?? new PvpRoomInfo[0], 0);
        CommonUtilBase.DeleteConnectDialog();
        string dp = string.Empty, time = string.Empty;
        TimeUpdate(ref dp, ref time);
        m_TryNumLabel.text = dp;
        EvolutionDungeonElement[] dungeons = GlobalResources.GLOBAL_RESOURCES.evoDungeonData.elements;
        m_ScrollBarPanel.AllBarDestroy();
        m_Bars = m_ScrollBarPanel.CreateAndSetBar<EvolutionDungeonItemBar>((bar, i) =>
        {
            if (i < dungeons.Length)
            {
                bar.name = "Dungeon" + dungeons[i].dungeon_id;
                bar.NameLabel.text = dungeons[i].dungeon_name;
                return;
            }
            PvpRoomInfo room = m_Rooms[i - dungeons.Length];
            EvolutionDungeonElement element = GlobalResources.GLOBAL_RESOURCES.evoDungeonData.find(room.mission_no);
            bar.name = "Room" + room.room_uid;
            bar.NameLabel.text = (element != null ? element.dungeon_name : string.Empty) + " " + room.current_join + "/" + room.maximum_join;
        }, null, dungeons.Length + m_Rooms.Length, "ui/EvolutionDungeonMenu/EvolutionDungeonItemBar", this);
    }

    public override void OnChildClick(GameObject component)
    {
        int index = m_Bars.FindIndex(bar => bar != null && bar.gameObject == component);
        EvolutionDungeonElement[] dungeons = GlobalResources.GLOBAL_RESOURCES.evoDungeonData.elements;
        if (index >= 0 && index < dungeons.Length)
        {
            OpenSubWindow("EvolutionDungeonDetailMenu").GetComponent<EvolutionDungeonDetailMenu>().Init(dungeons[index]);
        }
        else if (index >= 0)
        {
            OpenSubWindow("EvolutionDungeonRecruitMenu").GetComponent<EvolutionDungeonRecruitMenu>().Init(m_Rooms[index - dungeons.Length]);
        }
        else if (component.name == "CloseButton")
        {
            AllClose();
        }
    }

    public override void OnBackKey()
    {
        AllClose();
    }

    GameObject OpenSubWindow(string name)
    {
        gameObject.SetActive(false);
        m_SubWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/" + name);
        return m_SubWindow;
    }

    public IEnumerator UpdateBagItem()
    {
        return m_Core.GetBagItem();
    }

    public IEnumerator GetNowTryState()
    {
        return m_Core.GetNowTryState();
    }

    public bool IsHaveRepairItem()
    {
        return m_Core.dp.IsHaveRepairItem;
    }

    public IEnumerator CheckHaveKeyItem(Action<bool> dst, EvolutionDungeonElement element, bool showMessage = true)
    {
        return m_Core.CheckHaveKeyItem(dst, element != null ? element.key_item_no : 0, showMessage);
    }

    /// <summary>The points (numText: "DP 80/100") and the time to their next restore (timeText), as the callers show them.</summary>
    public void TimeUpdate(ref string numText, ref string timeText)
    {
        m_Core.TimeUpdate(ref numText, ref timeText);
    }

    /// <summary>Shows the main step again (back: coming back from its detail or recruit menu).</summary>
    public void ChangeMainWindow(bool back)
    {
        m_Core.DeleteRepairWindow();
        if (m_SubWindow != null)
        {
            Destroy(m_SubWindow);
        }
        gameObject.SetActive(true);
        StartCoroutine(MainStep());
    }

    /// <summary>A try lacks points: offers to restore them with the chosen item (bar), over the detail or recruit
    /// menu (or over the item choice, preWindow, which it replaces).</summary>
    public void ChangeTryFailWindow(EvolutionDungeonItemBar bar, GameObject preWindow, bool isMessage)
    {
        Destroy(m_ItemSelect);
        if (m_SubWindow != null)
        {
            m_SubWindow.SetActive(false);
        }
        // the item choice destroys its bars before it hands the chosen one here: its item is still read
        m_Core.OpenFailWindow("EvolutionDungeonTryFailMenu", !ReferenceEquals(bar, null) ? bar.Item : default(InventoryListResponsePacket.Bag), isMessage, m_SubWindow);
    }

    /// <summary>Back from the restore of the points (or after it) to the detail or recruit menu.</summary>
    public void ReturnFailWindow()
    {
        m_Core.DeleteRepairWindow();
        if (m_SubWindow != null)
        {
            m_SubWindow.SetActive(true);
        }
    }

    public void ChangeRepairItemSelect(bool isFailInDp)
    {
        m_Core.DeleteRepairWindow();
        m_ItemSelect = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu");
        m_ItemSelect.GetComponent<EvolutionDungeonItemSelectMenu>().Init(isFailInDp);
    }

    public void ChangeDPRepairUseWindow(InventoryListResponsePacket.Bag item)
    {
        m_Core.OpenFailWindow("EvolutionDungeonTryFailMenu", item, true, m_SubWindow);
    }

    /// <summary>Ends the screen and gives the field back (as DungeonSelectMenu's close does).</summary>
    public void AllClose()
    {
        m_Core.DeleteRepairWindow();
        if (m_SubWindow != null)
        {
            Destroy(m_SubWindow);
        }
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }
}
