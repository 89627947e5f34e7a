/*
 * Tweet packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The packet type is its only content, so the public parameterless constructor has nothing to set.
/// </summary>
public class TweetBuffUseRequestPacket : RequestPacket<TweetBuffUseResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TWEET_BUFF_USE; } }

    public TweetBuffUseRequestPacket()
    {
    }
}

public class TweetBuffUseResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TWEET_BUFF_USE; } }
    /// <summary>
    /// Only the server's result comes back, unlike TweetBuffWordingGetResponse.
    /// </summary>
    public ServerApiResult result;
}

/// <summary>
/// Also carries only its packet type; the answer brings the wording.
/// </summary>
public class TweetBuffWordingGetRequest : RequestPacket<TweetBuffWordingGetResponse>
{
    public override PacketType packetType { get { return PacketType.TWEET_BUFF_WORDING_GET; } }

    public TweetBuffWordingGetRequest()
    {
    }
}

public class TweetBuffWordingGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TWEET_BUFF_WORDING_GET; } }
    public ServerApiResult result;
    /// <summary>
    /// The text fetched, sent next to result.
    /// </summary>
    public string wording;
}
