/*
 * OT packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answer to OTPvPGetNextBattleInfoRequestTeamOutside. Its battleInfoList holds BattleInfo entries,
/// a nested class declared here with no fields.
/// </summary>
public class OTPvPGetBattleInfoListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.OT_PVP_GET_BATTLE_INFO_LIST; } }
    public OTPvPGetBattleInfoListResponse.BattleInfo[] battleInfoList;

    public class BattleInfo
    {
    }
}

/// <summary>
/// Request for OT_PVP_GET_NEXT_BATTLE_INFO that names a team by tounNo and team_no. The answer's
/// info is a TournamentData.
/// </summary>
public class OTPvPGetNextBattleInfoRequest : RequestPacket<OTPvPGetNextBattleInfoResponse>
{
    public override PacketType packetType { get { return PacketType.OT_PVP_GET_NEXT_BATTLE_INFO; } }
    public int tounNo;
    public int team_no;

    private OTPvPGetNextBattleInfoRequest()
    {
    }

    /// <summary>
    /// tounNo comes first, then team_no. For example, (3, 40) stores tounNo 3 and team_no 40.
    /// </summary>
    public OTPvPGetNextBattleInfoRequest(int tounNo, int team_no)
    {
        this.tounNo = tounNo;
        this.team_no = team_no;
    }
}

public class OTPvPGetNextBattleInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.OT_PVP_GET_NEXT_BATTLE_INFO; } }
    public TournamentData info;
}

/// <summary>
/// Variant that sends only tounNo and no team. It is answered by the list response instead of a
/// single TournamentData.
/// </summary>
public class OTPvPGetNextBattleInfoRequestTeamOutside : RequestPacket<OTPvPGetBattleInfoListResponse>
{
    public override PacketType packetType { get { return PacketType.OT_PVP_GET_NEXT_BATTLE_INFO_REQUEST_TEAM_OUTSIDE; } }
    public int tounNo;

    private OTPvPGetNextBattleInfoRequestTeamOutside()
    {
    }

    public OTPvPGetNextBattleInfoRequestTeamOutside(int tounNo)
    {
        this.tounNo = tounNo;
    }
}
