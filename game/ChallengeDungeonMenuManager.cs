/*
 * The challenge dungeon screen of a dungeon NPC (npcElement): the player's dungeon points and
 * tries, the bag (key items, pet box), the current time for the dungeons' periods, and the DP
 * repair windows. inst is the open screen. It opens with its main window (ChallengeDungeonMainMenuWindow) and
 * ends when that window is gone (closed, or left for a dungeon).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonMenuManager : MonoBehaviour
{
    public static ChallengeDungeonMenuManager inst;

    public NPCElement npcElement;
    readonly DungeonMenuManagerCore m_Core = new DungeonMenuManagerCore();

    public List<InventoryListResponsePacket.Bag> BagItemList
    {
        get { return m_Core.bagItems; }
    }

    /// <summary>Tries (dungeon points) left.</summary>
    public int TryNum
    {
        get { return m_Core.dp.DP; }
    }

    public DateTime NowTime
    {
        get { return m_Core.nowTime; }
    }

    /// <summary>The pet box holds no pet.</summary>
    public bool isPetBoxEmpty { get; private set; } = true;

    ChallengeDungeonMainMenuWindow m_Window;

    void Awake()
    {
        inst = this;
    }

    void Start()
    {
        m_Window = ChallengeDungeonMainMenuWindow.Create(res => { });
    }

    void Update()
    {
        if (m_Window == null)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
    }

    public IEnumerator GetBagItem()
    {
        return m_Core.GetBagItem();
    }

    public IEnumerator GetNowTryState()
    {
        return m_Core.GetNowTryState();
    }

    public IEnumerator GetNowTime()
    {
        return m_Core.GetNowTryState();
    }

    /// <summary>True when a try of the dungeon is possible now: points left and its key item (if any) held.</summary>
    public bool IsTryDungeon(ChallengeDungeonElement element)
    {
        if (element == null || TryNum < element.use_dp)
        {
            return false;
        }
        return element.key_item_no == 0 || BagItemList.Exists(item => item.itemNo == element.key_item_no);
    }

    public IEnumerator CheckHaveKeyItem(Action<bool> dst, ChallengeDungeonElement element, bool showMessage)
    {
        return m_Core.CheckHaveKeyItem(dst, element != null ? element.key_item_no : 0, showMessage);
    }

    public void TimeUpdate(ref string tryNumText, ref string limitTimeText)
    {
        m_Core.TimeUpdate(ref tryNumText, ref limitTimeText);
    }

    /// <summary>Text of a category of dungeons.</summary>
    public string GetCategoryDispMessage(ChallengeDungeonElement.Category category)
    {
        string text = StringTable.StringTableGetValue("CHALLENGE_DUNGEON_CATEGORY_" + category);
        return string.IsNullOrEmpty(text) ? category.ToString() : text;
    }

    public IEnumerator CreateRepairWindow(GameObject parent, bool isMessage)
    {
        return m_Core.CreateRepairWindow(parent, isMessage, null);
    }

    public void DeleteDPRepairWindow()
    {
        m_Core.DeleteRepairWindow();
    }

    public void ChangeDPItemSelectWindow(bool isFailInDp)
    {
        m_Core.OpenItemSelect();
    }

    public void ChangeDPReparMenu(InventoryListResponsePacket.Bag item, bool isMessage)
    {
        m_Core.OpenFailWindow("ChallengeDungeonTryFailMenu", item, isMessage, null);
    }
}
