/*
 * Tutorial packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSpecialRequest : RequestPacket<TutorialSpecialResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TUTORIAL_SPECIAL; } }
    public string command;
    public string args;

    private TutorialSpecialRequest()
    {
    }

    public TutorialSpecialRequest(string command, string args)
    {
        this.command = command;
        this.args = args;
    }
}

public class TutorialSpecialResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TUTORIAL_SPECIAL; } }
    public ServerApiResult result;
}
