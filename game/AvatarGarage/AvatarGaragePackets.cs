/*
 * AvatarGarage packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AvatarGarage
{
    public class AvatarGarageGetInfoRequestPacket : RequestPacket<AvatarGarageGetInfoResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.AVATAR_GARAGE_GET_INFO; } }

        public AvatarGarageGetInfoRequestPacket()
        {
        }
    }

    public class AvatarGarageGetInfoResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.AVATAR_GARAGE_GET_INFO; } }
        public int Capacity;
        public InventoryListResponsePacket.Bag[] GarageItems;
    }
}
