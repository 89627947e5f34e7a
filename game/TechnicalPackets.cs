/*
 * Technical packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request names its answer type as the generic argument, and both return the same PacketType,
/// here TECHNICAL_BATTLE_BEST_RANKING_LIST.
/// </summary>
public class TechnicalBattleBestRankingListRequest : RequestPacket<TechnicalBattleBestRankingListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_BEST_RANKING_LIST; } }
    public int ranking_kind;
    public bool isLastWeek;

    /// <summary>
    /// Leaves ranking_kind at 0 and isLastWeek false; only the public constructor fills them.
    /// </summary>
    private TechnicalBattleBestRankingListRequest()
    {
    }

    /// <summary>
    /// Stores both arguments as given; ranking_kind is not checked against any range.
    /// </summary>
    public TechnicalBattleBestRankingListRequest(int ranking_kind, bool isLastWeek)
    {
        this.ranking_kind = ranking_kind;
        this.isLastWeek = isLastWeek;
    }
}

public class TechnicalBattleBestRankingListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_BEST_RANKING_LIST; } }
    /// <summary>
    /// TechnicalBattleBestRankingInfo declares no members, so each element of infoS carries nothing
    /// the client can read.
    /// </summary>
    public TechnicalBattleBestRankingInfo[] infoS;
}

public class TechnicalBattleClearListRequestPacket : RequestPacket<TechnicalBattleClearListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_CLEAR_LIST; } }

    /// <summary>
    /// The request declares no fields; its packet type alone says what it asks for.
    /// </summary>
    public TechnicalBattleClearListRequestPacket()
    {
    }
}

public class TechnicalBattleClearListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_CLEAR_LIST; } }
    public TechnicalBattleClearInfo[] infoS;
}

public class TechnicalBattleGuildMemberListRequest : RequestPacket<TechnicalBattleGuildMemberListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_GUILD_MEMBER_LIST; } }
    public int tech_id;
    public int guildNo;
    public bool isLastWeek;

    /// <summary>
    /// Leaves tech_id and guildNo at 0 and isLastWeek false.
    /// </summary>
    private TechnicalBattleGuildMemberListRequest()
    {
    }

    public TechnicalBattleGuildMemberListRequest(int tech_id, int guildNo, bool isLastWeek)
    {
        this.tech_id = tech_id;
        this.guildNo = guildNo;
        this.isLastWeek = isLastWeek;
    }
}

/// <summary>
/// Declares no answer fields beyond the packet type.
/// </summary>
public class TechnicalBattleGuildMemberListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_GUILD_MEMBER_LIST; } }
}

public class TechnicalBattleRankingRequestPacket : RequestPacket<TechnicalBattleRankingResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_RANKING; } }
    public int tech_id;
    public bool isLastWeek;

    private TechnicalBattleRankingRequestPacket()
    {
    }

    /// <summary>
    /// Same arguments as the guild member request, without guildNo.
    /// </summary>
    public TechnicalBattleRankingRequestPacket(int tech_id, bool isLastWeek)
    {
        this.tech_id = tech_id;
        this.isLastWeek = isLastWeek;
    }
}

public class TechnicalBattleRankingResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_RANKING; } }
    /// <summary>
    /// Three arrays split by ranking kind; the guild, multi and single element classes declare no
    /// members.
    /// </summary>
    public TechnicalBattleRankingGuild[] guild_dataS;
    public TechnicalBattleRankingMulti[] multi_dataS;
    public TechnicalBattleRankingSingle[] single_dataS;
}

public class TechnicalBattleResultRequestPacket : RequestPacket<TechnicalBattleResultResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_RESULT; } }

    /// <summary>
    /// Sends no arguments, like the clear-list request.
    /// </summary>
    public TechnicalBattleResultRequestPacket()
    {
    }
}

public class TechnicalBattleResultResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TECHNICAL_BATTLE_RESULT; } }
    /// <summary>
    /// A single TechnicalBattleResult rather than an array, unlike the list answers.
    /// </summary>
    public TechnicalBattleResult info;
}
