/*
 * Command packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arrives as a response with its own type, PACKET_TYPE_COMMAND, which differs from the COMMAND
/// type shared by the request and response below.
/// </summary>
public class CommandPacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_COMMAND; } }
    public string all_args;
    public string command;
}

public class CommandRequestPacket : RequestPacket<CommandResponsePacket>
{
    public override PacketType packetType { get { return PacketType.COMMAND; } }
    public string command;
    public string args;
    public bool isDebug;

    /// <summary>
    /// Private, so code outside this class must supply command, args and isDebug through the
    /// three-argument constructor.
    /// </summary>
    private CommandRequestPacket()
    {
    }

    public CommandRequestPacket(string command, string args, bool isDebug)
    {
        this.command = command;
        this.args = args;
        this.isDebug = isDebug;
    }
}

/// <summary>
/// Shares PacketType.COMMAND with CommandRequestPacket, which names this class as its response
/// type.
/// </summary>
public class CommandResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COMMAND; } }
    public string command;
    public string[] resultS;
}
