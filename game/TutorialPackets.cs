/*
 * Tutorial packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSpecialRequest : RequestPacket<TutorialSpecialResponsePacket>
{
    public override PacketType packetType { get { return PacketType.TUTORIAL_SPECIAL; } }
    public string arg0;
    public string arg1;

    private TutorialSpecialRequest()
    {
    }

    public TutorialSpecialRequest(string arg0, string arg1)
    {
        this.arg0 = arg0;
        this.arg1 = arg1;
    }
}

public class TutorialSpecialResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TUTORIAL_SPECIAL; } }
    public ServerApiResult result;
}
