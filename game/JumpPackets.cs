/*
 * Jump packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the input axes inputH and inputV with a position x, y, z; the public constructor copies
/// them in that order.
/// </summary>
public class JumpRequestPacket : RequestPacket<JumpResponsePacket>
{
    public override PacketType packetType { get { return PacketType.JUMP; } }
    public float inputH;
    public float inputV;
    public float x;
    public float y;
    public float z;

    /// <summary>
    /// Private, so code outside this class must supply all five values.
    /// </summary>
    private JumpRequestPacket()
    {
    }

    public JumpRequestPacket(float inputH, float inputV, float x, float y, float z)
    {
        this.inputH = inputH;
        this.inputV = inputV;
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

/// <summary>
/// Answer carrying two input floats, a seat number and a position whose three coordinates are ints.
/// </summary>
public class JumpResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_JUMP; } }
    public float inInputH;
    public float inInputV;
    public SeatNo inSeatNumber;
    public int inX;
    public int inY;
    public int inZ;
}
