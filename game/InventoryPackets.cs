/*
 * Inventory packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dump request naming a stack by itemUniqueNo with a count kept in a short, so only values from
/// -32768 to 32767 fit.
/// </summary>
public class InventoryDumpRequestPacket : RequestPacket<InventoryDumpResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVENTORY_DUMP; } }
    public long itemUniqueNo;
    public short m_NowCount;

    /// <summary>
    /// Private, so callers must supply both values through the public constructor.
    /// </summary>
    private InventoryDumpRequestPacket()
    {
    }

    public InventoryDumpRequestPacket(long itemUniqueNo, short m_NowCount)
    {
        this.itemUniqueNo = itemUniqueNo;
        this.m_NowCount = m_NowCount;
    }
}

public class InventoryDumpResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INVENTORY_DUMP; } }
    public Result inResult;

    /// <summary>
    /// OK is an alias of SUCCESS, so both are 0 and the next member continues from there:
    /// FAIL_AMOUNT_OVER is 1, NG_DUMP_DISABLE 2, and so on up to ERROR_KIND_EKIND at 9.
    /// </summary>
    public enum Result
    {
        SUCCESS = 0,
        OK = SUCCESS,
        FAIL_AMOUNT_OVER,
        NG_DUMP_DISABLE,
        UNKNOWN_ERROR,
        NOT_FOUND_ERROR,
        NOT_FOUND,
        FAIL,
        PARAM_ERROR,
        FAIL_BELONGENESS,
        ERROR_KIND_EKIND,
    }
}

public class InventoryFullListRequestPacket : RequestPacket<InventoryFullListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVENTORY_FULL_LIST; } }
    /// <summary>
    /// Which inventory to list; the response carries no fields of its own.
    /// </summary>
    public InventoryType inve;
    public bool arg1;

    private InventoryFullListRequestPacket()
    {
    }

    public InventoryFullListRequestPacket(InventoryType inve, bool arg1)
    {
        this.inve = inve;
        this.arg1 = arg1;
    }
}

public class InventoryFullListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INVENTORY_FULL_LIST; } }
}

/// <summary>
/// A second dump request that also names the inventory and takes an int count, unlike the short of
/// the first.
/// </summary>
public class InventoryItemDumpRequestPacket : RequestPacket<InventoryItemDumpResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVENTORY_ITEM_DUMP; } }
    public long item_uid;
    public int item_count;
    public InventoryType type;

    private InventoryItemDumpRequestPacket()
    {
    }

    public InventoryItemDumpRequestPacket(long item_uid, int item_count, InventoryType type)
    {
        this.item_uid = item_uid;
        this.item_count = item_count;
        this.type = type;
    }
}

public class InventoryItemDumpResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INVENTORY_ITEM_DUMP; } }
    public InventoryItemDumpResponsePacket.Result result;

    /// <summary>
    /// Numbered from Success at 0 through BagFull 1 and TutorialError 2 to Error 3.
    /// </summary>
    public enum Result
    {
        Success = 0,
        BagFull,
        TutorialError,
        Error,
    }
}

public class InventoryListByPageRequest : RequestPacket<InventoryListByPageResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVENTORY_LIST_BY_PAGE; } }
    public InventoryType inventoryType;
    /// <summary>
    /// Page index sent together with the inventory to read.
    /// </summary>
    public int idx;

    private InventoryListByPageRequest()
    {
    }

    public InventoryListByPageRequest(InventoryType inventoryType, int idx)
    {
        this.inventoryType = inventoryType;
        this.idx = idx;
    }
}

public class InventoryListByPageResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INVENTORY_LIST_BY_PAGE; } }
    public int capacity;
    /// <summary>
    /// Entries reuse InventoryListResponsePacket.Bag, so a page's items have the same shape as the
    /// full list's.
    /// </summary>
    public InventoryListResponsePacket.Bag[] dataS;
    public int maxSplit;
    public int splitIdx;
}

public class InventoryListRequestPacket : RequestPacket<InventoryListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVENTORY_LIST; } }

    public InventoryListRequestPacket()
    {
    }
}

public class InventoryListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INVENTORY_LIST; } }
    /// <summary>
    /// Items of the bag, with the frame and item counts alongside.
    /// </summary>
    public InventoryListResponsePacket.Bag[] inBag;
    public int inBagFrameCount;
    public int inBagItemCount;

    public InventoryListResponsePacket()
    {
    }

    /// <summary>
    /// Bag is a struct, so reading an element out of inBag gives a copy; setting itemElement on
    /// that copy does not change the array entry.
    /// </summary>
    public struct Bag
    {
        public int adjusted_exp;
        /// <summary>
        /// Nullable, so a missing value stays null rather than reading as 0.
        /// </summary>
        public byte? arousal_count;
        public int def;
        public int element;
        public bool enable_mail_attach;
        public bool enable_syvodex;
        public int exp;
        public int index;
        public int itemCount;
        ItemElement m_itemElement;
        /// <summary>The stack's row of the item table: looked up by itemNo unless one is set.</summary>
        public ItemElement itemElement
        {
            // Returns the set row if any; otherwise, with GLOBAL_RESOURCES null it returns null,
            // else find(itemNo). A looked-up row is never stored back, so each read without a set
            // row repeats the find.
            get { return m_itemElement ?? (GlobalResources.GLOBAL_RESOURCES != null ? GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo) : null); }
            set { m_itemElement = value; }
        }
        public int itemNo;
        public long itemUniqueNo;
        public bool locked;
        public int magdef;
        public int max_atk;
        public int max_magatk;
        public int min_atk;
        public int min_magatk;
        public int monster_type;
        public int released_character_no;
        public int slot_cap;
        public int slot_cnt;
        /// <summary>
        /// Left null unless filled, as a struct's reference fields default to null.
        /// </summary>
        public int[] slot_item_no;
        public int tradeState;
        public int uneven_reduce;
        public int upgrade_count;
        public int weapon_type;
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class AdditionalStatus_New
    {
    }
}

/// <summary>
/// The two constructors fill different fields: one sets only m_itemUniqueID, the other itemUniqueNo
/// and arg1, and the fields not set stay at 0 or false.
/// </summary>
public class InventoryUseRequestPacket : RequestPacket<InventoryUseResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVENTORY_USE; } }
    public long m_itemUniqueID;
    public long itemUniqueNo;
    public bool arg1;

    private InventoryUseRequestPacket()
    {
    }

    public InventoryUseRequestPacket(long m_itemUniqueID)
    {
        this.m_itemUniqueID = m_itemUniqueID;
    }

    public InventoryUseRequestPacket(long itemUniqueNo, bool arg1)
    {
        this.itemUniqueNo = itemUniqueNo;
        this.arg1 = arg1;
    }
}

public class InventoryUseResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.INVENTORY_USE; } }
    public InventoryUseResponsePacket.Result inResult;

    /// <summary>
    /// SUCCESS, success and OK all equal 0; itemUseLimitOver follows at 1, TargetNotFound 2,
    /// AlreadyUsed 3, alreadyHasMaxStamina 4.
    /// </summary>
    public enum Result
    {
        SUCCESS = 0,
        success = SUCCESS,
        OK = SUCCESS,
        itemUseLimitOver,
        TargetNotFound,
        AlreadyUsed,
        alreadyHasMaxStamina,
    }
}
