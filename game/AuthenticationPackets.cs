/*
 * Authentication packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a cookie string, paired with AuthenticationCookieResponse through the generic argument.
/// </summary>
public class AuthenticationCookieRequest : RequestPacket<AuthenticationCookieResponse>
{
    public override PacketType packetType { get { return PacketType.AUTHENTICATION_COOKIE; } }
    public string cookie;

    private AuthenticationCookieRequest()
    {
    }

    public AuthenticationCookieRequest(string cookie)
    {
        this.cookie = cookie;
    }
}

public class AuthenticationCookieResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUTHENTICATION_COOKIE; } }
    /// <summary>
    /// info is of the nested AuthenticationCookieInfo type, which declares no fields.
    /// </summary>
    public AuthenticationCookieResponse.AuthenticationCookieInfo info;

    public class AuthenticationCookieInfo
    {
    }
}

/// <summary>
/// Carries no fields; its public constructor is the only way to build it, and only its packetType
/// is set.
/// </summary>
public class AuthenticationSeedRequest : RequestPacket<AuthenticationSeedResponse>
{
    public override PacketType packetType { get { return PacketType.AUTHENTICATION_SEED; } }

    public AuthenticationSeedRequest()
    {
    }
}

public class AuthenticationSeedResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUTHENTICATION_SEED; } }
    /// <summary>
    /// info is of the nested AuthenticationSeedInfo type, which declares no fields.
    /// </summary>
    public AuthenticationSeedResponse.AuthenticationSeedInfo info;

    public class AuthenticationSeedInfo
    {
    }
}
