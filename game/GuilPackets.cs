/*
 * Guil packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuilAllMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUIL_ALL_MAIL; } }
    public ServerApiResult result;
}
