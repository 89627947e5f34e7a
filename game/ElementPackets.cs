/*
 * Element packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the case's added status; it sends no fields beyond its packet type.
/// </summary>
public class ElementCaseGetAddStatusRequest : RequestPacket<ElementCaseGetAddStatusResponse>
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_GET_ADD_STATUS; } }

    public ElementCaseGetAddStatusRequest()
    {
    }
}

/// <summary>
/// Answers ElementCaseGetAddStatusRequest under the same packet type and declares no fields of its
/// own.
/// </summary>
public class ElementCaseGetAddStatusResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_GET_ADD_STATUS; } }
}

/// <summary>
/// Carries amount of the item with unique id item_uid and src_inventory, the inventory it leaves
/// for the case.
/// </summary>
public class ElementCaseInRequest : RequestPacket<ElementCaseInResponse>
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_IN; } }
    public long item_uid;
    public int amount;
    public InventoryType src_inventory;

    /// <summary>
    /// Private, so callers outside the class must supply all three fields through the public
    /// constructor.
    /// </summary>
    private ElementCaseInRequest()
    {
    }

    public ElementCaseInRequest(long item_uid, int amount, InventoryType src_inventory)
    {
        this.item_uid = item_uid;
        this.amount = amount;
        this.src_inventory = src_inventory;
    }
}

/// <summary>
/// Shares ELEMENT_CASE_IN with its request; result holds the server's outcome.
/// </summary>
public class ElementCaseInResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_IN; } }
    public ServerApiResult result;
}

public class ElementCaseListRequest : RequestPacket<ElementCaseListResponse>
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_LIST; } }

    public ElementCaseListRequest()
    {
    }
}

/// <summary>
/// capacity is sent apart from dataS, which reuses the bag entry type for the case's contents.
/// </summary>
public class ElementCaseListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_LIST; } }
    public int capacity;
    public InventoryListResponsePacket.Bag[] dataS;
}

public class ElementCaseOutRequest : RequestPacket<ElementCaseOutResponse>
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_OUT; } }
    public long item_uid;
    public int amount;
    public InventoryType dst_inventory;

    private ElementCaseOutRequest()
    {
    }

    /// <summary>
    /// Mirrors ElementCaseInRequest, except the inventory named is dst_inventory, the one the item
    /// goes to.
    /// </summary>
    public ElementCaseOutRequest(long item_uid, int amount, InventoryType dst_inventory)
    {
        this.item_uid = item_uid;
        this.amount = amount;
        this.dst_inventory = dst_inventory;
    }
}

/// <summary>
/// Shares ELEMENT_CASE_OUT with its request, as the in and list pairs share theirs.
/// </summary>
public class ElementCaseOutResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ELEMENT_CASE_OUT; } }
    public ServerApiResult result;
}
