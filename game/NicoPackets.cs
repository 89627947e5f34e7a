/*
 * Nico packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NicoTeamGetTeamDetailRequest : RequestPacket<NicoTeamGetTeamDetailResponse>
{
    public override PacketType packetType { get { return PacketType.NICO_TEAM_GET_TEAM_DETAIL; } }

    public NicoTeamGetTeamDetailRequest()
    {
    }
}

public class NicoTeamGetTeamDetailResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.NICO_TEAM_GET_TEAM_DETAIL; } }
}

public class NicoTeamGetTeamScoreResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE; } }
    public int InfoS;
    public int RestStartTime;
    public int RestTime;
}
