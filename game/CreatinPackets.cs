/*
 * Creatin packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Request with no fields that uses PacketType.CREATIN_LIST and, unlike CreatinRequest, names no
/// response type.
/// </summary>
public class CreatinListRequest : RequestPacket
{
    public override PacketType packetType { get { return PacketType.CREATIN_LIST; } }
}

/// <summary>
/// Answered by CreationResponsePacket, which reports the amount, item and recipe numbers,
/// created_in_garage and a result.
/// </summary>
public class CreatinRequest : RequestPacket<CreationResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CREATIN; } }
    public CreatinRequest.CreationMode mode;
    public int gain_item_no;
    public long[] arrayCostitemUid;
    public MinimumItemInfo[] costItems;
    public bool ignore_lock;
    public int[] rewrite_items;

    /// <summary>
    /// Private, so outside code has to pass all six fields through the public constructor.
    /// </summary>
    private CreatinRequest()
    {
    }

    public CreatinRequest(CreatinRequest.CreationMode mode, int gain_item_no, long[] arrayCostitemUid, MinimumItemInfo[] costItems, bool ignore_lock, int[] rewrite_items)
    {
        this.mode = mode;
        this.gain_item_no = gain_item_no;
        this.arrayCostitemUid = arrayCostitemUid;
        this.costItems = costItems;
        this.ignore_lock = ignore_lock;
        this.rewrite_items = rewrite_items;
    }

    /// <summary>
    /// Members take the implicit values 0 to 4 in declaration order, so reordering or inserting one
    /// renumbers the members after it.
    /// </summary>
    public enum CreationMode
    {
        EVOLUTION,
        OnlyOne,
        RECYCLE,
        NPC,
        RECYCLE_SECOND,
    }
}
