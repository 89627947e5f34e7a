/*
 * Mobfield packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tagged PACKET_TYPE_MOBFIELDCHANGE, a different tag from the MOBFIELD_* ones the requests below
/// use.
/// </summary>
public class MobfieldChangeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOBFIELDCHANGE; } }
    /// <summary>Whether the character's tutorial is complete (the login reads it).</summary>
    public bool isCompleteTutorial;
}

/// <summary>
/// Sends only force_entrance. The reply, MobfieldDeadReturnResponse, shares the
/// MOBFIELD_DEAD_RETURN tag and carries just a ServerApiResult.
/// </summary>
public class MobfieldDeadReturnRequest : RequestPacket<MobfieldDeadReturnResponse>
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_DEAD_RETURN; } }
    public bool force_entrance;

    private MobfieldDeadReturnRequest()
    {
    }

    public MobfieldDeadReturnRequest(bool force_entrance)
    {
        this.force_entrance = force_entrance;
    }
}

public class MobfieldDeadReturnResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_DEAD_RETURN; } }
    public ServerApiResult result;
}

/// <summary>
/// Answer to MobfieldInRequest, which sends no fields, so everything about the entry (field and
/// geometry numbers, mob ids, seat and position) comes from this side.
/// </summary>
public class MobfieldInResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_IN; } }
    public int inFieldGeometryNumber;
    public int inFieldNumber;
    public int[] mob_idS;
    /// <summary>The entering character's own seat in the field, and where it stands.</summary>
    public SeatNo inSeatNumber;
    public Vector3 inPos;
}

/// <summary>
/// Asks about one field_no. The reply, MobfieldInfoRespons, returns an infoS array of MobfieldInfo,
/// each with its own channel, connection_status_percent and field_no.
/// </summary>
public class MobfieldInfoRequest : RequestPacket<MobfieldInfoRespons>
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_INFO; } }
    public int field_no;

    private MobfieldInfoRequest()
    {
    }

    public MobfieldInfoRequest(int field_no)
    {
        this.field_no = field_no;
    }
}

public class MobfieldInfoRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_INFO; } }
    public MobfieldInfo[] infoS;
}

/// <summary>
/// Takes no fields. Its tag is MOBFIELD_OUT, while MobfieldOutResponse is tagged
/// PACKET_TYPE_MOBFIELDOUT and carries a seatId.
/// </summary>
public class MobfieldOutRequest : RequestPacket<MobfieldOutResponse>
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_OUT; } }

    public MobfieldOutRequest()
    {
    }
}

public class MobfieldOutResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOBFIELDOUT; } }
    public SeatNo seatId;
}

/// <summary>
/// Has no fields, so the public constructor is its only setup.
/// </summary>
public class MobfieldInRequest : RequestPacket<MobfieldInResponse>
{
    public override PacketType packetType { get { return PacketType.MOBFIELD_IN; } }

    public MobfieldInRequest()
    {
    }
}
