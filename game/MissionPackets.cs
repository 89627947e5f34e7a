/*
 * Mission packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the best ranking list of one ranking type; the generic argument ties it to its response
/// class.
/// </summary>
public class MissionBestRankingListRequest : RequestPacket<MissionBestRankingListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MISSION_BEST_RANKING_LIST; } }
    public int rankingType;

    /// <summary>
    /// Private, so code outside the class must use the constructor that takes a ranking type.
    /// </summary>
    private MissionBestRankingListRequest()
    {
    }

    public MissionBestRankingListRequest(int rankingType)
    {
        this.rankingType = rankingType;
    }
}

/// <summary>
/// Answers the best ranking list request and uses the same packet type as that request.
/// </summary>
public class MissionBestRankingListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MISSION_BEST_RANKING_LIST; } }
    public MissionBestRankingInfo[] infoS;
}

/// <summary>
/// Asks for the mission clear list; it has no fields, and its constructor is public.
/// </summary>
public class MissionClearListRequest : RequestPacket<MissionClearListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MISSION_CLEAR_LIST; } }

    public MissionClearListRequest()
    {
    }
}

public class MissionClearListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MISSION_CLEAR_LIST; } }
    public MissionClearInfo[] infoS;
}

/// <summary>
/// Asks for the total ranking of one mission number; the private constructor below keeps outside
/// callers from leaving that number unset.
/// </summary>
public class MissionTotalRankingRequest : RequestPacket<MissionTotalRankingResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MISSION_TOTAL_RANKING; } }
    public int mission_no;

    private MissionTotalRankingRequest()
    {
    }

    public MissionTotalRankingRequest(int mission_no)
    {
        this.mission_no = mission_no;
    }
}

/// <summary>
/// Returns the total ranking in three arrays, one each for guild, party and single entries.
/// </summary>
public class MissionTotalRankingResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MISSION_TOTAL_RANKING; } }
    public MissionTotalRankingGuild[] guild_dataS;
    public MissionTotalRankingParty[] party_dataS;
    public MissionTotalRankingSingle[] single_dataS;
}
