/*
 * The tech battle screen: the player's dungeon points (NowDP / MaxDP) and their restore time, the
 * bag (repair items), the DP repair windows, and closing the screen with its room list. Inst is the open screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleManager : MonoBehaviour
{
    public static TechBattleManager Inst;

    readonly DungeonMenuManagerCore m_Core = new DungeonMenuManagerCore();
    GameObject m_RoomSelect;

    public List<InventoryListResponsePacket.Bag> BagItem
    {
        get { return m_Core.bagItems; }
    }

    public int NowDP
    {
        get { return m_Core.dp.DP; }
    }

    public int MaxDP
    {
        get { return m_Core.dp.MaxDP; }
    }

    /// <summary>Opens the screen at its room list.</summary>
    public static TechBattleManager Create()
    {
        TechBattleManager manager = new GameObject("TechBattleManager").AddComponent<TechBattleManager>();
        TechBattleRoomSelectMenu menu = TechBattleRoomSelectMenu.Create();
        manager.m_RoomSelect = menu.gameObject;
        menu.Init(true);
        return manager;
    }

    void Awake()
    {
        Inst = this;
    }

    void OnDestroy()
    {
        if (Inst == this)
        {
            Inst = null;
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

    /// <summary>Fills the restore time, the points as text and as a number, and the time left.</summary>
    public void TimeUpdate(ref string repairTimeText, ref string dpText, ref int dp, ref TimeSpan timeSpan)
    {
        m_Core.TimeUpdate(ref dpText, ref repairTimeText);
        dp = m_Core.dp.DP;
        timeSpan = m_Core.dp.RepairTime;
    }

    public IEnumerator CreateDPRepairWindow(GameObject parent, bool isMessage, Action onClose)
    {
        return m_Core.CreateRepairWindow(parent, isMessage, onClose);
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
        m_Core.OpenFailWindow("TechBattleTryFailMenu", item, isMessage, null);
    }

    public void Close()
    {
        m_Core.DeleteRepairWindow();
        Destroy(m_RoomSelect);
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }
}
