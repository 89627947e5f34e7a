/*
 * Crystal packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paired through RequestPacket&lt;&gt; with CrystalCaseCrystallizeResponse, and both report
/// PacketType.CRYSTAL_CASE_CRYSTALLIZE. The request names an item by uid, an amount, the inventory
/// the item is taken from and a cost item by uid.
/// </summary>
public class CrystalCaseCrystallizeRequest : RequestPacket<CrystalCaseCrystallizeResponse>
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_CRYSTALLIZE; } }
    public long item_uid;
    public int amount;
    public InventoryType src_inventory;
    public long cost_item_uid;

    /// <summary>
    /// Private, so code outside the class builds the request only through the constructor that sets
    /// all four fields.
    /// </summary>
    private CrystalCaseCrystallizeRequest()
    {
    }

    public CrystalCaseCrystallizeRequest(long item_uid, int amount, InventoryType src_inventory, long cost_item_uid)
    {
        this.item_uid = item_uid;
        this.amount = amount;
        this.src_inventory = src_inventory;
        this.cost_item_uid = cost_item_uid;
    }
}

/// <summary>
/// Holds only the server's result for the crystallize call.
/// </summary>
public class CrystalCaseCrystallizeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_CRYSTALLIZE; } }
    public ServerApiResult result;
}

/// <summary>
/// Carries no fields, and its answer, CrystalCaseGetAddStatusResponse, declares no fields of its
/// own either.
/// </summary>
public class CrystalCaseGetAddStatusRequest : RequestPacket<CrystalCaseGetAddStatusResponse>
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_GET_ADD_STATUS; } }

    public CrystalCaseGetAddStatusRequest()
    {
    }
}

public class CrystalCaseGetAddStatusResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_GET_ADD_STATUS; } }
}

public class CrystalCaseListRequest : RequestPacket<CrystalCaseListResponse>
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_LIST; } }

    public CrystalCaseListRequest()
    {
    }
}

/// <summary>
/// Lists the case content as the same Bag entries an inventory list uses, together with the case's
/// capacity.
/// </summary>
public class CrystalCaseListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_LIST; } }
    public int capacity;
    public InventoryListResponsePacket.Bag[] dataS;
}

/// <summary>
/// Mirrors the crystallize request but names the inventory the item goes to (dst_inventory) instead
/// of the one it comes from.
/// </summary>
public class CrystalCaseRestoreRequest : RequestPacket<CrystalCaseRestoreResponse>
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_RESTORE; } }
    public long item_uid;
    public int amount;
    public InventoryType dst_inventory;
    public long cost_item_uid;

    private CrystalCaseRestoreRequest()
    {
    }

    public CrystalCaseRestoreRequest(long item_uid, int amount, InventoryType dst_inventory, long cost_item_uid)
    {
        this.item_uid = item_uid;
        this.amount = amount;
        this.dst_inventory = dst_inventory;
        this.cost_item_uid = cost_item_uid;
    }
}

public class CrystalCaseRestoreResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CRYSTAL_CASE_RESTORE; } }
    public ServerApiResult result;
}
