/*
 * Push packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for a push notification with a title and message for the guild given by guild_id; the
/// generic argument names the packet that answers it.
/// </summary>
public class PushNotificationGuildMessageRequestPacket : RequestPacket<PushNotificationGuildMessageResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_GUILD_MESSAGE; } }
    public string message;
    public int guild_id;
    public string title;

    /// <summary>
    /// Private, so outside code builds these request packets only with the constructor that sets
    /// every field; the same holds for each request below.
    /// </summary>
    private PushNotificationGuildMessageRequestPacket()
    {
    }

    public PushNotificationGuildMessageRequestPacket(string message, int guild_id, string title)
    {
        this.message = message;
        this.guild_id = guild_id;
        this.title = title;
    }
}

/// <summary>
/// Carries no fields; the guild message request names it as its response, and both share
/// PUSH_NOTIFICATION_GUILD_MESSAGE.
/// </summary>
public class PushNotificationGuildMessageResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_GUILD_MESSAGE; } }
}

public class PushNotificationMessageRequestPacket : RequestPacket<PushNotificationMessageResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_MESSAGE; } }
    public string message;
    /// <summary>
    /// The characters to notify; the constructor stores the caller's array itself, so later changes
    /// to that array show here.
    /// </summary>
    public int[] character_ids;
    public string title;

    private PushNotificationMessageRequestPacket()
    {
    }

    public PushNotificationMessageRequestPacket(string message, int[] character_ids, string title)
    {
        this.message = message;
        this.character_ids = character_ids;
        this.title = title;
    }
}

public class PushNotificationMessageResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_MESSAGE; } }
}

public class PushNotificationModeRequestPacket : RequestPacket<PushNotificationModeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_MODE; } }
    /// <summary>
    /// The receive mode as a short; the setup request sends one as well.
    /// </summary>
    public short recvMode;

    private PushNotificationModeRequestPacket()
    {
    }

    /// <summary>
    /// recvMode is stored as given; no range is checked here.
    /// </summary>
    public PushNotificationModeRequestPacket(short recvMode)
    {
        this.recvMode = recvMode;
    }
}

public class PushNotificationModeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_MODE; } }
}

public class PushNotificationSetupRequestPacket : RequestPacket<PushNotificationSetupResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_SETUP; } }
    /// <summary>
    /// Token sent together with the receive mode in one setup request.
    /// </summary>
    public string token;
    public short recvMode;

    private PushNotificationSetupRequestPacket()
    {
    }

    public PushNotificationSetupRequestPacket(string token, short recvMode)
    {
        this.token = token;
        this.recvMode = recvMode;
    }
}

/// <summary>
/// Like each response here, carries nothing beyond its packet type, which matches its request's.
/// </summary>
public class PushNotificationSetupResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PUSH_NOTIFICATION_SETUP; } }
}
