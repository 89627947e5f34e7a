/*
 * Force packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForceEnemyRemoveResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_FORCE_ENEMY_REMOVE; } }
    public SeatNo seatNo;
}

public class ForceShowSessionResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION; } }
    public Vector3 pos;
    public SeatNo seatNo;
}

public class ForceWarpResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_FORCE_WARP; } }
    public Vector3? inPos;
    public SeatNo inSeatNumber;
}
