/*
 * Summon packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sent for a summon's attack: the skill, the hit area, both seats, the length, the hit position,
/// the collision angle and the part number.
/// </summary>
public class SummonAttackRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.SUMMON_ATTACK; } }
    public int skill_no;
    public int hitAreaNo;
    public SeatNo attackerSeatNumber;
    public SeatNo defenderSeatNumber;
    public float length;
    public UnityEngine.Vector3 hit_pos;
    public UnityEngine.Vector3 col_angle;
    public int partNumber;

    /// <summary>
    /// Private, so code outside the class can only build the packet with every field given.
    /// </summary>
    private SummonAttackRequestPacket()
    {
    }

    public SummonAttackRequestPacket(int skill_no, int hitAreaNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, UnityEngine.Vector3 hit_pos, UnityEngine.Vector3 col_angle, int partNumber)
    {
        this.skill_no = skill_no;
        this.hitAreaNo = hitAreaNo;
        this.attackerSeatNumber = attackerSeatNumber;
        this.defenderSeatNumber = defenderSeatNumber;
        this.length = length;
        this.hit_pos = hit_pos;
        this.col_angle = col_angle;
        this.partNumber = partNumber;
    }
}

/// <summary>
/// The same fields as SummonAttackRequestPacket except the part number, sent as SUMMON_HIT.
/// </summary>
public class SummonHitRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.SUMMON_HIT; } }
    public int skill_no;
    public int hitAraeNo;
    public SeatNo attackerSeatNumber;
    public SeatNo defenderSeatNumber;
    public float length;
    public UnityEngine.Vector3 hit_pos;
    public UnityEngine.Vector3 col_angle;

    /// <summary>
    /// Private for the same reason as in SummonAttackRequestPacket.
    /// </summary>
    private SummonHitRequestPacket()
    {
    }

    /// <summary>
    /// Copies each argument to the field of the same name; nothing is checked or converted.
    /// </summary>
    public SummonHitRequestPacket(int skill_no, int hitAraeNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, UnityEngine.Vector3 hit_pos, UnityEngine.Vector3 col_angle)
    {
        this.skill_no = skill_no;
        this.hitAraeNo = hitAraeNo;
        this.attackerSeatNumber = attackerSeatNumber;
        this.defenderSeatNumber = defenderSeatNumber;
        this.length = length;
        this.hit_pos = hit_pos;
        this.col_angle = col_angle;
    }
}
