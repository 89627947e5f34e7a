/*
 * WvWWeapon packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WvWWeapon
{
    /// <summary>
    /// Asks the server to board WvW weapon object objID; only the int constructor is public, so a
    /// request made here always carries an id.
    /// </summary>
    public class WvWWeaponGetIntoRequestPacket : RequestPacket<WvWWeaponGetIntoResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.WVW_WEAPON_GET_INTO; } }
        public int objID;

        private WvWWeaponGetIntoRequestPacket()
        {
        }

        public WvWWeaponGetIntoRequestPacket(int objID)
        {
            this.objID = objID;
        }
    }

    /// <summary>
    /// Asks to leave the weapon; it carries no fields, so the packet type alone says what is meant.
    /// </summary>
    public class WvWWeaponGetOutRequestPacket : RequestPacket<WvWWeaponGetOutResponsePacket>
    {
        public override PacketType packetType { get { return PacketType.WVW_WEAPON_GET_OUT; } }

        public WvWWeaponGetOutRequestPacket()
        {
        }
    }

    /// <summary>
    /// Answer to the get-into request, sharing its WVW_WEAPON_GET_INTO type: the result, weapon id,
    /// seat and a lifetime.
    /// </summary>
    public class WvWWeaponGetIntoResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.WVW_WEAPON_GET_INTO; } }
        public int LifeTime;
        public SeatNo MobSeatNo;
        public ServerApiResult Result;
        public int WvWWeaponId;
    }

    /// <summary>
    /// The get-out answer carries no fields of its own beyond its packet type.
    /// </summary>
    public class WvWWeaponGetOutResponsePacket : ResponsePacket
    {
        public override PacketType packetType { get { return PacketType.WVW_WEAPON_GET_OUT; } }
    }
}
