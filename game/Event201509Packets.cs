/*
 * Event201509 packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the event's result; with no fields, the packet type alone names the request.
/// </summary>
public class Event201509GetResultRequest : RequestPacket<Event201509GetResultResponse>
{
    public override PacketType packetType { get { return PacketType.EVENT201509_GET_RESULT; } }

    public Event201509GetResultRequest()
    {
    }
}

/// <summary>
/// Answer to the result request, sharing its packet type, with no fields of its own.
/// </summary>
public class Event201509GetResultResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EVENT201509_GET_RESULT; } }
}

/// <summary>
/// Asks for the reward icon of the character given by character_no.
/// </summary>
public class Event201509GetRewardIconRequest : RequestPacket<Event201509GetRewardIconResponse>
{
    public override PacketType packetType { get { return PacketType.EVENT201509_GET_REWARD_ICON; } }
    public int character_no;

    /// <summary>
    /// Private, so code outside the class must use the constructor that sets character_no.
    /// </summary>
    private Event201509GetRewardIconRequest()
    {
    }

    public Event201509GetRewardIconRequest(int character_no)
    {
        this.character_no = character_no;
    }
}

public class Event201509GetRewardIconResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EVENT201509_GET_REWARD_ICON; } }
    /// <summary>
    /// The icon number the server returns for the requested character.
    /// </summary>
    public int icon_no;
}

/// <summary>
/// Score request and answer, both without fields, keyed only by EVENT201509_GET_SCORE.
/// </summary>
public class Event201509GetScoreRequest : RequestPacket<Event201509GetScoreResponse>
{
    public override PacketType packetType { get { return PacketType.EVENT201509_GET_SCORE; } }

    public Event201509GetScoreRequest()
    {
    }
}

public class Event201509GetScoreResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EVENT201509_GET_SCORE; } }
}
