/*
 * Char packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A smaller form of CharBufPacket: six of its ten value and remaining-time pairs, without
/// chargeSpeed, collisionRate, coolSpeed and rangeRate, under its own packet type.
/// </summary>
public class CharBufMinimumPacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHRBUF_MIN; } }
    public Info info;
    public SeatNo seatNo;

    /// <summary>
    /// This Info is a separate nested class from CharBufPacket.Info, so the two cannot be assigned
    /// to each other even where their field names match.
    /// </summary>
    public class Info
    {
        public float armorRate_restTime;
        public float armorRate_val;
        public float attackSpeed_restTime;
        public float attackSpeed_val;
        public float castSpeed_restTime;
        public float castSpeed_val;
        public float hide_restTime;
        public float hide_walkRate;
        public float speed_restTime;
        public float speed_val;
        public float weaponRate_restTime;
        public float weaponRate_val;
    }
}

/// <summary>
/// The full buff state: ten pairs, each a float value (hide_walkRate for hide) and a float
/// _restTime.
/// </summary>
public class CharBufPacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHRBUF; } }
    public Info info;
    public SeatNo seatNo;

    public class Info
    {
        public float armorRate_restTime;
        public float armorRate_val;
        public float attackSpeed_restTime;
        public float attackSpeed_val;
        public float castSpeed_restTime;
        public float castSpeed_val;
        public float chargeSpeed_restTime;
        public float chargeSpeed_val;
        public float collisionRate_restTime;
        public float collisionRate_val;
        public float coolSpeed_restTime;
        public float coolSpeed_val;
        public float hide_restTime;
        public float hide_walkRate;
        public float rangeRate_restTime;
        public float rangeRate_val;
        public float speed_restTime;
        public float speed_val;
        public float weaponRate_restTime;
        public float weaponRate_val;
    }
}

/// <summary>
/// Its data reuses FieldPlayerControllerInfo.ConditionInfo instead of a nested Info class.
/// </summary>
public class CharConditionPacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHRCOND; } }
    public FieldPlayerControllerInfo.ConditionInfo info;
    public SeatNo seatNo;
}

/// <summary>
/// Sends no fields; the answer is CharSpecialBonusInfoResponsePacket.
/// </summary>
public class CharSpecialBonusInfoRequest : RequestPacket<CharSpecialBonusInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHAR_SPECIAL_BONUS_INFO; } }

    public CharSpecialBonusInfoRequest()
    {
    }
}

public class CharSpecialBonusInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHAR_SPECIAL_BONUS_INFO; } }
    public CharSpecialBonusInfo info;
    /// <summary>
    /// Here the field is named seat_no, not seatNo as in the buff and condition packets, so code
    /// reading it by name must use this spelling.
    /// </summary>
    public SeatNo seat_no;
}
