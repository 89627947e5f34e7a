/*
 * Sell packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes the items to sell in one of two forms, chosen by the constructor used: a list of
/// ItemUidAndAmount, or the parallel arrays item_uids and amounts; the unused form stays null.
/// </summary>
public class SellSomeItemsRequestPacket : RequestPacket<SellSomeItemsResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SELL_SOME_ITEMS; } }
    public List<ItemUidAndAmount> itemDatas;
    public long[] item_uids;
    public int[] amounts;

    private SellSomeItemsRequestPacket()
    {
    }

    public SellSomeItemsRequestPacket(List<ItemUidAndAmount> itemDatas)
    {
        this.itemDatas = itemDatas;
    }

    public SellSomeItemsRequestPacket(long[] item_uids, int[] amounts)
    {
        this.item_uids = item_uids;
        this.amounts = amounts;
    }
}

/// <summary>
/// Carries nothing beyond the packet type, unlike SelResponsePacket, which adds a result.
/// </summary>
public class SellSomeItemsResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SELL_SOME_ITEMS; } }
}
