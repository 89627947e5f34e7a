/*
 * Everyday packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the daily-login counters; the request carries no fields.
/// </summary>
public class EverydayLoginGetInfoRequest : RequestPacket<EverydayLoginGetInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EVERYDAY_LOGIN_GET_INFO; } }

    public EverydayLoginGetInfoRequest()
    {
    }
}

public class EverydayLoginGetInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EVERYDAY_LOGIN_GET_INFO; } }
    public int chain_total_gain_count;
    public int chain_total_login_count;
    /// <summary>
    /// These two totals are nullable, so a missing value stays null instead of becoming zero,
    /// unlike the chain counts.
    /// </summary>
    public int? total_login_count;
    public int? total_login_gain_count;
}

/// <summary>
/// A notice from the server with a packet type of its own, carrying only the chain's total gain
/// count.
/// </summary>
public class EverydayLoginNotifyResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY; } }
    public int chain_total_gain_count;
}
