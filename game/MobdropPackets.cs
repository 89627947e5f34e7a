/*
 * Mobdrop packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobdropResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOBDROP_ITEM; } }
    public InventoryType gainInventoryType;
    public int item_no;
}
