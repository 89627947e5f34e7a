/*
 * Official packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Request for OFFICIAL_PVP_REC_APP_ANS with tounNo. It is answered by OPvPRecAppResponse, whose
/// info is an OfficialPvPAppRecData.
/// </summary>
public class OfficialPvPRecAppAnsRequest : RequestPacket<OPvPRecAppResponse>
{
    public override PacketType packetType { get { return PacketType.OFFICIAL_PVP_REC_APP_ANS; } }
    public int tounNo;

    private OfficialPvPRecAppAnsRequest()
    {
    }

    public OfficialPvPRecAppAnsRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

/// <summary>
/// Request for OFFICIAL_PVP_RECRUIT_ON_OFF. It carries no on/off value, only tounNo.
/// </summary>
public class OfficialPvPRecruitOnOffRequestPacket : RequestPacket<OffisialPvPRecuitFlgOnOffResponse>
{
    public override PacketType packetType { get { return PacketType.OFFICIAL_PVP_RECRUIT_ON_OFF; } }
    public int tounNo;

    private OfficialPvPRecruitOnOffRequestPacket()
    {
    }

    public OfficialPvPRecruitOnOffRequestPacket(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

/// <summary>
/// Request for OFFICIAL_PVP_TEAM_ENTRY. It is answered by OffisialPvPMakeTeamResponse.
/// </summary>
public class OfficialPvPTeamEntryRequestPacket : RequestPacket<OffisialPvPMakeTeamResponse>
{
    public override PacketType packetType { get { return PacketType.OFFICIAL_PVP_TEAM_ENTRY; } }
    public string name;
    public int tounNo;

    private OfficialPvPTeamEntryRequestPacket()
    {
    }

    /// <summary>
    /// The team name comes first, then tounNo. A null name is stored unchanged.
    /// </summary>
    public OfficialPvPTeamEntryRequestPacket(string name, int tounNo)
    {
        this.name = name;
        this.tounNo = tounNo;
    }
}
