/*
 * Siege packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request names its response type, and both sides of each pair report the same PacketType.
/// </summary>
public class SiegeAllianceReleaseRequest : RequestPacket<SiegeAllianceReleaseResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_ALLIANCE_RELEASE; } }
    public int guild_no;
    public int alli_no;

    /// <summary>
    /// The parameterless constructor is private, so code outside the class must supply guild_no and
    /// alli_no through the public one.
    /// </summary>
    private SiegeAllianceReleaseRequest()
    {
    }

    public SiegeAllianceReleaseRequest(int guild_no, int alli_no)
    {
        this.guild_no = guild_no;
        this.alli_no = alli_no;
    }
}

/// <summary>
/// Carries only the server's result for the alliance release.
/// </summary>
public class SiegeAllianceReleaseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_ALLIANCE_RELEASE; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends ans and to_guild_no exactly as given; neither value is checked here.
/// </summary>
public class SiegeAnsAppResRequest : RequestPacket<SiegeAnsAppResResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_ANS_APP_RES; } }
    public int ans;
    public int to_guild_no;

    private SiegeAnsAppResRequest()
    {
    }

    public SiegeAnsAppResRequest(int ans, int to_guild_no)
    {
        this.ans = ans;
        this.to_guild_no = to_guild_no;
    }
}

/// <summary>
/// Answer to SiegeAnsAppResRequest, holding only a ServerApiResult.
/// </summary>
public class SiegeAnsAppResResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_ANS_APP_RES; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends alli_no alone; the matching response holds an array of AllianceData rather than a single
/// entry.
/// </summary>
public class SiegeGetAllianceGuildRequest : RequestPacket<SiegeGetAllianceGuildResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_ALLIANCE_GUILD; } }
    public int alli_no;

    private SiegeGetAllianceGuildRequest()
    {
    }

    public SiegeGetAllianceGuildRequest(int alli_no)
    {
        this.alli_no = alli_no;
    }
}

public class SiegeGetAllianceGuildResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_ALLIANCE_GUILD; } }
    public AllianceData[] infoS;
}

/// <summary>
/// Same field as SiegeGetAllianceGuildRequest, but its response holds a single AllianceData instead
/// of an array.
/// </summary>
public class SiegeGetAllianceInfoRequest : RequestPacket<SiegeGetAllianceInfoResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_ALLIANCE_INFO; } }
    public int alli_no;

    private SiegeGetAllianceInfoRequest()
    {
    }

    public SiegeGetAllianceInfoRequest(int alli_no)
    {
        this.alli_no = alli_no;
    }
}

public class SiegeGetAllianceInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_ALLIANCE_INFO; } }
    public AllianceData info;
}

/// <summary>
/// With no fields to set, its parameterless constructor is public, unlike the requests that carry
/// values, and only the packet type goes out.
/// </summary>
public class SiegeGetAppListRequest : RequestPacket<SiegeGetAppListResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_APP_LIST; } }

    public SiegeGetAppListRequest()
    {
    }
}

public class SiegeGetAppListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_APP_LIST; } }
    public AllianceData[] infoS;
}

/// <summary>
/// Name-filtered counterpart of SiegeGetCallForJobListRequest; both answer with an AllianceData
/// array.
/// </summary>
public class SiegeGetCallForJobListFromNameRequest : RequestPacket<SiegeGetCallForJobListFromNameResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_CALL_FOR_JOB_LIST_FROM_NAME; } }
    public string guild_name;

    private SiegeGetCallForJobListFromNameRequest()
    {
    }

    public SiegeGetCallForJobListFromNameRequest(string guild_name)
    {
        this.guild_name = guild_name;
    }
}

public class SiegeGetCallForJobListFromNameResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_CALL_FOR_JOB_LIST_FROM_NAME; } }
    public AllianceData[] infoS;
}

/// <summary>
/// No fields; the name-filtered request above differs only by adding guild_name.
/// </summary>
public class SiegeGetCallForJobListRequest : RequestPacket<SiegeGetCallForJobListResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_CALL_FOR_JOB_LIST; } }

    public SiegeGetCallForJobListRequest()
    {
    }
}

public class SiegeGetCallForJobListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_GET_CALL_FOR_JOB_LIST; } }
    public AllianceData[] infoS;
}

/// <summary>
/// Field-less request; its response reports only a ServerApiResult.
/// </summary>
public class SiegeMakeAllianceRequest : RequestPacket<SiegeMakeAllianceResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_MAKE_ALLIANCE; } }

    public SiegeMakeAllianceRequest()
    {
    }
}

public class SiegeMakeAllianceResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_MAKE_ALLIANCE; } }
    public ServerApiResult result;
}

/// <summary>
/// Field-less; its response carries one AllianceApp rather than a result code.
/// </summary>
public class SiegeRecAppAnsRequest : RequestPacket<SiegeRecAppAnsResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_REC_APP_ANS; } }

    public SiegeRecAppAnsRequest()
    {
    }
}

public class SiegeRecAppAnsResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_REC_APP_ANS; } }
    public AllianceApp info;
}

/// <summary>
/// Field-less, so the request itself carries no on or off value; the response gives only a
/// ServerApiResult.
/// </summary>
public class SiegeRecuitFlgOnOffRequest : RequestPacket<SiegeRecuitFlgOnOffResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_RECUIT_FLG_ON_OFF; } }

    public SiegeRecuitFlgOnOffRequest()
    {
    }
}

public class SiegeRecuitFlgOnOffResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_RECUIT_FLG_ON_OFF; } }
    public ServerApiResult result;
}

/// <summary>
/// alliance_no is the only value sent; the private parameterless constructor again forces it
/// through the public one.
/// </summary>
public class SiegeSendAppRequest : RequestPacket<SiegeSendAppResponse>
{
    public override PacketType packetType { get { return PacketType.SIEGE_SEND_APP; } }
    public int alliance_no;

    private SiegeSendAppRequest()
    {
    }

    public SiegeSendAppRequest(int alliance_no)
    {
        this.alliance_no = alliance_no;
    }
}

/// <summary>
/// Result of the send, as a ServerApiResult.
/// </summary>
public class SiegeSendAppResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SIEGE_SEND_APP; } }
    public ServerApiResult result;
}
