/*
 * Skill packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Server answer of type PACKET_TYPE_SKILL_STATUS_INFO, holding the skill status adjustments in
/// infoS.
/// </summary>
public class SkillAdjustStatusResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_SKILL_STATUS_INFO; } }
    public SkillAdjustStatus[] infoS;
}

/// <summary>
/// Asks for the skill boost state. It carries no fields, only its SKILL_BOOST_INFO type, and its
/// generic argument names the answer class it expects.
/// </summary>
public class SkillBoostInfoRequestPacket : RequestPacket<SkillBoostInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SKILL_BOOST_INFO; } }

    public SkillBoostInfoRequestPacket()
    {
    }
}

public class SkillBoostInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SKILL_BOOST_INFO; } }
    /// <summary>
    /// The full cool and enable times, then what is left of each, followed by the boost state and a
    /// list of skill numbers.
    /// </summary>
    public float CoolTime;
    public float EnableTime;
    public float RemainingCoolTime;
    public float RemainingEnableTime;
    public SKILLBOOST_STATE SkillBoostState;
    public List<int> SkillNoList;
}

/// <summary>
/// Asks for the list of skill boosts; like the info request, it sends only its type.
/// </summary>
public class SkillBoostListRequestPacket : RequestPacket<SkillBoostListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SKILL_BOOST_LIST; } }

    public SkillBoostListRequestPacket()
    {
    }
}

public class SkillBoostListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SKILL_BOOST_LIST; } }
    public SkillBoostInfo[] SkillBoostArray;
}

public class SkillBoostUseRequestPacket : RequestPacket<SkillBoostUseResponsePacket>
{
    public override PacketType packetType { get { return PacketType.SKILL_BOOST_USE; } }
    public int skill_item_no;

    /// <summary>
    /// Private, so other code must pass the skill item number through the public constructor.
    /// </summary>
    private SkillBoostUseRequestPacket()
    {
    }

    public SkillBoostUseRequestPacket(int skill_item_no)
    {
        this.skill_item_no = skill_item_no;
    }
}

public class SkillBoostUseResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SKILL_BOOST_USE; } }
    /// <summary>
    /// Result reports how the use went; JobExp is the job experience value sent back with it.
    /// </summary>
    public int JobExp;
    public ServerApiResult Result;
}
