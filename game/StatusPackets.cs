/*
 * Status packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatusApplyResponsepPacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.STATUS_APPLY; } }

    public class Result
    {
    }
}
