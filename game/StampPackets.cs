/*
 * Stamp packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StampListRequestPacket : RequestPacket<StampListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.STAMP_LIST; } }

    public StampListRequestPacket()
    {
    }
}

public class StampListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.STAMP_LIST; } }
    public ServerApiResult result;
    public int[] stampNoS;
}
