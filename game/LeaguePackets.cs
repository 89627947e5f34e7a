/*
 * League packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries nothing but its packet type; a request like this is built with its public parameterless
/// constructor.
/// </summary>
public class LeagueDataInitRequest : RequestPacket<LeagueDataInitResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_DATA_INIT; } }

    public LeagueDataInitRequest()
    {
    }
}

/// <summary>
/// Like every response in this file, it declares no fields of its own, so it holds only what
/// ResponsePacket holds.
/// </summary>
public class LeagueDataInitResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_DATA_INIT; } }
}

/// <summary>
/// Field-less request under LEAGUE_ENTRY_CANCEL, answered by LeagueEntryCancelResponse.
/// </summary>
public class LeagueEntryCancelRequest : RequestPacket<LeagueEntryCancelResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_ENTRY_CANCEL; } }

    public LeagueEntryCancelRequest()
    {
    }
}

public class LeagueEntryCancelResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_ENTRY_CANCEL; } }
}

/// <summary>
/// Sends an entryRule int; the private constructor keeps code outside the class from building it
/// without one.
/// </summary>
public class LeagueEntryRequest : RequestPacket<LeagueEntryResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_ENTRY; } }
    public int entryRule;

    private LeagueEntryRequest()
    {
    }

    public LeagueEntryRequest(int entryRule)
    {
        this.entryRule = entryRule;
    }
}

public class LeagueEntryResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_ENTRY; } }
}

/// <summary>
/// Field-less request under LEAGUE_GV_DATA_INIT, paired with LeagueGvDataInitResponse.
/// </summary>
public class LeagueGvDataInitRequest : RequestPacket<LeagueGvDataInitResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_DATA_INIT; } }

    public LeagueGvDataInitRequest()
    {
    }
}

public class LeagueGvDataInitResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_DATA_INIT; } }
}

/// <summary>
/// This request and the next two make up the entry-ready set: cancel, info and ready, each
/// field-less and with its own packet type and empty response.
/// </summary>
public class LeagueGvEntryReadyCancelRequest : RequestPacket<LeagueGvEntryReadyCancelResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_ENTRY_READY_CANCEL; } }

    public LeagueGvEntryReadyCancelRequest()
    {
    }
}

public class LeagueGvEntryReadyCancelResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_ENTRY_READY_CANCEL; } }
}

public class LeagueGvEntryReadyInfoRequest : RequestPacket<LeagueGvEntryReadyInfoResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_ENTRY_READY_INFO; } }

    public LeagueGvEntryReadyInfoRequest()
    {
    }
}

public class LeagueGvEntryReadyInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_ENTRY_READY_INFO; } }
}

public class LeagueGvEntryReadyRequest : RequestPacket<LeagueGvEntryReadyResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_ENTRY_READY; } }

    public LeagueGvEntryReadyRequest()
    {
    }
}

public class LeagueGvEntryReadyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_ENTRY_READY; } }
}

/// <summary>
/// Sends type and lastTerm exactly as given; nothing here checks their values.
/// </summary>
public class LeagueGvRankingRequest : RequestPacket<LeagueGvRankingResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_RANKING; } }
    public int type;
    public bool lastTerm;

    /// <summary>
    /// Private, so code outside this class must give both type and lastTerm.
    /// </summary>
    private LeagueGvRankingRequest()
    {
    }

    public LeagueGvRankingRequest(int type, bool lastTerm)
    {
        this.type = type;
        this.lastTerm = lastTerm;
    }
}

public class LeagueGvRankingResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_RANKING; } }
}

/// <summary>
/// Sends the guild_no whose status is asked for, under LEAGUE_GV_STATUS_GET.
/// </summary>
public class LeagueGvStatusGetRequest : RequestPacket<LeagueGvStatusGetResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_STATUS_GET; } }
    public int guild_no;

    private LeagueGvStatusGetRequest()
    {
    }

    public LeagueGvStatusGetRequest(int guild_no)
    {
        this.guild_no = guild_no;
    }
}

public class LeagueGvStatusGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_GV_STATUS_GET; } }
}

/// <summary>
/// Field-less request under LEAGUE_LIST_ENTRY.
/// </summary>
public class LeagueListEntryRequest : RequestPacket<LeagueListEntryResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_LIST_ENTRY; } }

    public LeagueListEntryRequest()
    {
    }
}

public class LeagueListEntryResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_LIST_ENTRY; } }
}

/// <summary>
/// Field-less request under LEAGUE_MATCHING_INFO.
/// </summary>
public class LeagueMatchingInfoRequest : RequestPacket<LeagueMatchingInfoResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_MATCHING_INFO; } }

    public LeagueMatchingInfoRequest()
    {
    }
}

public class LeagueMatchingInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_MATCHING_INFO; } }
}

/// <summary>
/// Same fields as LeagueGvRankingRequest plus featureNo, all set by the one public constructor.
/// </summary>
public class LeaguePvRankingRequest : RequestPacket<LeaguePvRankingResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_PV_RANKING; } }
    public int type;
    public bool lastTerm;
    public int featureNo;

    private LeaguePvRankingRequest()
    {
    }

    public LeaguePvRankingRequest(int type, bool lastTerm, int featureNo)
    {
        this.type = type;
        this.lastTerm = lastTerm;
        this.featureNo = featureNo;
    }
}

public class LeaguePvRankingResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_PV_RANKING; } }
}

/// <summary>
/// Sends the character_no whose league result is asked for.
/// </summary>
public class LeagueResultGetRequest : RequestPacket<LeagueResultGetResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_RESULT_GET; } }
    public int character_no;

    private LeagueResultGetRequest()
    {
    }

    public LeagueResultGetRequest(int character_no)
    {
        this.character_no = character_no;
    }
}

public class LeagueResultGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_RESULT_GET; } }
}

/// <summary>
/// Sends the character_no whose league status is asked for; it has the same shape as
/// LeagueResultGetRequest but a different packet type.
/// </summary>
public class LeagueStatusGetRequest : RequestPacket<LeagueStatusGetResponse>
{
    public override PacketType packetType { get { return PacketType.LEAGUE_STATUS_GET; } }
    public int character_no;

    private LeagueStatusGetRequest()
    {
    }

    public LeagueStatusGetRequest(int character_no)
    {
        this.character_no = character_no;
    }
}

public class LeagueStatusGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LEAGUE_STATUS_GET; } }
}
