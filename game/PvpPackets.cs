/*
 * Pvp packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The answer type of PvpReserveCancelRequest; result holds the server's ServerApiResult for the
/// cancel.
/// </summary>
public class PvpCancelResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_CANCEL; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends only its packet type. Its answer, PvpCountResultResponse, declares no fields of its own
/// either.
/// </summary>
public class PvpCountResultRequest : RequestPacket<PvpCountResultResponse>
{
    public override PacketType packetType { get { return PacketType.PVP_COUNT_RESULT; } }

    public PvpCountResultRequest()
    {
    }
}

public class PvpCountResultResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_COUNT_RESULT; } }
}

/// <summary>
/// Carries no data either. Its answer, PvpForceStartResponsePacket, brings back a ServerApiResult
/// in result.
/// </summary>
public class PvpForceStartRequest : RequestPacket<PvpForceStartResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_FORCE_START; } }

    public PvpForceStartRequest()
    {
    }
}

public class PvpForceStartResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_FORCE_START; } }
    public ServerApiResult result;
}

/// <summary>
/// Asks for the room list. Its answer type is PvpListRoomResponsePacket, whose packet type is
/// PVP_LIST_ROOM rather than PVP_LIST.
/// </summary>
public class PvpListRequest : RequestPacket<PvpListRoomResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_LIST; } }
    public int serch_organize_type;
    public PvpRoomMode pvpRoomMode;
    public bool is_inspection;
    public int touNo;
    public PvRuleElement.TeamType search_teamType;
    public bool is_count_mode;

    /// <summary>
    /// Being private, this constructor forces callers to use one of the three overloads below, and
    /// each of those sets is_inspection, serch_organize_type and pvpRoomMode.
    /// </summary>
    private PvpListRequest()
    {
    }

    public PvpListRequest(bool is_inspection, int serch_organize_type, PvpRoomMode pvpRoomMode)
    {
        this.is_inspection = is_inspection;
        this.serch_organize_type = serch_organize_type;
        this.pvpRoomMode = pvpRoomMode;
    }

    /// <summary>
    /// Only this overload sets touNo; the other two leave it 0.
    /// </summary>
    public PvpListRequest(bool is_inspection, int serch_organize_type, PvpRoomMode pvpRoomMode, int touNo)
    {
        this.is_inspection = is_inspection;
        this.serch_organize_type = serch_organize_type;
        this.pvpRoomMode = pvpRoomMode;
        this.touNo = touNo;
    }

    /// <summary>
    /// Only this overload sets search_teamType and is_count_mode. Through the others they stay
    /// TeamType.ALL (the enum's value 0) and false, so a search for eALL or for count-mode rooms
    /// has to come through here.
    /// </summary>
    public PvpListRequest(bool is_inspection, int serch_organize_type, PvpRoomMode pvpRoomMode, PvRuleElement.TeamType search_teamType, bool is_count_mode)
    {
        this.is_inspection = is_inspection;
        this.serch_organize_type = serch_organize_type;
        this.pvpRoomMode = pvpRoomMode;
        this.search_teamType = search_teamType;
        this.is_count_mode = is_count_mode;
    }
}

/// <summary>
/// infoS holds the listed rooms as PvpRoomInfo entries. reserve_map_uid is a long, the same type as
/// PvpRoomInfo.room_uid.
/// </summary>
public class PvpListRoomResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_LIST_ROOM; } }
    public PvpRoomInfo[] infoS;
    public long reserve_map_uid;
}

/// <summary>
/// Asks the server to make a room. Six overloads fill different subsets of these fields, and every
/// field an overload skips keeps its default (0, false, null, or the enum's value 0). So the
/// overload chosen decides what the server receives.
/// </summary>
public class PvpMakeRoomRequest : RequestPacket<PvpMakeRoomResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_MAKE_ROOM; } }
    public int map_no;
    public int maximum_jon;
    public int timeLimit_sec;
    public int waitTime_sec;
    public string comment;
    public string password;
    /// <summary>
    /// rule and fieldVsRule are separate fields of one type. The overload taking fieldVsRule and
    /// arg7 fills those two and leaves rule and rule_option at their defaults. The three-argument
    /// overload sets neither pair, and the remaining overloads set rule and rule_option only.
    /// </summary>
    public FieldVsRule rule;
    public int rule_option;
    public PvpRoomMode pvpRoomMode;
    public int mission_no;
    public int limit_lv_min;
    public int limit_lv_max;
    public int campaignId;
    public FieldVsRule fieldVsRule;
    public int arg7;
    public bool arg12;
    public PvRuleElement.TeamType teamType;
    public bool arg14;
    public bool partyOnly;
    public bool isGuildOnly;
    public int limit_rein_min;
    public int limit_rein_max;
    public string arg17;
    public bool save_mensuration;
    public int arg19;
    public bool inspection_ok;
    public bool countMode;
    public string roomName;
    public bool arg18;
    public int arg13;
    public int arg15;
    public int arg16;

    /// <summary>
    /// Being private, this constructor means every outside caller passes at least map_no,
    /// pvpRoomMode and mission_no.
    /// </summary>
    private PvpMakeRoomRequest()
    {
    }

    public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, PvpRoomMode pvpRoomMode, int mission_no, int limit_lv_min, int limit_lv_max)
    {
        this.map_no = map_no;
        this.maximum_jon = maximum_jon;
        this.timeLimit_sec = timeLimit_sec;
        this.waitTime_sec = waitTime_sec;
        this.comment = comment;
        this.password = password;
        this.rule = rule;
        this.rule_option = rule_option;
        this.pvpRoomMode = pvpRoomMode;
        this.mission_no = mission_no;
        this.limit_lv_min = limit_lv_min;
        this.limit_lv_max = limit_lv_max;
    }

    /// <summary>
    /// Sets the same twelve values as the overload above, plus campaignId.
    /// </summary>
    public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, PvpRoomMode pvpRoomMode, int mission_no, int limit_lv_min, int limit_lv_max, int campaignId)
    {
        this.map_no = map_no;
        this.maximum_jon = maximum_jon;
        this.timeLimit_sec = timeLimit_sec;
        this.waitTime_sec = waitTime_sec;
        this.comment = comment;
        this.password = password;
        this.rule = rule;
        this.rule_option = rule_option;
        this.pvpRoomMode = pvpRoomMode;
        this.mission_no = mission_no;
        this.limit_lv_min = limit_lv_min;
        this.limit_lv_max = limit_lv_max;
        this.campaignId = campaignId;
    }

    /// <summary>
    /// Adds team type, party and guild flags, limit_rein_min, limit_rein_max and campaignId to the
    /// common values. It writes fieldVsRule and arg7 in the places where other overloads write rule
    /// and rule_option.
    /// </summary>
    public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule fieldVsRule, int arg7, PvpRoomMode pvpRoomMode, int mission_no, int limit_lv_min, int limit_lv_max, bool arg12, PvRuleElement.TeamType teamType, bool arg14, bool partyOnly, bool isGuildOnly, int limit_rein_min, int limit_rein_max, int campaignId)
    {
        this.map_no = map_no;
        this.maximum_jon = maximum_jon;
        this.timeLimit_sec = timeLimit_sec;
        this.waitTime_sec = waitTime_sec;
        this.comment = comment;
        this.password = password;
        this.fieldVsRule = fieldVsRule;
        this.arg7 = arg7;
        this.pvpRoomMode = pvpRoomMode;
        this.mission_no = mission_no;
        this.limit_lv_min = limit_lv_min;
        this.limit_lv_max = limit_lv_max;
        this.arg12 = arg12;
        this.teamType = teamType;
        this.arg14 = arg14;
        this.partyOnly = partyOnly;
        this.isGuildOnly = isGuildOnly;
        this.limit_rein_min = limit_rein_min;
        this.limit_rein_max = limit_rein_max;
        this.campaignId = campaignId;
    }

    /// <summary>
    /// Besides the twelve common values, this overload sets inspection_ok, teamType, countMode, the
    /// limit_rein pair, roomName, save_mensuration and arg19. It leaves campaignId at 0.
    /// </summary>
    public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, PvpRoomMode pvpRoomMode, int mission_no, int limit_lv_min, int limit_lv_max, bool inspection_ok, PvRuleElement.TeamType teamType, bool countMode, int limit_rein_min, int limit_rein_max, string roomName, bool save_mensuration, int arg19)
    {
        this.map_no = map_no;
        this.maximum_jon = maximum_jon;
        this.timeLimit_sec = timeLimit_sec;
        this.waitTime_sec = waitTime_sec;
        this.comment = comment;
        this.password = password;
        this.rule = rule;
        this.rule_option = rule_option;
        this.pvpRoomMode = pvpRoomMode;
        this.mission_no = mission_no;
        this.limit_lv_min = limit_lv_min;
        this.limit_lv_max = limit_lv_max;
        this.inspection_ok = inspection_ok;
        this.teamType = teamType;
        this.countMode = countMode;
        this.limit_rein_min = limit_rein_min;
        this.limit_rein_max = limit_rein_max;
        this.roomName = roomName;
        this.save_mensuration = save_mensuration;
        this.arg19 = arg19;
    }

    /// <summary>
    /// Stores tournament_no in mission_no. Its parameter list differs from the overload above only
    /// in the 14th place: int arg13 against TeamType teamType. A literal 0 there converts to both,
    /// and C# picks this overload as the exact int match, so the 0 lands in arg13 and teamType
    /// stays at its default.
    /// </summary>
    public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, PvpRoomMode pvpRoomMode, int tournament_no, int limit_lv_min, int limit_lv_max, bool arg12, int arg13, bool arg14, int arg15, int arg16, string arg17, bool arg18, int arg19)
    {
        this.map_no = map_no;
        this.maximum_jon = maximum_jon;
        this.timeLimit_sec = timeLimit_sec;
        this.waitTime_sec = waitTime_sec;
        this.comment = comment;
        this.password = password;
        this.rule = rule;
        this.rule_option = rule_option;
        this.pvpRoomMode = pvpRoomMode;
        this.mission_no = tournament_no;
        this.limit_lv_min = limit_lv_min;
        this.limit_lv_max = limit_lv_max;
        this.arg12 = arg12;
        this.arg13 = arg13;
        this.arg14 = arg14;
        this.arg15 = arg15;
        this.arg16 = arg16;
        this.arg17 = arg17;
        this.arg18 = arg18;
        this.arg19 = arg19;
    }

    /// <summary>
    /// Sets only map_no, pvpRoomMode and mission_no. Times, limits and counts stay 0, and comment,
    /// password and roomName stay null.
    /// </summary>
    public PvpMakeRoomRequest(int map_no, PvpRoomMode pvpRoomMode, int mission_no)
    {
        this.map_no = map_no;
        this.pvpRoomMode = pvpRoomMode;
        this.mission_no = mission_no;
    }
}

/// <summary>
/// Two verdicts come back: result as a ServerApiResult and result_as_mapapi as a MapApiResult.
/// </summary>
public class PvpMakeRoomResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_MAKE_ROOM; } }
    public ServerApiResult result;
    public MapApiResult result_as_mapapi;
}

/// <summary>
/// A notice from the server. type holds one PvpNotifyType value, and its default of 0 reads as
/// Cancel.
/// </summary>
public class PvpNotifyResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_PVP_NOTIFY; } }
    public PvpNotifyType type;
}

/// <summary>
/// Because the parameterless constructor is private, callers must supply room_uid, the room the
/// cancel applies to.
/// </summary>
public class PvpReserveCancelRequest : RequestPacket<PvpCancelResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_RESERVE_CANCEL; } }
    public long room_uid;

    private PvpReserveCancelRequest()
    {
    }

    public PvpReserveCancelRequest(long room_uid)
    {
        this.room_uid = room_uid;
    }
}

/// <summary>
/// Sends room_uid. It is answered by PvpReserveResponsePacket, which carries result and
/// deplicateEntryCharacterNo.
/// </summary>
public class PvpReserveRequest : RequestPacket<PvpReserveResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_RESERVE; } }
    public long room_uid;

    private PvpReserveRequest()
    {
    }

    public PvpReserveRequest(long room_uid)
    {
        this.room_uid = room_uid;
    }
}

public class PvpReserveResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_RESERVE; } }
    public int deplicateEntryCharacterNo;
    public ServerApiResult result;
}

public class PvpRoomDetailRequest : RequestPacket<PvpRoomDetailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_ROOM_DETAIL; } }
    public long room_uid;

    private PvpRoomDetailRequest()
    {
    }

    public PvpRoomDetailRequest(long room_uid)
    {
        this.room_uid = room_uid;
    }
}

/// <summary>
/// info is a nullable struct. Readers must check HasValue before Value, which throws
/// InvalidOperationException when it is empty.
/// </summary>
public class PvpRoomDetailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_ROOM_DETAIL; } }
    public PvpRoomDetailInfo? info;
}

/// <summary>
/// Has no fields, so the request itself names no room. The answer lists players in infoS.
/// </summary>
public class PvpRoomPlayerDetailRequest : RequestPacket<PvpRoomPlayerDetailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_ROOM_PLAYER_DETAIL; } }

    public PvpRoomPlayerDetailRequest()
    {
    }
}

public class PvpRoomPlayerDetailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_ROOM_PLAYER_DETAIL; } }
    public PvpRoomPalyerInfo[] infoS;
}

/// <summary>
/// Every public constructor takes corse. The longer ones add touNo, featureNo and lastWeek in that
/// order, and any value not passed stays 0 or false.
/// </summary>
public class PvpTotalRankingRequest : RequestPacket<PvpTotalRankingResponsePacket>
{
    public override PacketType packetType { get { return PacketType.PVP_TOTAL_RANKING; } }
    public PvpTotalRankingCorse corse;
    public int touNo;
    public int featureNo;
    public bool lastWeek;

    private PvpTotalRankingRequest()
    {
    }

    public PvpTotalRankingRequest(PvpTotalRankingCorse corse)
    {
        this.corse = corse;
    }

    public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNo)
    {
        this.corse = corse;
        this.touNo = touNo;
    }

    public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNo, int featureNo)
    {
        this.corse = corse;
        this.touNo = touNo;
        this.featureNo = featureNo;
    }

    public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNo, int featureNo, bool lastWeek)
    {
        this.corse = corse;
        this.touNo = touNo;
        this.featureNo = featureNo;
        this.lastWeek = lastWeek;
    }
}

/// <summary>
/// infoS holds the ranked players as PvpTotalRanking entries.
/// </summary>
public class PvpTotalRankingResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PVP_TOTAL_RANKING; } }
    public PvpTotalRanking[] infoS;
}
