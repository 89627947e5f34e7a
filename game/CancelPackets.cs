/*
 * Cancel packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CancelSkillBoostRequestPacket : RequestPacket<CancelSkillBoostResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CANCEL_SKILL_BOOST; } }

    public CancelSkillBoostRequestPacket()
    {
    }
}

public class CancelSkillBoostResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CANCEL_SKILL_BOOST; } }
    public ServerApiResult Result;
}
