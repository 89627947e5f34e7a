/*
 * Extra packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtraLoginBonusRequestPacket : RequestPacket<ExtraLoginBonusResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EXTRA_LOGIN_BONUS; } }

    public ExtraLoginBonusRequestPacket()
    {
    }
}

public class ExtraLoginBonusResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EXTRA_LOGIN_BONUS; } }
    public string message;
    public ServerApiResult result;
}
