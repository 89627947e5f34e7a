/*
 * Exp packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_EXP; } }
    public bool inIsMobSeatNumber;
    public int inLevel;
    public SeatNo inMobSeatNumber;
}
