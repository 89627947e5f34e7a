/*
 * Syvodex packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request names its response type as its generic argument, and the two share one PacketType;
/// here both use SYVODEX_ACHIVE_POINT_SYNC.
/// </summary>
public class SyvodexAchivePointSyncRequestPacket : RequestPacket<SyvodexAchivePointSyncResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SYVODEX_ACHIVE_POINT_SYNC; } }

    /// <summary>
    /// Carries no fields, so the packet type alone makes up the request.
    /// </summary>
    public SyvodexAchivePointSyncRequestPacket()
    {
    }
}

public class SyvodexAchivePointSyncResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SYVODEX_ACHIVE_POINT_SYNC; } }
    /// <summary>
    /// The server's outcome of the sync; the response carries nothing else.
    /// </summary>
    public ServerApiResult result;
}

public class SyvodexDepositRequestPacket : RequestPacket<SyvodexDepositResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SYVODEX_DEPOSIT; } }
    /// <summary>
    /// The bag's unique number of the item to deposit, not its item number.
    /// </summary>
    public long itemUniqueNo;

    /// <summary>
    /// Private, so a deposit can only be built with an item's unique number.
    /// </summary>
    private SyvodexDepositRequestPacket()
    {
    }

    public SyvodexDepositRequestPacket(long itemUniqueNo)
    {
        this.itemUniqueNo = itemUniqueNo;
    }
}

public class SyvodexDepositResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SYVODEX_DEPOSIT; } }
    public ServerApiResult result;
}

/// <summary>
/// Has no fields; the answer carries only the kp value.
/// </summary>
public class SyvodexGetKpRequestPacket : RequestPacket<SyvodexGetKpResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SYVODEX_GET_KP; } }

    public SyvodexGetKpRequestPacket()
    {
    }
}

public class SyvodexGetKpResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SYVODEX_GET_KP; } }
    public int kp;
}

public class SyvodexItemListRequestPacket : RequestPacket<SyvodexItemListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SYVODEX_ITEM_LIST; } }

    public SyvodexItemListRequestPacket()
    {
    }
}

public class SyvodexItemListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SYVODEX_ITEM_LIST; } }
    public ServerApiResult result;
    /// <summary>
    /// One entry per kept item. Retrieving an item sends its serialCode in a
    /// SyvodexRetrieveRequestPacket.
    /// </summary>
    public RetrieveItem[] retrieveItems;

    /// <summary>An item kept in the SyvoDex: its number, the serial code that retrieves it and the count kept.</summary>
    public struct RetrieveItem
    {
        public int itemNo;
        public string serialCode;
        public int itemCount;
    }
}

public class SyvodexRetrieveRequestPacket : RequestPacket<SyvodexRetrieveResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SYVODEX_RETRIEVE; } }
    /// <summary>
    /// The serial code of a kept item, as listed in SyvodexItemListResponsePacket.
    /// </summary>
    public string serialCode;

    /// <summary>
    /// Private, so a retrieve can only be built with a serial code.
    /// </summary>
    private SyvodexRetrieveRequestPacket()
    {
    }

    public SyvodexRetrieveRequestPacket(string serialCode)
    {
        this.serialCode = serialCode;
    }
}

public class SyvodexRetrieveResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SYVODEX_RETRIEVE; } }
    public ServerApiResult result;
}
