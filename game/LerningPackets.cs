/*
 * Lerning packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the skill_no of a guild skill under LERNING_GUILD_SKILL; the answer carries only a result.
/// </summary>
public class LerningGuildSkillRequest : RequestPacket<LerningGuildSkillRespons>
{
    public override PacketType packetType { get { return PacketType.LERNING_GUILD_SKILL; } }
    public int skill_no;

    private LerningGuildSkillRequest()
    {
    }

    public LerningGuildSkillRequest(int skill_no)
    {
        this.skill_no = skill_no;
    }
}

public class LerningGuildSkillRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LERNING_GUILD_SKILL; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends one skill item number under LERNING_SKILL_LERN; the answer carries only a result.
/// </summary>
public class LerningSkillLernRequest : RequestPacket<LerningSkillLernResponsePacket>
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_LERN; } }
    public int skillitem_no;

    private LerningSkillLernRequest()
    {
    }

    public LerningSkillLernRequest(int skillitem_no)
    {
        this.skillitem_no = skillitem_no;
    }
}

public class LerningSkillLernResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_LERN; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends two independent flags, request_all and request_gage, exactly as given.
/// </summary>
public class LerningSkillLoadRequest : RequestPacket<LerningSkillLoadResponsePacket>
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_LOAD; } }
    public bool request_all;
    public bool request_gage;

    private LerningSkillLoadRequest()
    {
    }

    public LerningSkillLoadRequest(bool request_all, bool request_gage)
    {
        this.request_all = request_all;
        this.request_gage = request_gage;
    }
}

/// <summary>
/// Answer with one LerningSkillInfo per entry, the player number and three arrays of skill item
/// numbers.
/// </summary>
public class LerningSkillLoadResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_LOAD; } }
    /// <summary>
    /// An array of structs, so reading an element copies it; change it in place through the index.
    /// </summary>
    public LerningSkillLoadResponsePacket.LerningSkillInfo[] infoS;
    public int player_no;
    public int[] reincarnation_bonus_skillitem_noS;
    public int[] skillitem_noS;
    public int[] slot_skillitem_noS;

    /// <summary>
    /// A value type: copying an element of infoS copies its fields.
    /// </summary>
    public struct LerningSkillInfo
    {
        public TimeSpan charged_time;
        /// <summary>
        /// Nullable, so null stays apart from false; read it with HasValue or GetValueOrDefault.
        /// </summary>
        public bool? enable;
        public int skillitem_no;
        /// <summary>
        /// Nested type with the same field names, except that enable is an int? here instead of a
        /// bool?.
        /// </summary>
        public class ValueData
        {
            public TimeSpan charged_time;
            public int? enable;
            public int skillitem_no;
            public class Charged_time
            {
            }
        }
        /// <summary>
        /// Holds TotalMinutes and TotalSeconds as ints, apart from the TimeSpan field of the same
        /// name.
        /// </summary>
        public class Charged_time
        {
            public int TotalMinutes;
            public int TotalSeconds;
        }
    }
}

/// <summary>
/// Field-less request under LERNING_SKILL_RESET; the answer carries only a result.
/// </summary>
public class LerningSkillResetRequest : RequestPacket<LerningSkillResetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_RESET; } }

    public LerningSkillResetRequest()
    {
    }
}

public class LerningSkillResetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_RESET; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends a skill item number with the enable flag under LERNING_SKILL_USE; the answer carries only
/// a result.
/// </summary>
public class LerningSkillUseRequest : RequestPacket<LerningSkillUseResponse>
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_USE; } }
    public int skillitem_no;
    public bool enable;

    private LerningSkillUseRequest()
    {
    }

    public LerningSkillUseRequest(int skillitem_no, bool enable)
    {
        this.skillitem_no = skillitem_no;
        this.enable = enable;
    }
}

public class LerningSkillUseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LERNING_SKILL_USE; } }
    public ServerApiResult result;
}
