/*
 * Trap packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrapInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_TRAP_KBN; } }
    public TrapInfo[] trapInfoS;

    /// <summary>A trap set on the field: the skill it fires, whose it is, when it started and where it stands.</summary>
    public struct TrapInfo
    {
        public int skill_id;
        public int trap_uid;
        public GameConstants.TeamType owner_teamType;
        public SeatNo owner_seatId;
        public float invokeStartTime;
        public bool ownerTargetPostSelected;
        public Vector3 position;
    }
}
