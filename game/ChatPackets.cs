/*
 * Chat packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sent for a chat line. The first constructor leaves targetCharacterNo at 0, which is the same
/// target value that Chat's shorter AddMessage overloads pass.
/// </summary>
public class ChatRequestPacket : RequestPacket<ChatResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHAT; } }
    public string address;
    public string text;
    public sbyte type;
    public int stampNo;
    public int targetCharacterNo;

    private ChatRequestPacket()
    {
    }

    public ChatRequestPacket(string address, string text, sbyte type, int stampNo)
    {
        this.address = address;
        this.text = text;
        this.type = type;
        this.stampNo = stampNo;
    }

    public ChatRequestPacket(int targetCharacterNo, string address, string text, sbyte type, int stampNo)
    {
        this.targetCharacterNo = targetCharacterNo;
        this.address = address;
        this.text = text;
        this.type = type;
        this.stampNo = stampNo;
    }
}

/// <summary>
/// The server's chat line, typed PACKET_TYPE_CHAT rather than the request's CHAT. Its name,
/// message, type, sender, GM flag and target match Chat.AddMessage's int-flag overload in order.
/// There a non-zero inCharacterIsGm means GM, and inChatType needs a cast to ChatType.
/// </summary>
public class ChatResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHAT; } }
    public int inCharacterIsGm;
    public int inCharacterNo;
    public int inChatType;
    public string inMessage;
    public string inName;
    public int inTargetCharacterNo;
    public int stampNo;
}
