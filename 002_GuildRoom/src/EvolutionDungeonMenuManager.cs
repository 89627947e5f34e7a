/*
 * The evolution dungeon screen of a dungeon NPC (npcElement): dungeon points and their restore
 * time, the bag (key items, repair items), and its windows — the main menu, the window shown
 * when a try lacks points, and the DP repair item windows. Instance is the open screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionDungeonMenuManager : MonoBehaviour
{
    public static EvolutionDungeonMenuManager Instance;

    public NPCElement npcElement;
    readonly DungeonMenuManagerCore m_Core = new DungeonMenuManagerCore();
    GameObject m_FailPreWindow;

    public List<InventoryListResponsePacket.Bag> BagItemList
    {
        get { return m_Core.bagItems; }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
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

    public void TimeUpdate(ref string timeText, ref string numText)
    {
        m_Core.TimeUpdate(ref numText, ref timeText);
    }

    /// <summary>Shows the main window again (back: coming back from a sub window).</summary>
    public void ChangeMainWindow(bool back)
    {
        m_Core.DeleteRepairWindow();
        if (m_FailPreWindow != null)
        {
            m_FailPreWindow.SetActive(true);
        }
    }

    /// <summary>A try lacks points: offers to restore them with the chosen item (bar), over preWindow.</summary>
    public void ChangeTryFailWindow(EvolutionDungeonItemBar bar, GameObject preWindow, bool isMessage)
    {
        m_FailPreWindow = preWindow;
        if (preWindow != null)
        {
            preWindow.SetActive(false);
        }
        m_Core.OpenFailWindow("EvolutionDungeonTryFailMenu", bar != null ? bar.Item : default(InventoryListResponsePacket.Bag), isMessage, preWindow);
    }

    public void ReturnFailWindow()
    {
        m_Core.OpenFailWindow("EvolutionDungeonTryFailMenu", default(InventoryListResponsePacket.Bag), true, m_FailPreWindow);
    }

    public void ChangeRepairItemSelect(bool isFailInDp)
    {
        m_Core.OpenItemSelect();
    }

    public void ChangeDPRepairUseWindow(InventoryListResponsePacket.Bag item)
    {
        m_Core.OpenFailWindow("EvolutionDungeonTryFailMenu", item, true, m_FailPreWindow);
    }

    public void AllClose()
    {
        m_Core.DeleteRepairWindow();
        if (m_FailPreWindow != null)
        {
            Destroy(m_FailPreWindow);
        }
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }
}
