/*
 * Long packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LongTimeSkillInfoPacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_LONGTIMESKILLINFO; } }
    public FieldPlayerControllerInfo.LongTimeSkillInfo[] dataS;
    public SeatNo seatNo;
}
