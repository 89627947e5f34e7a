/*
 * Boost packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoostAllSkillRequestPacket : RequestPacket<BoostAllSkillResponsePacket>
{
    public override PacketType packetType { get { return PacketType.BOOST_ALL_SKILL; } }
    public byte skillBoostID;

    private BoostAllSkillRequestPacket()
    {
    }

    public BoostAllSkillRequestPacket(byte skillBoostID)
    {
        this.skillBoostID = skillBoostID;
    }
}

public class BoostAllSkillResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BOOST_ALL_SKILL; } }
    public ServerApiResult Result;
}
