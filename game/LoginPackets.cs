/*
 * Login packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field-less request: the packet type alone asks for the login bonus state.
/// </summary>
public class LoginBonusGetRequestPacket : RequestPacket<LoginBonusGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.LOGIN_BONUS_GET; } }

    public LoginBonusGetRequestPacket()
    {
    }
}

public class LoginBonusGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.LOGIN_BONUS_GET; } }
    public DailyLoginBonusInfo dailyLoginBonusInfo;
    public TotalLoginBonusInfo totalLoginBonusInfo;

    /// <summary>
    /// The daily and total info have the same shape: a chain gain count and flags for whether the
    /// bonus was got and whether it was sent by mail.
    /// </summary>
    public class DailyLoginBonusInfo
    {
        public int chainGainCount;
        public bool isGetBonus;
        public bool isSendMailBonus;
    }

    public class TotalLoginBonusInfo
    {
        public int chainGainCount;
        public bool isGetBonus;
        public bool isSendMailBonus;
    }
}
