/*
 * Chara packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharaDelRequest : RequestPacket<CharaDelResponse>
{
    public override PacketType packetType { get { return PacketType.CHARA_DEL; } }
    public int playerNo;

    private CharaDelRequest()
    {
    }

    public CharaDelRequest(int playerNo)
    {
        this.playerNo = playerNo;
    }
}

public class CharaDelResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHARA_DEL; } }
    public PacketResult result;
}
