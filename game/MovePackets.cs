/*
 * Move packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends position and rotation as six separate floats. The matching MoveDetailResponsePacket is
/// tagged PACKET_TYPE_MOVE_DETAIL, not MOVE_DETAIL, and returns them as nullable Vector3 values.
/// </summary>
public class MoveDetailRequestPacket : RequestPacket<MoveDetailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MOVE_DETAIL; } }
    public float x;
    public float y;
    public float z;
    public float rotationX;
    public float rotationY;
    public float rotationZ;

    private MoveDetailRequestPacket()
    {
    }

    public MoveDetailRequestPacket(float x, float y, float z, float rotationX, float rotationY, float rotationZ)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.rotationX = rotationX;
        this.rotationY = rotationY;
        this.rotationZ = rotationZ;
    }
}

public class MoveDetailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOVE_DETAIL; } }
    /// <summary>
    /// Both vectors are nullable, so a reader checks HasValue before use.
    /// </summary>
    public Vector3? inPos;
    public Vector3? inRot;
    public SeatNo inSeatNumber;
}

public class MoveDirResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOVE_DIR_Y; } }
    /// <summary>
    /// force_prefer and ignore_range appear on MoveDir, MoveLight and MovePosShort, but not on
    /// MovePosResponsePacket.
    /// </summary>
    public bool force_prefer;
    public bool ignore_range;
    /// <summary>
    /// Rotation here is an int, unlike the float rotations the detail request sends.
    /// </summary>
    public int inRotY;
    public SeatNo inSeatNumber;
}

public class MoveLightResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOVE_LIGHT; } }
    public bool force_prefer;
    public bool ignore_range;
    public Vector3? inPos;
    public int inRotX;
    public int inRotY;
    public SeatNo inSeatNumber;
}

public class MovePosResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOVE_POS; } }
    public SeatNo inSeatNumber;
    public Vector3? pos;
}

/// <summary>
/// Same fields as MovePosResponsePacket plus the two flags, under the PACKET_TYPE_MOVE_POS_SHORT
/// tag.
/// </summary>
public class MovePosShortResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOVE_POS_SHORT; } }
    public bool force_prefer;
    public bool ignore_range;
    public SeatNo inSeatNumber;
    public Vector3? pos;
}

/// <summary>
/// Carries the crew seat as a SeatNo but the mob seat as a plain int. Its inPos is a non-nullable
/// Vector3, unlike the other move responses.
/// </summary>
public class MoveWvWWeaponResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON; } }
    public SeatNo crewSeatNumber;
    public Vector3 inPos;
    public int inRotX;
    public int inRotY;
    public int mobSeatNumber;
}
