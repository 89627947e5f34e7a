/*
 * Ping packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PingRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.PING; } }

    public PingRequestPacket()
    {
    }
}
