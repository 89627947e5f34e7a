/*
 * Buff packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffExListRequestPacket : RequestPacket<BuffExListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.BUFF_EX_LIST; } }

    public BuffExListRequestPacket()
    {
    }
}

public class BuffExListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BUFF_EX_LIST; } }
    public BuffExInfo[] BuffEx;
}
