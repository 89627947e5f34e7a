/*
 * Random packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomCharaListGetRequest : RequestPacket<RandomCharaListGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.RANDOM_CHARA_LIST_GET; } }

    public RandomCharaListGetRequest()
    {
    }
}

public class RandomCharaListGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.RANDOM_CHARA_LIST_GET; } }
    public RandomCharaListGetResponsePacket.Element[] infoS;

    public class Element
    {
    }
}
