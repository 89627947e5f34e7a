/*
 * Hair packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the chosen hair type, hair color, skin color and face type together with the makeup stone
/// flag; the type parameter pairs it with HairSalonModifyResponse.
/// </summary>
public class HairSalonModifyRequest : RequestPacket<HairSalonModifyResponse>
{
    public override PacketType packetType { get { return PacketType.HAIR_SALON_MODIFY; } }
    public ushort hairType;
    public byte hairColor;
    public byte skinColor;
    public short faceType;
    public bool useMakeupStone;

    /// <summary>
    /// Being private, the parameterless constructor leaves the public constructor, which takes
    /// every field, as the only way to build a request.
    /// </summary>
    private HairSalonModifyRequest()
    {
    }

    public HairSalonModifyRequest(ushort hairType, byte hairColor, byte skinColor, short faceType, bool useMakeupStone)
    {
        this.hairType = hairType;
        this.hairColor = hairColor;
        this.skinColor = skinColor;
        this.faceType = faceType;
        this.useMakeupStone = useMakeupStone;
    }
}

public class HairSalonModifyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.HAIR_SALON_MODIFY; } }
    /// <summary>
    /// The server's result for the modify request.
    /// </summary>
    public ServerApiResult result;
}

public class HairSalonStartResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.HAIR_SALON_START; } }

    public class Lineup
    {
    }
}
