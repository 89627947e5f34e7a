/*
 * Set packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a profile message; arg0 is nullable, so a request can go with or without that number.
/// </summary>
public class SetCharacterProfileRequest : RequestPacket<SetCharacterProfileRespons>
{
    public override PacketType packetType { get { return PacketType.SET_CHARACTER_PROFILE; } }
    public int? arg0;
    public string message;

    private SetCharacterProfileRequest()
    {
    }

    public SetCharacterProfileRequest(int? arg0, string message)
    {
        this.arg0 = arg0;
        this.message = message;
    }
}

/// <summary>
/// Answers with result alone; nothing of the saved profile comes back.
/// </summary>
public class SetCharacterProfileRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SET_CHARACTER_PROFILE; } }
    public ServerApiResult result;
}

/// <summary>
/// Each request carries both party flags, so changing one means sending the current value of the
/// other with it.
/// </summary>
public class SetPartySettingRequest : RequestPacket<SetPartySettingRespons>
{
    public override PacketType packetType { get { return PacketType.SET_PARTY_SETTING; } }
    public bool isShareExp;
    public bool isLevelSync;

    private SetPartySettingRequest()
    {
    }

    public SetPartySettingRequest(bool isShareExp, bool isLevelSync)
    {
        this.isShareExp = isShareExp;
        this.isLevelSync = isLevelSync;
    }
}

public class SetPartySettingRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SET_PARTY_SETTING; } }
    public ServerApiResult result;
}
