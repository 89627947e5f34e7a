/*
 * Cast packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the skill number, a target point and a second point (x, y, z) as floats, plus a flag.
/// </summary>
public class CastSpellInWeaponRequestPacket : RequestPacket<CastSpellInWeaponResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CAST_SPELL_IN_WEAPON; } }
    public int skillNo;
    public float targetX;
    public float targetY;
    public float targetZ;
    public float x;
    public float y;
    public float z;
    public bool tgtPosSelected;

    /// <summary>
    /// Being private, this constructor leaves the eight-argument one as the only public way in.
    /// </summary>
    private CastSpellInWeaponRequestPacket()
    {
    }

    public CastSpellInWeaponRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
    {
        this.skillNo = skillNo;
        this.targetX = targetX;
        this.targetY = targetY;
        this.targetZ = targetZ;
        this.x = x;
        this.y = y;
        this.z = z;
        this.tgtPosSelected = tgtPosSelected;
    }
}

/// <summary>
/// Its packet type differs from the request's, PACKET_TYPE_CASTSPELL_WEAPON_KBN rather than
/// CAST_SPELL_IN_WEAPON, and its coordinates are ints where the request sends floats; code matching
/// the answer or reading its positions must use these.
/// </summary>
public class CastSpellInWeaponResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN; } }
    /// <summary>
    /// The answer adds the seat number, which the request does not send.
    /// </summary>
    public SeatNo inSeatNumber;
    public int inSkillID;
    public int inTargetX;
    public int inTargetY;
    public int inTargetZ;
    public int inX;
    public int inY;
    public int inZ;
    public bool targetPostSelected;
}

/// <summary>
/// Same fields as the weapon cast request, sent under CAST_SPELL.
/// </summary>
public class CastSpellRequestPacket : RequestPacket<CastSpellResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CAST_SPELL; } }
    public int skillNo;
    public float targetX;
    public float targetY;
    public float targetZ;
    public float x;
    public float y;
    public float z;
    public bool tgtPosSelected;

    private CastSpellRequestPacket()
    {
    }

    public CastSpellRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
    {
        this.skillNo = skillNo;
        this.targetX = targetX;
        this.targetY = targetY;
        this.targetZ = targetZ;
        this.x = x;
        this.y = y;
        this.z = z;
        this.tgtPosSelected = tgtPosSelected;
    }
}

/// <summary>
/// As with the weapon cast, the answer's type is PACKET_TYPE_CASTSPELL, not the request's
/// CAST_SPELL, and its coordinates are ints.
/// </summary>
public class CastSpellResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CASTSPELL; } }
    public SeatNo inSeatNumber;
    public int inSkillID;
    public int inTargetX;
    public int inTargetY;
    public int inTargetZ;
    public int inX;
    public int inY;
    public int inZ;
    public bool targetPostSelected;
}
