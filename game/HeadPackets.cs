/*
 * Head packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeadIconSetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_HEAD_ICON_SET; } }
    public SeatNo seatNo;
    public int type;

    public enum ICON_TYPE
    {
        BUBBLE,
        NONE,
    }
}
