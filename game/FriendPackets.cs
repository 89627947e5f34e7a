/*
 * Friend packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The answer to FrinedAskRequest's sibling FrinedAnswerRequest, which names this type as its type
/// argument; only a ServerApiResult comes back.
/// </summary>
public class FriendAnswerRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_ANSWER; } }
    public ServerApiResult result;
}

/// <summary>
/// The answer to FrinedAskRequest. It echoes a charactor_no beside the server result and carries a
/// separate userResult flag.
/// </summary>
public class FriendAskRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_FRIEND_ASK_KBN; } }
    public int charactor_no;
    public ServerApiResult result;
    public bool userResult;
}

/// <summary>
/// The answer to FrinedDelRequest; it carries only the server result, not the number that was
/// removed.
/// </summary>
public class FriendDelRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_DEL; } }
    public ServerApiResult result;
}

public class FriendInfoRequestPacket : RequestPacket<FriendInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.FRIEND_INFO; } }
    public bool request_login;

    /// <summary>
    /// Private, so code outside the class must use the constructor that sets request_login.
    /// </summary>
    private FriendInfoRequestPacket()
    {
    }

    public FriendInfoRequestPacket(bool request_login)
    {
        this.request_login = request_login;
    }
}

public class FriendInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_INFO; } }
    /// <summary>
    /// One FriendInfo per friend. FriendInfo is a struct, so writing infoS[i].inLevel changes the
    /// array, while changing a local copy of an element does not.
    /// </summary>
    public FriendInfo[] infoS;
}

public class FriendMailMultiPostRequestPacket : RequestPacket<FriendMailMultiPostResponsePacket>
{
    public override PacketType packetType { get { return PacketType.FRIEND_MAIL_MULTI_POST; } }
    /// <summary>
    /// Stored exactly as the constructor gets it, with no check for null, empty or repeated
    /// numbers.
    /// </summary>
    public int[] send_list;
    public string title;
    public string message;

    private FriendMailMultiPostRequestPacket()
    {
    }

    public FriendMailMultiPostRequestPacket(int[] send_list, string title, string message)
    {
        this.send_list = send_list;
        this.title = title;
        this.message = message;
    }
}

/// <summary>
/// Holds one result for the whole multi-post, not one per entry of send_list.
/// </summary>
public class FriendMailMultiPostResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_MAIL_MULTI_POST; } }
    public ServerApiResult result;
}

public class FriendMailRequestPacket : RequestPacket<FriendMailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.FRIEND_MAIL; } }
    /// <summary>
    /// Both are short, so each goes up to 32767; the constructor stores them unchanged.
    /// </summary>
    public short startIndex;
    public short count;

    private FriendMailRequestPacket()
    {
    }

    public FriendMailRequestPacket(short startIndex, short count)
    {
        this.startIndex = startIndex;
        this.count = count;
    }
}

public class FriendMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_MAIL; } }
    /// <summary>
    /// A List rather than an array like the other responses here; FriendSendMailResponsePacket has
    /// the same shape.
    /// </summary>
    public List<MailInfo> MailInfos;
}

/// <summary>
/// Gives a character's name and number together with a message string.
/// </summary>
public class FriendPromptRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_PROMPT; } }
    public string charactor_name;
    public int charactor_no;
    public string message;
}

/// <summary>
/// Same fields and constructor as FriendMailRequestPacket; only the PacketType FRIEND_SEND_MAIL and
/// the response type differ.
/// </summary>
public class FriendSendMailRequestPacket : RequestPacket<FriendSendMailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.FRIEND_SEND_MAIL; } }
    public short startIndex;
    public short count;

    private FriendSendMailRequestPacket()
    {
    }

    public FriendSendMailRequestPacket(short startIndex, short count)
    {
        this.startIndex = startIndex;
        this.count = count;
    }
}

public class FriendSendMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.FRIEND_SEND_MAIL; } }
    public List<MailInfo> MailInfos;
}
