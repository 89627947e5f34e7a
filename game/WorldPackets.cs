/*
 * World packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries no fields; it holds nothing beyond its PacketType, WORLD_OVER_COPY2.
/// </summary>
public class WorldOverCopy2Request : RequestPacket<WorldOverCopy2Response>
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_COPY2; } }

    public WorldOverCopy2Request()
    {
    }
}

/// <summary>
/// Sends take_itemS and send_money under WORLD_OVER_COPY; its answer type is WorldOverCopyResponse.
/// </summary>
public class WorldOverCopyRequest : RequestPacket<WorldOverCopyResponse>
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_COPY; } }
    public MinimumItemInfo[] take_itemS;
    public int send_money;

    private WorldOverCopyRequest()
    {
    }

    /// <summary>
    /// Stores the caller's array reference, not a copy, so later edits to that array show in the
    /// request.
    /// </summary>
    public WorldOverCopyRequest(MinimumItemInfo[] take_itemS, int send_money)
    {
        this.take_itemS = take_itemS;
        this.send_money = send_money;
    }
}

/// <summary>
/// Like WorldOverCopy2Request, it has no fields and one public parameterless constructor.
/// </summary>
public class WorldOverInfoGetRequest : RequestPacket<WorldOverInfoGetResponse>
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_INFO_GET; } }

    public WorldOverInfoGetRequest()
    {
    }
}

/// <summary>
/// Both values are nullable ints, so either one can be passed as null.
/// </summary>
public class WorldOverInfoSetRequest : RequestPacket<WorldOverInfoSetResponse>
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_INFO_SET; } }
    public int? team_no;
    public int? field_no;

    private WorldOverInfoSetRequest()
    {
    }

    public WorldOverInfoSetRequest(int? team_no, int? field_no)
    {
        this.team_no = team_no;
        this.field_no = field_no;
    }
}

/// <summary>
/// Answer of WORLD_OVER_COPY2, holding only a ServerApiResult.
/// </summary>
public class WorldOverCopy2Response : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_COPY2; } }
    public ServerApiResult result;
}

public class WorldOverCopyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_COPY; } }
    public ServerApiResult result;
}

/// <summary>
/// info is declared nullable, so an answer can carry a result without it.
/// </summary>
public class WorldOverInfoGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_INFO_GET; } }
    public WvwSimpleCopyCharacterInfo? info;
    public ServerApiResult result;
}

/// <summary>
/// Answer of WORLD_OVER_INFO_SET, holding only its ServerApiResult.
/// </summary>
public class WorldOverInfoSetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WORLD_OVER_INFO_SET; } }
    public ServerApiResult result;
}
