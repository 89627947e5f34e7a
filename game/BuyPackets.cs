/*
 * Buy packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyRequestPacket : RequestPacket<BuyResponsePacket>
{
    public override PacketType packetType { get { return PacketType.BUY; } }
    public int item_id;
    public int amount;

    private BuyRequestPacket()
    {
    }

    public BuyRequestPacket(int item_id, int amount)
    {
        this.item_id = item_id;
        this.amount = amount;
    }
}

public class BuyResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BUY; } }
    public ServerApiResult result;
}
