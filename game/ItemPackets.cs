/*
 * Item packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buildup request answered by ItemBuildup2Respons; the constructor stores both cost arrays as
/// given, without checking that their lengths match.
/// </summary>
public class ItemBuildup2Request : RequestPacket<ItemBuildup2Respons>
{
    /// <summary>
    /// packetType ties each class to its PacketType value, and the request and answer of each pair
    /// here return the same value.
    /// </summary>
    public override PacketType packetType { get { return PacketType.ITEM_BUILDUP2; } }
    public long item_uid;
    public long[] cost_item_uidS;
    public int[] cost_amountS;

    /// <summary>
    /// Private, so other code must use the constructor that sets the fields.
    /// </summary>
    private ItemBuildup2Request()
    {
    }

    public ItemBuildup2Request(long item_uid, long[] cost_item_uidS, int[] cost_amountS)
    {
        this.item_uid = item_uid;
        this.cost_item_uidS = cost_item_uidS;
        this.cost_amountS = cost_amountS;
    }
}

public class ItemBuildup2Respons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_BUILDUP2; } }
    public int buildup_value;
    public ServerApiResult result;
    public ItemBuildup2Respons.SUCCESS_CODE success_code;

    /// <summary>
    /// Values run 0, 1, 2 in the order NORMAL, GREAT_SUCCESS, NONE, so a success_code left at its
    /// zero default reads as NORMAL, not NONE.
    /// </summary>
    public enum SUCCESS_CODE
    {
        NORMAL,
        GREAT_SUCCESS,
        NONE,
    }
}

/// <summary>
/// Buildup request with one cost item and one bonus item, each named by unique id; its answer is
/// ItemBuildupRespons, which carries only buildup_value and result.
/// </summary>
public class ItemBuildupRequest : RequestPacket<ItemBuildupRespons>
{
    public override PacketType packetType { get { return PacketType.ITEM_BUILDUP; } }
    public long item_uid;
    public long cost_item_uid;
    public long bonus_item_uid;

    private ItemBuildupRequest()
    {
    }

    public ItemBuildupRequest(long item_uid, long cost_item_uid, long bonus_item_uid)
    {
        this.item_uid = item_uid;
        this.cost_item_uid = cost_item_uid;
        this.bonus_item_uid = bonus_item_uid;
    }
}

public class ItemBuildupRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_BUILDUP; } }
    public int buildup_value;
    public ServerApiResult result;
}

public class ItemExchangeExecRequestPacket : RequestPacket<ItemExchangeExecResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ITEM_EXCHANGE_EXEC; } }
    /// <summary>
    /// item_exchagne_id is the only value this request sends.
    /// </summary>
    public int item_exchagne_id;

    private ItemExchangeExecRequestPacket()
    {
    }

    public ItemExchangeExecRequestPacket(int item_exchagne_id)
    {
        this.item_exchagne_id = item_exchagne_id;
    }
}

/// <summary>
/// The answer declares no fields beyond its packet type.
/// </summary>
public class ItemExchangeExecResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_EXCHANGE_EXEC; } }
}

/// <summary>
/// Clothing detail answer; ItemInfo keeps one of these in clothResPacket.
/// </summary>
public class ItemInfoClothingResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_INFO_CLOTHING; } }
    public int Exp;
    public int adjusted_exp;
    public int element_no;
    public int inDEF;
    public int inMDEF;
    public long inUniqueNo;
    public int inUpgradeCount;
    public int slot_cap;
    public int slot_cnt;
    public int[] slot_item_no;

    public ItemInfoClothingResponsePacket()
    {
    }
}

/// <summary>
/// Unlike the other requests here, it names no answer type, because it derives from the non-generic
/// RequestPacket.
/// </summary>
public class ItemInfoRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.ITEM_INFO; } }
    public long m_itemUniqueID;

    private ItemInfoRequestPacket()
    {
    }

    public ItemInfoRequestPacket(long m_itemUniqueID)
    {
        this.m_itemUniqueID = m_itemUniqueID;
    }
}

/// <summary>
/// Answer that carries only the unique number.
/// </summary>
public class ItemInfoUnkownResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_INFO_UNKOWN; } }
    public long inUniqueNo;
}

/// <summary>
/// Weapon detail answer; ItemInfo holds this type in two fields, weaponResPacket and
/// weoinResPacket.
/// </summary>
public class ItemInfoWeaponResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_INFO_WEAPON; } }
    public int Exp;
    public int adjusted_exp;
    public int element_no;
    public int inMaxATK;
    public int inMaxMATK;
    public int inMinATK;
    public int inMinMATK;
    public long inUniqueNo;
    public int inUpgradeCount;
    public int slot_cap;
    public int slot_cnt;
    public int[] slot_item_no;
    public int weapon_type;

    public ItemInfoWeaponResponsePacket()
    {
    }
}

/// <summary>
/// locked is the lock state wanted for item_id: true sets the lock and false clears it.
/// </summary>
public class ItemLockRequest : RequestPacket<ItemLockResponse>
{
    public override PacketType packetType { get { return PacketType.ITEM_LOCK; } }
    public long item_id;
    public bool locked;

    private ItemLockRequest()
    {
    }

    public ItemLockRequest(long item_id, bool locked)
    {
        this.item_id = item_id;
        this.locked = locked;
    }
}

public class ItemLockResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_LOCK; } }
    public ServerApiResult result;
}

/// <summary>
/// Asks for enhance type enhanceTypeID to be applied to the item with unique id targetItemUniqueID;
/// the answer holds only result.
/// </summary>
public class ItemTypeEnhancesRequest : RequestPacket<ItemTypeEnhancesResponse>
{
    public override PacketType packetType { get { return PacketType.ITEM_TYPE_ENHANCES; } }
    public long targetItemUniqueID;
    public int enhanceTypeID;

    private ItemTypeEnhancesRequest()
    {
    }

    public ItemTypeEnhancesRequest(long targetItemUniqueID, int enhanceTypeID)
    {
        this.targetItemUniqueID = targetItemUniqueID;
        this.enhanceTypeID = enhanceTypeID;
    }
}

public class ItemTypeEnhancesResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ITEM_TYPE_ENHANCES; } }
    public ServerApiResult result;
}
