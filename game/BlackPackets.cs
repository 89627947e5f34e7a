/*
 * Black packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends character_no with the enable flag under BLACK_LIST_CHANGE; the reply type is
/// BlackListChangeResponsePacket.
/// </summary>
public class BlackListChangeRequest : RequestPacket<BlackListChangeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.BLACK_LIST_CHANGE; } }
    public int character_no;
    public bool enable;

    /// <summary>
    /// Private, so other classes must give both the character and the flag.
    /// </summary>
    private BlackListChangeRequest()
    {
    }

    public BlackListChangeRequest(int character_no, bool enable)
    {
        this.character_no = character_no;
        this.enable = enable;
    }
}

public class BlackListChangeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BLACK_LIST_CHANGE; } }
    /// <summary>
    /// The server's outcome of the change, as a ServerApiResult.
    /// </summary>
    public ServerApiResult result;
}

/// <summary>
/// Has no fields: the BLACK_LIST_GET packet type alone asks for the list.
/// </summary>
public class BlackListGetRequest : RequestPacket<BlackListGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.BLACK_LIST_GET; } }

    public BlackListGetRequest()
    {
    }
}

public class BlackListGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BLACK_LIST_GET; } }
    /// <summary>
    /// The entries are matched by charactor_no, spelled differently from the requests'
    /// character_no; BlackListManager treats a null array as an empty list.
    /// </summary>
    public BlackListElement[] infoS;
}

/// <summary>
/// Carries the reported character and two texts, comment and chat_text, under BLACK_REPORT.
/// </summary>
public class BlackReportRequest : RequestPacket<BlackReportResponsePacket>
{
    public override PacketType packetType { get { return PacketType.BLACK_REPORT; } }
    public int character_no;
    public string comment;
    public string chat_text;

    /// <summary>
    /// Private, so other classes must give the character and both texts.
    /// </summary>
    private BlackReportRequest()
    {
    }

    public BlackReportRequest(int character_no, string comment, string chat_text)
    {
        this.character_no = character_no;
        this.comment = comment;
        this.chat_text = chat_text;
    }
}

public class BlackReportResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.BLACK_REPORT; } }
    /// <summary>
    /// The server's outcome of the report, as a ServerApiResult.
    /// </summary>
    public ServerApiResult result;
}
