/*
 * Event packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventCharacterResetRequest : RequestPacket<EventCharacterResetResponse>
{
    public override PacketType packetType { get { return PacketType.EVENT_CHARACTER_RESET; } }

    public EventCharacterResetRequest()
    {
    }
}

public class EventCharacterResetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EVENT_CHARACTER_RESET; } }
    public ServerApiResult result;
}
