/*
 * Hit packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports an attack hit: the skill, the hit area, the target seat, the length, the hit position,
/// the collider angle and a part number. It derives from the non-generic RequestPacket, so unlike
/// HairSalonModifyRequest it names no response type.
/// </summary>
public class HitAttackRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.HIT_ATTACK; } }
    public int skill_no;
    public int hitAreaNo;
    public SeatNo seatId;
    public float length;
    public UnityEngine.Vector3 hit_pos;
    public UnityEngine.Vector3 col_angle;
    public int partNumber;

    /// <summary>
    /// Being private, the parameterless constructor leaves the public constructor, which takes
    /// every field, as the only way to build the packet.
    /// </summary>
    private HitAttackRequestPacket()
    {
    }

    public HitAttackRequestPacket(int skill_no, int hitAreaNo, SeatNo seatId, float length, UnityEngine.Vector3 hit_pos, UnityEngine.Vector3 col_angle, int partNumber)
    {
        this.skill_no = skill_no;
        this.hitAreaNo = hitAreaNo;
        this.seatId = seatId;
        this.length = length;
        this.hit_pos = hit_pos;
        this.col_angle = col_angle;
        this.partNumber = partNumber;
    }
}

/// <summary>
/// Carries the same fields as the attack packet except partNumber, and is sent as HIT_DEFENSE.
/// </summary>
public class HitDefenseRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.HIT_DEFENSE; } }
    public int skill_no;
    public int hitAreaNo;
    public SeatNo seatId;
    public float length;
    public UnityEngine.Vector3 hit_pos;
    public UnityEngine.Vector3 col_angle;

    /// <summary>
    /// As with the attack packet, the only public way to build this packet is the full constructor.
    /// </summary>
    private HitDefenseRequestPacket()
    {
    }

    public HitDefenseRequestPacket(int skill_no, int hitAreaNo, SeatNo seatId, float length, UnityEngine.Vector3 hit_pos, UnityEngine.Vector3 col_angle)
    {
        this.skill_no = skill_no;
        this.hitAreaNo = hitAreaNo;
        this.seatId = seatId;
        this.length = length;
        this.hit_pos = hit_pos;
        this.col_angle = col_angle;
    }
}

/// <summary>
/// The server's answer for a skill hit: the damage, the hit HP percent, the seat that was hit, the
/// owner's seat, and whether the damage is to be shown.
/// </summary>
public class HitSkillResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_HITSKILL; } }
    public int inDamage;
    public int inHitHpPercent;
    public SeatNo inHitSeatNumber;
    public SeatNo res_owner_seat_no;
    public bool viewDamage;
}
