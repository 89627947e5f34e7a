/*
 * Offisial packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OffisialPvPGetTeaminfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.OFFISIAL_PVP_GET_TEAMINFO; } }
    public OfficialPvpTeamdata infoS;
}

public class OffisialPvPMakeTeamResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.OFFISIAL_PVP_MAKE_TEAM; } }
    public ServerApiResult result;
}

public class OffisialPvPRecuitFlgOnOffResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.OFFISIAL_PVP_RECUIT_FLG_ON_OFF; } }
    public ServerApiResult result;
}
