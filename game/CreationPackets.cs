/*
 * Creation packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreationListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CREATION_MULTI_KBN; } }
    public int item_no;
    public List[] list;
    public int recipe_no;

    public class List
    {
        public int amount;
        public bool created_in_garage;
        public ServerApiResult result;
    }
}

public class CreationResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CREATION_KBN; } }
    public int amount;
    public bool created_in_garage;
    public int item_no;
    public int recipe_no;
    public ServerApiResult result;
}
