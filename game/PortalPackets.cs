/*
 * Portal packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries a spawn position as three whole-number coordinates, unlike the touch request below,
/// which sends floats.
/// </summary>
public class PortalSpawnResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_PORTAL_SPAWN; } }
    public int inX;
    public int inY;
    public int inZ;
}

public class PortalTouchRequestPacket : RequestPacket
{
    public override PacketType packetType { get { return PacketType.PORTAL_TOUCH; } }
    public float x;
    public float y;
    public float z;
    public int dungeonType;
    public int dungeonEntranceNo;

    /// <summary>
    /// Being private, this constructor leaves the two below as the only way for outside code to
    /// build the packet.
    /// </summary>
    private PortalTouchRequestPacket()
    {
    }

    /// <summary>
    /// Sends only the position; dungeonType and dungeonEntranceNo keep their default of 0.
    /// </summary>
    public PortalTouchRequestPacket(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public PortalTouchRequestPacket(float x, float y, float z, int dungeonType, int dungeonEntranceNo)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.dungeonType = dungeonType;
        this.dungeonEntranceNo = dungeonEntranceNo;
    }
}

/// <summary>
/// Has no fields of its own; its type is PACKET_TYPE_PORTALTOUCH, not the request's PORTAL_TOUCH.
/// </summary>
public class PortalTouchResposePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_PORTALTOUCH; } }
}
