/*
 * Rein packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries an item's long unique id and two bonus skill item numbers, the current one and its
/// replacement; all three are set only through the public constructor.
/// </summary>
public class ReinCarnationChangeBonusSkillRequestPacket : RequestPacket<ReinCarnationChangeBonusSkillResponsePacket>
{
    /// <summary>
    /// Request and response share REIN_CARNATION_CHANGE_BONUS_SKILL, so one type value marks both
    /// directions of this exchange.
    /// </summary>
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_CHANGE_BONUS_SKILL; } }
    public long itemUID;
    public int srcBonusSkillItemNo;
    public int changeBonusSkillItemNo;

    /// <summary>
    /// Being private, this parameterless constructor keeps other classes from building the request
    /// without its three values.
    /// </summary>
    private ReinCarnationChangeBonusSkillRequestPacket()
    {
    }

    public ReinCarnationChangeBonusSkillRequestPacket(long itemUID, int srcBonusSkillItemNo, int changeBonusSkillItemNo)
    {
        this.itemUID = itemUID;
        this.srcBonusSkillItemNo = srcBonusSkillItemNo;
        this.changeBonusSkillItemNo = changeBonusSkillItemNo;
    }
}

/// <summary>
/// Declares no fields of its own, so it carries nothing beyond what ResponsePacket gives it.
/// </summary>
public class ReinCarnationChangeBonusSkillResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_CHANGE_BONUS_SKILL; } }
}

/// <summary>
/// Sends no values at all; only its PacketType tells the server what is asked.
/// </summary>
public class ReinCarnationChangeCheckBonusSkillRequestPacket : RequestPacket<ReinCarnationChangeCheckBonusSkillResponsePacket>
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_CHANGE_CHECK_BONUS_SKILL; } }

    public ReinCarnationChangeCheckBonusSkillRequestPacket()
    {
    }
}

public class ReinCarnationChangeCheckBonusSkillResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_CHANGE_CHECK_BONUS_SKILL; } }
}

/// <summary>
/// Its response gives back only a ServerApiResult, so a caller learns success or failure and
/// nothing more.
/// </summary>
public class ReinCarnationExecRequestPacket : RequestPacket<ReinCarnationExecResponsePacket>
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_EXEC; } }
    /// <summary>
    /// As a short, the count cannot go above 32767.
    /// </summary>
    public short reinItemCount;

    /// <summary>
    /// Private like the other parameterless constructors here, so a count must always be given.
    /// </summary>
    private ReinCarnationExecRequestPacket()
    {
    }

    public ReinCarnationExecRequestPacket(short reinItemCount)
    {
        this.reinItemCount = reinItemCount;
    }
}

public class ReinCarnationExecResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_EXEC; } }
    public ServerApiResult result;
}

/// <summary>
/// Like the check request, it sends no values, and its response declares no fields.
/// </summary>
public class ReinCarnationHistoryRequestPacket : RequestPacket<ReinCarnationHistoryResponsePacket>
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_HISTORY; } }

    public ReinCarnationHistoryRequestPacket()
    {
    }
}

public class ReinCarnationHistoryResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_HISTORY; } }
}

public class ReinCarnationLearningBonusSkillRequestPacket : RequestPacket<ReinCarnationLearningBonusSkillResponsePacket>
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_LEARNING_BONUS_SKILL; } }

    public ReinCarnationLearningBonusSkillRequestPacket()
    {
    }
}

public class ReinCarnationLearningBonusSkillResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.REIN_CARNATION_LEARNING_BONUS_SKILL; } }
    /// <summary>
    /// Item numbers of the learned bonus skills, sent together with the result; nothing here fixes
    /// how many there are.
    /// </summary>
    public int[] learningSkillItemNoS;
    public ServerApiResult result;
}
