/*
 * Auth packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AuthRequest : RequestPacket<AuthResponse>
{
    public override PacketType packetType { get { return PacketType.AUTH; } }
    public string unique_id;
    public string token;
    public string proxyWebSiteCode;

    private AuthRequest()
    {
    }

    public AuthRequest(AccountInfo accinfo, string proxyWebSiteCode)
    {
        this.unique_id = accinfo.unique_id;
        this.token = Convert.ToString(accinfo.token);
        this.proxyWebSiteCode = proxyWebSiteCode;
    }
}

public class AuthResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUTH; } }
    public bool gmFlag;
    public int inResult;
    /// <summary>When the account agreed to the terms of service; empty if it has not.</summary>
    public string termAgreeTime;
}

public class AuthSmsUpdateRequest : RequestPacket<AuthSmsUpdateResponse>
{
    public override PacketType packetType { get { return PacketType.AUTH_SMS_UPDATE; } }
    public bool isChange;

    private AuthSmsUpdateRequest()
    {
    }

    public AuthSmsUpdateRequest(bool isChange)
    {
        this.isChange = isChange;
    }
}

public class AuthSmsUpdateResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUTH_SMS_UPDATE; } }
    public ServerApiResult result;
}
