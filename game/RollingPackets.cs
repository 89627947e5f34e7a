/*
 * Rolling packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a position (x, y, z) and rotation as floats; the response returns position and rotation as
/// ints together with a seat number.
/// </summary>
public class RollingRequestPacket : RequestPacket<RollingResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ROLLING; } }
    public float rotationX;
    public float rotationY;
    public float rotationZ;
    public float x;
    public float y;
    public float z;

    /// <summary>
    /// Private, so all six floats must be given through the public constructor.
    /// </summary>
    private RollingRequestPacket()
    {
    }

    public RollingRequestPacket(float rotationX, float rotationY, float rotationZ, float x, float y, float z)
    {
        this.rotationX = rotationX;
        this.rotationY = rotationY;
        this.rotationZ = rotationZ;
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

public class RollingResponsePacket : ResponsePacket
{
    /// <summary>
    /// This type value, PACKET_TYPE_ROLLING, is not the request's ROLLING, so the two are not
    /// linked by one shared PacketType value.
    /// </summary>
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_ROLLING; } }
    public int inRotationX;
    public int inRotationY;
    public int inRotationZ;
    public SeatNo inSeatNumber;
    public int inX;
    public int inY;
    public int inZ;
}
