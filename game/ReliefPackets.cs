/*
 * Relief packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No request class in this file names it as its response, and it has no fields, so its PacketType
/// is all it brings.
/// </summary>
public class ReliefForcedMoveMapNoticeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_REFILE_FORCED_MOVE_MAP; } }
}

/// <summary>
/// Sends no values; the answer lists entries in ReliefListResponsePacket.infoS.
/// </summary>
public class ReliefListRequestPacket : RequestPacket<ReliefListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.RELIEF_LIST; } }

    public ReliefListRequestPacket()
    {
    }
}

public class ReliefListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.RELIEF_LIST; } }
    public ReliefListResponsePacket.ReliefInfo[] infoS;

    /// <summary>
    /// Each entry holds the four values a ReliefMoveMapRequestPacket takes (crossFieldNo,
    /// baseFieldNo, portNo, room_uid), plus join counts, quest number and a character number.
    /// </summary>
    public class ReliefInfo
    {
        public int baseFieldNo;
        public int createCharacterNo;
        public int crossFieldNo;
        public int currentJoin;
        public int maxJoin;
        public int portNo;
        public int questNo;
        public long room_uid;
    }
}

/// <summary>
/// Its four fields have the same names as ReliefInfo's, so a list entry's values can be passed
/// straight to the constructor to move to that room.
/// </summary>
public class ReliefMoveMapRequestPacket : RequestPacket<ReliefMoveMapResponsePacket>
{
    public override PacketType packetType { get { return PacketType.RELIEF_MOVE_MAP; } }
    public int crossFieldNo;
    public int baseFieldNo;
    public int portNo;
    public long room_uid;

    /// <summary>
    /// Private, so the request can be built only through the constructor that sets all four values.
    /// </summary>
    private ReliefMoveMapRequestPacket()
    {
    }

    public ReliefMoveMapRequestPacket(int crossFieldNo, int baseFieldNo, int portNo, long room_uid)
    {
        this.crossFieldNo = crossFieldNo;
        this.baseFieldNo = baseFieldNo;
        this.portNo = portNo;
        this.room_uid = room_uid;
    }
}

public class ReliefMoveMapResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.RELIEF_MOVE_MAP; } }
    /// <summary>
    /// Only the outcome comes back; no new location is part of the answer.
    /// </summary>
    public ServerApiResult result;
}

/// <summary>
/// Names a room by its long uid with a bool switch; the matching response declares no fields, so no
/// result code comes back.
/// </summary>
public class ReliefSetingsRequestPacket : RequestPacket<ReliefSetingsResponsePacket>
{
    public override PacketType packetType { get { return PacketType.RELIEF_SETINGS; } }
    public long roomUid;
    public bool relief;

    private ReliefSetingsRequestPacket()
    {
    }

    /// <summary>
    /// Both values are stored as given, with no check on roomUid.
    /// </summary>
    public ReliefSetingsRequestPacket(long roomUid, bool relief)
    {
        this.roomUid = roomUid;
        this.relief = relief;
    }
}

public class ReliefSetingsResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.RELIEF_SETINGS; } }
}
