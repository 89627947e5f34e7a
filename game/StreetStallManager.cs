/*
 * The stall (player trade) screen: its texts (by TEXT_KEY), the player's money, the premium
 * ticket the player holds for listing (the item that ConstData's PREMIUM_TICKET_ITEM_NO names, counted in the bag, with the
 * unique number of each ticket), and switching
 * between its windows: the stall menu, the buy search and the sell item check. AllClose ends the
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StreetStallManager : MonoBehaviour
{
    public enum TEXT_KEY
    {
        SELECT_TITLE,
        SELECT_BUY,
        SELECT_SELL,
        BACK,
        CLOSE,
        OK,
        BPI_TITLE,
        BPI_MSG,
        BPI_PLEASE_TAP,
        RITEM_TITLE,
        RITEM_MESSAGE,
        RITEM_GMESSAGE,
        RITEM_CMESSAGE,
    }

    public static StreetStallManager inst;

    public CompactDictionary<int, string> m_TextDict;
    public long HaveMoney;
    /// <summary>The premium ticket's item number (ConstData), and how many of it the player holds.</summary>
    public int? PremiumTicketItemNo;
    public int PremiumTicketCount;
    /// <summary>The bag's unique number of each ticket held (a stack's number once for each ticket in it).</summary>
    public List<long> PremiumTicketUids = new List<long>();

    GameObject m_Window;

    void Awake()
    {
        inst = this;
        m_TextDict = new CompactDictionary<int, string>();
        foreach (TEXT_KEY key in Enum.GetValues(typeof(TEXT_KEY)))
        {
            string text = StringTable.StringTableGetValue("STALL_" + key);
            m_TextDict.Add((int)key, text.Length > 0 ? text : key.ToString());
        }
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
    }

    public string GetText(TEXT_KEY key)
    {
        return m_TextDict[(int)key];
    }

    /// <summary>Reads the player's money and premium tickets again.</summary>
    public IEnumerator UpdateHaveMoney()
    {
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(res => HaveMoney = res.inHaveMoney, new ChrStatRequestPacket());
        yield return CommonApi.ListupBagStart((bag, max) =>
        {
            PremiumTicketItemNo = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.PREMIUM_TICKET_ITEM_NO);
            PremiumTicketCount = 0;
            PremiumTicketUids.Clear();
            if (bag == null)
            {
                return;
            }
            foreach (InventoryListResponsePacket.Bag item in bag)
            {
                if (item.itemNo == PremiumTicketItemNo)
                {
                    PremiumTicketCount += item.itemCount;
                    for (int i = 0; i < item.itemCount; i++)
                    {
                        PremiumTicketUids.Add(item.itemUniqueNo);
                    }
                }
            }
        });
    }

    void ChangeWindow(string path)
    {
        if (m_Window != null)
        {
            Destroy(m_Window);
        }
        m_Window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path);
    }

    /// <summary>The stall menu.</summary>
    public void ChangeSelect()
    {
        ChangeWindow("ui/StreetStall/StStallSelectWindow");
        m_Window.GetComponent<StStallSelectWindow>();
    }

    public void ChangeBuySearchSelect()
    {
        ChangeWindow("ui/StreetStall/StStallBuySearchSelectWindow");
    }

    public void ChangeSellCheckItem()
    {
        ChangeWindow("ui/StreetStall/StStallSellCheckItemWindow");
    }

    public void AllClose()
    {
        if (m_Window != null)
        {
            Destroy(m_Window);
        }
        Destroy(gameObject);
    }
}
