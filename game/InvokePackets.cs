/*
 * Invoke packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill request with a skill number, a target point (targetX, targetY, targetZ), a second point
/// (x, y, z) and whether a target position was chosen.
/// </summary>
public class InvokeSkillRequestPacket : RequestPacket<InvokeSkillResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVOKE_SKILL; } }
    public int skillNo;
    public float targetX;
    public float targetY;
    public float targetZ;
    public float x;
    public float y;
    public float z;
    public bool tgtPosSelected;

    /// <summary>
    /// Private, so every field has to come through the full constructor.
    /// </summary>
    private InvokeSkillRequestPacket()
    {
    }

    /// <summary>
    /// Parameters come in the same order as the fields, so a call reads target point, then the
    /// second point, then the flag.
    /// </summary>
    public InvokeSkillRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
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

public class InvokeSkillResponsePacket : ResponsePacket
{
    /// <summary>
    /// Reports PACKET_TYPE_INVOKESKILL, a different PacketType member from the request's
    /// INVOKE_SKILL.
    /// </summary>
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_INVOKESKILL; } }
    /// <summary>
    /// Nullable; null when the answer carries no adjustment.
    /// </summary>
    public SkillAdjustStatus? adjust;
    public Vector3 inPos;
    public SeatNo inSeatNumber;
    public int inSkillID;
    public Target inTarget;

    /// <summary>
    /// Nested in this response, so it is a distinct type from the Target of the direction response
    /// even though both hold the same three floats.
    /// </summary>
    public class Target
    {
        public float x;
        public float y;
        public float z;
    }
}

public class InvokeSkillWithDirectionRequestPacket : RequestPacket<InvokeSkillWithDirectionResponsePacket>
{
    public override PacketType packetType { get { return PacketType.INVOKE_SKILL_WITH_DIRECTION; } }
    public int skillNo;
    public float targetX;
    public float targetY;
    public float targetZ;
    public float x;
    public float y;
    public float z;
    public bool tgtPosSelected;
    public float directionX;
    public float directionY;
    public float directionZ;

    private InvokeSkillWithDirectionRequestPacket()
    {
    }

    /// <summary>
    /// Same first eight parameters as the plain skill request, then the three direction floats.
    /// </summary>
    public InvokeSkillWithDirectionRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected, float directionX, float directionY, float directionZ)
    {
        this.skillNo = skillNo;
        this.targetX = targetX;
        this.targetY = targetY;
        this.targetZ = targetZ;
        this.x = x;
        this.y = y;
        this.z = z;
        this.tgtPosSelected = tgtPosSelected;
        this.directionX = directionX;
        this.directionY = directionY;
        this.directionZ = directionZ;
    }
}

public class InvokeSkillWithDirectionResponsePacket : ResponsePacket
{
    /// <summary>
    /// Reports PACKET_TYPE_INVOKESKILL_WITH_DIRECTION rather than the request's
    /// INVOKE_SKILL_WITH_DIRECTION.
    /// </summary>
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION; } }
    public SkillAdjustStatus? adjust;
    /// <summary>
    /// Comes back as one Vector3, while the request sent the direction as three separate floats.
    /// </summary>
    public Vector3 direction;
    public Vector3 inPos;
    public SeatNo inSeatNumber;
    public int inSkillID;
    public Target inTarget;
    /// <summary>
    /// Answer's counterpart of the request's tgtPosSelected flag.
    /// </summary>
    public bool targetPostSelected;

    public class Target
    {
        public float x;
        public float y;
        public float z;
    }
}
