/*
 * Frined packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answered by FriendAnswerRespons, which is named through the type argument; answer is a plain yes
/// or no for charactor_no.
/// </summary>
public class FrinedAnswerRequest : RequestPacket<FriendAnswerRespons>
{
    public override PacketType packetType { get { return PacketType.FRINED_ANSWER; } }
    public int charactor_no;
    public bool answer;

    /// <summary>
    /// Private like the other parameterless constructors here, leaving only the constructor that
    /// sets both fields.
    /// </summary>
    private FrinedAnswerRequest()
    {
    }

    public FrinedAnswerRequest(int charactor_no, bool answer)
    {
        this.charactor_no = charactor_no;
        this.answer = answer;
    }
}

/// <summary>
/// Answered by FriendAskRespons, which echoes a charactor_no; message is stored as given, even when
/// it is null.
/// </summary>
public class FrinedAskRequest : RequestPacket<FriendAskRespons>
{
    public override PacketType packetType { get { return PacketType.FRINED_ASK; } }
    public int charactor_no;
    public string message;

    private FrinedAskRequest()
    {
    }

    public FrinedAskRequest(int charactor_no, string message)
    {
        this.charactor_no = charactor_no;
        this.message = message;
    }
}

/// <summary>
/// Answered by FriendDelRespons; the character number is the only field.
/// </summary>
public class FrinedDelRequest : RequestPacket<FriendDelRespons>
{
    public override PacketType packetType { get { return PacketType.FRINED_DEL; } }
    public int charactor_no;

    private FrinedDelRequest()
    {
    }

    public FrinedDelRequest(int charactor_no)
    {
        this.charactor_no = charactor_no;
    }
}
