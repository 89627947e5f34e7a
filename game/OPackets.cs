/*
 * O packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Request for O_GVG_GET_AFF_TABLE, keyed only by tounNo. Its type argument pairs it with
/// OGvGGetAffTableResponse, whose info carries final_flg and possTimes.
/// </summary>
public class OGvGGetAffTableRequest : RequestPacket<OGvGGetAffTableResponse>
{
    public override PacketType packetType { get { return PacketType.O_GVG_GET_AFF_TABLE; } }
    public int tounNo;

    /// <summary>
    /// The parameterless constructor is private, so code outside the class has to pass tounNo. An
    /// instance made through it keeps tounNo at 0.
    /// </summary>
    private OGvGGetAffTableRequest()
    {
    }

    public OGvGGetAffTableRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OGvGGetAffTableResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_GVG_GET_AFF_TABLE; } }
    public OGvGGetAffTableData info;
}

/// <summary>
/// Request for O_GVG_GET_GUILD with only tounNo. The answer's info is a single OfficialPvpTeamdata,
/// while the friend team and call-for-job answers give arrays of it.
/// </summary>
public class OGvGGetGuildRequest : RequestPacket<OGvGGetGuildResponse>
{
    public override PacketType packetType { get { return PacketType.O_GVG_GET_GUILD; } }
    public int tounNo;

    private OGvGGetGuildRequest()
    {
    }

    public OGvGGetGuildRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OGvGGetGuildResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_GVG_GET_GUILD; } }
    public OfficialPvpTeamdata info;
}

/// <summary>
/// Request for O_GVG_MAKE. The answer holds only a ServerApiResult and no data about what was made.
/// </summary>
public class OGvGMakeRequest : RequestPacket<OGvGMakeResponse>
{
    public override PacketType packetType { get { return PacketType.O_GVG_MAKE; } }
    public int tounNo;

    private OGvGMakeRequest()
    {
    }

    public OGvGMakeRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OGvGMakeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_GVG_MAKE; } }
    public ServerApiResult result;
}

/// <summary>
/// Request for O_PVP_ANS_APP_RESULT_SEND. It is answered by OPvPAppResSendResponse, a response
/// declared with packetType O_PVP_APP_RES_SEND.
/// </summary>
public class OPvPAnsAppResultSendRequest : RequestPacket<OPvPAppResSendResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_ANS_APP_RESULT_SEND; } }
    public int charNo;
    public int res;
    public int tounNo;

    private OPvPAnsAppResultSendRequest()
    {
    }

    /// <summary>
    /// Arguments go in the order charNo, res, tounNo. For example, (12, 1, 3) sets charNo 12, res 1
    /// and tounNo 3.
    /// </summary>
    public OPvPAnsAppResultSendRequest(int charNo, int res, int tounNo)
    {
        this.charNo = charNo;
        this.res = res;
        this.tounNo = tounNo;
    }
}

/// <summary>
/// Request for O_PVP_APP carrying teamNo and tounNo. The answer is only a ServerApiResult.
/// </summary>
public class OPvPAppRequest : RequestPacket<OPvPAppResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_APP; } }
    public int teamNo;
    public int tounNo;

    private OPvPAppRequest()
    {
    }

    /// <summary>
    /// Takes teamNo before tounNo, the reverse of OPvPGetTeamInfoRequest and OPvPTeamMemberRequest,
    /// which take tounNo first.
    /// </summary>
    public OPvPAppRequest(int teamNo, int tounNo)
    {
        this.teamNo = teamNo;
        this.tounNo = tounNo;
    }
}

public class OPvPAppResSendResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_APP_RES_SEND; } }
    public ServerApiResult result;
}

public class OPvPAppResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_APP; } }
    public ServerApiResult result;
}

/// <summary>
/// Request for O_PVP_FINAL_FIRST with only tounNo. Its answer is a ServerApiResult.
/// </summary>
public class OPvPFinalFirstRequest : RequestPacket<OPvPFinalFirstResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_FINAL_FIRST; } }
    public int tounNo;

    private OPvPFinalFirstRequest()
    {
    }

    public OPvPFinalFirstRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OPvPFinalFirstResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_FINAL_FIRST; } }
    public ServerApiResult result;
}

/// <summary>
/// Request for O_PVP_FORCED_SECESSION. The team is named by teamName and the character by both
/// char_no and charName, alongside tounNo.
/// </summary>
public class OPvPForcedSecessionRequest : RequestPacket<OPvPForcedSecessionResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_FORCED_SECESSION; } }
    public string teamName;
    public int char_no;
    public string charName;
    public int tounNo;

    private OPvPForcedSecessionRequest()
    {
    }

    /// <summary>
    /// Each argument is copied to the field of the same name without checks, so null names are
    /// stored as given.
    /// </summary>
    public OPvPForcedSecessionRequest(string teamName, int char_no, string charName, int tounNo)
    {
        this.teamName = teamName;
        this.char_no = char_no;
        this.charName = charName;
        this.tounNo = tounNo;
    }
}

public class OPvPForcedSecessionResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_FORCED_SECESSION; } }
    public ServerApiResult result;
}

/// <summary>
/// Request for O_PVP_FRIEND_TEAM_INFO. The answer's infoS is an array of OfficialPvpTeamdata.
/// </summary>
public class OPvPFriendTeamInfoRequest : RequestPacket<OPvPFriendTeamInfoResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_FRIEND_TEAM_INFO; } }
    public int tounNo;

    private OPvPFriendTeamInfoRequest()
    {
    }

    public OPvPFriendTeamInfoRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OPvPFriendTeamInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_FRIEND_TEAM_INFO; } }
    public OfficialPvpTeamdata[] infoS;
}

/// <summary>
/// Request for O_PVP_GET_AFF_TABLE, the same shape as the GvG table request, but answered with
/// OPvPGetAffTableData.
/// </summary>
public class OPvPGetAffTableRequest : RequestPacket<OPvPGetAffTableResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_GET_AFF_TABLE; } }
    public int tounNo;

    private OPvPGetAffTableRequest()
    {
    }

    public OPvPGetAffTableRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OPvPGetAffTableResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_GET_AFF_TABLE; } }
    public OPvPGetAffTableData info;
}

/// <summary>
/// Request for O_PVP_GET_APP_LIST. Its answer, OPvPappListResponse, is declared with packetType
/// O_PVPAPP_LIST and holds OfficialPvpAppData entries.
/// </summary>
public class OPvPGetAppListRequest : RequestPacket<OPvPappListResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_GET_APP_LIST; } }
    public int tounNo;

    private OPvPGetAppListRequest()
    {
    }

    public OPvPGetAppListRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

public class OPvPGetCallForJobListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_GET_CALL_FOR_JOB_LIST; } }
    public OfficialPvpTeamdata[] infoS;
}

/// <summary>
/// Request for O_PVP_GET_CALL_FOR_JOB. It is answered by OPvPGetCallForJobListResponse, declared
/// with O_PVP_GET_CALL_FOR_JOB_LIST, whose infoS holds OfficialPvpTeamdata.
/// </summary>
public class OPvPGetCallForJobRequest : RequestPacket<OPvPGetCallForJobListResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_GET_CALL_FOR_JOB; } }
    public int tounNo;

    private OPvPGetCallForJobRequest()
    {
    }

    public OPvPGetCallForJobRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }
}

/// <summary>
/// Request for O_PVP_GET_TEAM_INFO that names a team by tounNo and teamNo. It is answered by
/// OffisialPvPGetTeaminfoResponse.
/// </summary>
public class OPvPGetTeamInfoRequest : RequestPacket<OffisialPvPGetTeaminfoResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_GET_TEAM_INFO; } }
    public int tounNo;
    public int teamNo;

    private OPvPGetTeamInfoRequest()
    {
    }

    /// <summary>
    /// tounNo comes first, then teamNo. For example, (3, 40) asks for team 40 under tounNo 3.
    /// </summary>
    public OPvPGetTeamInfoRequest(int tounNo, int teamNo)
    {
        this.tounNo = tounNo;
        this.teamNo = teamNo;
    }
}

public class OPvPRecAppResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_REC_APP; } }
    public OfficialPvPAppRecData info;
}

/// <summary>
/// Request for O_PVP_SECESSION. It names the team by teamName only and has no character fields,
/// unlike the forced variant.
/// </summary>
public class OPvPSecessionRequest : RequestPacket<OPvPSecessionResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_SECESSION; } }
    public string teamName;
    public int tounNo;

    private OPvPSecessionRequest()
    {
    }

    public OPvPSecessionRequest(string teamName, int tounNo)
    {
        this.teamName = teamName;
        this.tounNo = tounNo;
    }
}

public class OPvPSecessionResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_SECESSION; } }
    public ServerApiResult result;
}

public class OPvPTeamMemberInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVP_TEAM_MEMBER_INFO; } }
    public OfficialPvPteamMemberData[] infoS;
}

/// <summary>
/// Request for O_PVP_TEAM_MEMBER. It is answered by OPvPTeamMemberInfoResponse
/// (O_PVP_TEAM_MEMBER_INFO), which holds OfficialPvPteamMemberData entries.
/// </summary>
public class OPvPTeamMemberRequest : RequestPacket<OPvPTeamMemberInfoResponse>
{
    public override PacketType packetType { get { return PacketType.O_PVP_TEAM_MEMBER; } }
    public int tounNo;
    public int teamNo;

    private OPvPTeamMemberRequest()
    {
    }

    /// <summary>
    /// Sets only tounNo, so teamNo stays at its default of 0. For example, new
    /// OPvPTeamMemberRequest(3) carries tounNo 3 and teamNo 0.
    /// </summary>
    public OPvPTeamMemberRequest(int tounNo)
    {
        this.tounNo = tounNo;
    }

    /// <summary>
    /// Sets both fields. This is the form to use for sending a nonzero teamNo.
    /// </summary>
    public OPvPTeamMemberRequest(int tounNo, int teamNo)
    {
        this.tounNo = tounNo;
        this.teamNo = teamNo;
    }
}

public class OPvPappListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.O_PVPAPP_LIST; } }
    public OfficialPvpAppData[] infoS;
}
