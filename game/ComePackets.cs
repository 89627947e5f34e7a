/*
 * Come packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComeBackCheckRequestPacket : RequestPacket<ComeBackCheckResponsePacket>
{
    public override PacketType packetType { get { return PacketType.COME_BACK_CHECK; } }

    public ComeBackCheckRequestPacket()
    {
    }
}

public class ComeBackCheckResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COME_BACK_CHECK; } }
    public string message;
    public ServerApiResult result;
}
