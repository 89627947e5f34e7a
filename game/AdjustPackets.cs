/*
 * Adjust packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdjustMoveRequestPacket : RequestPacket<AdjustMoveResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ADJUST_MOVE; } }
    public int skillNo;
    public float targetX;
    public float targetY;
    public float targetZ;
    public float x;
    public float y;
    public float z;
    public bool tgtPosSelected;

    /// <summary>
    /// The constructor is private, so outside the class all eight values have to be given together.
    /// </summary>
    private AdjustMoveRequestPacket()
    {
    }

    /// <summary>
    /// Stores the skill number, the target position, a second x, y, z position and the
    /// target-chosen flag, each exactly as given.
    /// </summary>
    public AdjustMoveRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
    {
        this.skillNo = skillNo;
        this.targetX = targetX;
        this.targetY = targetY;
        this.targetZ = targetZ;
        this.x = x;
        this.y = y;
        this.z = z;
        this.tgtPosSelected = tgtPosSelected;
    }
}

/// <summary>
/// Its packet type is PACKET_TYPE_ADJUSTMOVE, not the request's ADJUST_MOVE.
/// </summary>
public class AdjustMoveResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_ADJUSTMOVE; } }
    public SeatNo inSeatNumber;
    public int inSkillID;
    /// <summary>
    /// The positions come back as ints, while the request sent them as floats.
    /// </summary>
    public int inTargetX;
    public int inTargetY;
    public int inTargetZ;
    public int inX;
    public int inY;
    public int inZ;
    /// <summary>
    /// Besides echoing the skill and both positions, the answer also names a seat.
    /// </summary>
    public bool targetPostSelected;
}
