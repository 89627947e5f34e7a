/*
 * Garage packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the garage list by page; the constructor copies inventoryType, idx and version
/// unchanged into the fields that are sent.
/// </summary>
public class GarageListByPageRequest : RequestPacket<GarageListByPageResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GARAGE_LIST_BY_PAGE; } }
    public InventoryType inventoryType;
    public int idx;
    public int version;

    private GarageListByPageRequest()
    {
    }

    public GarageListByPageRequest(InventoryType inventoryType, int idx, int version)
    {
        this.inventoryType = inventoryType;
        this.idx = idx;
        this.version = version;
    }
}

/// <summary>
/// Carries the capacity, the entries in the same Bag shape that inventory lists use, and splitIdx
/// and maxSplit, which the plain list's answer lacks.
/// </summary>
public class GarageListByPageResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GARAGE_LIST_BY_PAGE; } }
    public int capacity;
    public InventoryListResponsePacket.Bag[] dataS;
    public int maxSplit;
    public int splitIdx;
}

/// <summary>
/// The whole-list variant sends only an inventory type, and its answer has capacity and dataS
/// without the split fields.
/// </summary>
public class GarageListRequest : RequestPacket<GarageListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GARAGE_LIST; } }
    public InventoryType type;

    private GarageListRequest()
    {
    }

    public GarageListRequest(InventoryType type)
    {
        this.type = type;
    }
}

public class GarageListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GARAGE_LIST; } }
    public int capacity;
    public InventoryListResponsePacket.Bag[] dataS;

    /// <summary>
    /// Public and empty, unlike the private parameterless constructors of the requests.
    /// </summary>
    public GarageListResponsePacket()
    {
    }
}

/// <summary>
/// Takes type and to_type, two InventoryTypes, with the item's 64-bit uid and an amount; the
/// constructor sets them in that order.
/// </summary>
public class GarageMovetoBagRequest : RequestPacket<GarageMovetoBagRespons>
{
    public override PacketType packetType { get { return PacketType.GARAGE_MOVETO_BAG; } }
    public InventoryType type;
    public long item_uid;
    public int amount;
    public InventoryType to_type;

    private GarageMovetoBagRequest()
    {
    }

    public GarageMovetoBagRequest(InventoryType type, long item_uid, int amount, InventoryType to_type)
    {
        this.type = type;
        this.item_uid = item_uid;
        this.amount = amount;
        this.to_type = to_type;
    }
}

/// <summary>
/// The answer holds only a ServerApiResult, so the caller gets no new list back.
/// </summary>
public class GarageMovetoBagRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GARAGE_MOVETO_BAG; } }
    public ServerApiResult result;
}
