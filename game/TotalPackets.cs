/*
 * Total packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs with TotalPointRankingEventMakeRoomResponse through the generic argument; both report
/// TOTAL_POINT_RANKING_EVENT_MAKE_ROOM as their type.
/// </summary>
public class TotalPointRankingEventMakeRoomRequest : RequestPacket<TotalPointRankingEventMakeRoomResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_MAKE_ROOM; } }
    /// <summary>
    /// The eleven fields are filled only by the public constructor; the private one leaves the ints
    /// 0 and comment and password null.
    /// </summary>
    public int map_no;
    public int organize_type;
    public int timeLimit_sec;
    public int waitTime_sec;
    public string comment;
    public string password;
    public int room_id;
    /// <summary>
    /// Named maximum_jon as it stands, in both the field and the parameter.
    /// </summary>
    public int maximum_jon;
    /// <summary>
    /// The level bounds run max before min, in the fields and in the constructor's parameters
    /// alike.
    /// </summary>
    public int limit_lv_max;
    public int limit_lv_min;
    public int reincarnation_max;

    private TotalPointRankingEventMakeRoomRequest()
    {
    }

    /// <summary>
    /// Eight of the eleven arguments are ints taken by position, so swapping two of them (say
    /// timeLimit_sec and waitTime_sec, or the two level bounds) still compiles; each value lands in
    /// the field of the same name.
    /// </summary>
    public TotalPointRankingEventMakeRoomRequest(int map_no, int organize_type, int timeLimit_sec, int waitTime_sec, string comment, string password, int room_id, int maximum_jon, int limit_lv_max, int limit_lv_min, int reincarnation_max)
    {
        this.map_no = map_no;
        this.organize_type = organize_type;
        this.timeLimit_sec = timeLimit_sec;
        this.waitTime_sec = waitTime_sec;
        this.comment = comment;
        this.password = password;
        this.room_id = room_id;
        this.maximum_jon = maximum_jon;
        this.limit_lv_max = limit_lv_max;
        this.limit_lv_min = limit_lv_min;
        this.reincarnation_max = reincarnation_max;
    }
}

public class TotalPointRankingEventMakeRoomResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_MAKE_ROOM; } }
    /// <summary>
    /// Two results come back: result as a ServerApiResult and result_as_mapapi as a MapApiResult.
    /// </summary>
    public ServerApiResult result;
    public MapApiResult result_as_mapapi;
}

public class TotalPointRankingEventListRoomRequest : RequestPacket<TotalPointRankingEventListRoomResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_LIST_ROOM; } }
    /// <summary>
    /// serch_organize_type is spelled as it stands and is an int, so an enum value must be cast
    /// when building the request.
    /// </summary>
    public int serch_organize_type;

    private TotalPointRankingEventListRoomRequest()
    {
    }

    public TotalPointRankingEventListRoomRequest(int serch_organize_type)
    {
        this.serch_organize_type = serch_organize_type;
    }
}

public class TotalPointRankingEventListRoomResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_LIST_ROOM; } }
    /// <summary>
    /// A long uid comes with the room list; infoS holds PvpRoomInfo values, the same struct the
    /// tech battle room bar and detail menu display.
    /// </summary>
    public long reserve_map_uid;
    public PvpRoomInfo[] infoS;
}

public class TotalPointRankingEventDataInitRequest : RequestPacket<TotalPointRankingEventDataInitResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_DATA_INIT; } }

    /// <summary>
    /// Takes no arguments; the answer holds only a ServerApiResult.
    /// </summary>
    public TotalPointRankingEventDataInitRequest()
    {
    }
}

public class TotalPointRankingEventDataInitResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_DATA_INIT; } }
    public ServerApiResult result;
}

public class TotalPointRankingEventStatusGetRequest : RequestPacket<TotalPointRankingEventStatusGetResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_STATUS_GET; } }

    /// <summary>
    /// Takes no arguments; the answer carries the status.
    /// </summary>
    public TotalPointRankingEventStatusGetRequest()
    {
    }
}

public class TotalPointRankingEventStatusGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_STATUS_GET; } }
    public ServerApiResult result;
    /// <summary>
    /// Stamina arrives with its cap in the same answer, alongside event_id and the player's ranking
    /// point and rank.
    /// </summary>
    public int stamina;
    public int stamina_max;
    public int event_id;
    public int ranking_point;
    public int ranking_rank;
}

public class TotalPointRankingEventResultGetRequest : RequestPacket<TotalPointRankingEventResultGetResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_RESULT_GET; } }

    public TotalPointRankingEventResultGetRequest()
    {
    }
}

public class TotalPointRankingEventResultGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_RESULT_GET; } }
    public ServerApiResult result;
    /// <summary>
    /// info is a plain int here, not an object like the tech battle result's info.
    /// </summary>
    public int info;
}

public class TotalPointRankingEventRankingGetRequest : RequestPacket<TotalPointRankingEventRankingGetResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_RANKING_GET; } }
    public int startIndex;
    public int dataCount;

    private TotalPointRankingEventRankingGetRequest()
    {
    }

    /// <summary>
    /// Stores startIndex and dataCount as given; nothing here rejects negative values or a zero
    /// count.
    /// </summary>
    public TotalPointRankingEventRankingGetRequest(int startIndex, int dataCount)
    {
        this.startIndex = startIndex;
        this.dataCount = dataCount;
    }
}

public class TotalPointRankingEventRankingGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_RANKING_GET; } }
    public ServerApiResult result;
    /// <summary>
    /// dataS elements are TotalPointRankingEventRanking, which declares no members.
    /// </summary>
    public TotalPointRankingEventRanking[] dataS;
}

public class TotalPointRankingEventMyRankingDataGetRequest : RequestPacket<TotalPointRankingEventMyRankingDataGetResponse>
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_MY_RANKING_DATA_GET; } }
    public int dataRange;

    private TotalPointRankingEventMyRankingDataGetRequest()
    {
    }

    public TotalPointRankingEventMyRankingDataGetRequest(int dataRange)
    {
        // A single range value stored as given; unlike the full ranking request there is no start
        // index.
        this.dataRange = dataRange;
    }
}

public class TotalPointRankingEventMyRankingDataGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TOTAL_POINT_RANKING_EVENT_MY_RANKING_DATA_GET; } }
    public ServerApiResult result;
    /// <summary>
    /// Same shape as the full ranking answer: a result plus a TotalPointRankingEventRanking array.
    /// </summary>
    public TotalPointRankingEventRanking[] dataS;
}
