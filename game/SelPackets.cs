/*
 * Sel packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelRequestPacket : RequestPacket<SelResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SEL; } }
    public long item_uid;
    public int amount;

    private SelRequestPacket()
    {
    }

    public SelRequestPacket(long item_uid, int amount)
    {
        this.item_uid = item_uid;
        this.amount = amount;
    }
}

public class SelResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SEL; } }
    public ServerApiResult result;
}
