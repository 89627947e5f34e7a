/*
 * Mob packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for monster-book entries, with offset, ascending and limit copied as given. The answer
/// comes back as MobBookListGetResponse under the same MOB_BOOK_LIST_GET tag.
/// </summary>
public class MobBookListGetRequest : RequestPacket<MobBookListGetResponse>
{
    public override PacketType packetType { get { return PacketType.MOB_BOOK_LIST_GET; } }
    public int offset;
    public bool ascending;
    public int limit;

    private MobBookListGetRequest()
    {
    }

    public MobBookListGetRequest(int offset, bool ascending, int limit)
    {
        this.offset = offset;
        this.ascending = ascending;
        this.limit = limit;
    }
}

public class MobBookListGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MOB_BOOK_LIST_GET; } }
    public MobBookListGetResponse.MobBookListData data;
    public ServerApiResult result;

    /// <summary>
    /// Carries its own offset next to hasNext and the returned mobInfoS entries, each holding only
    /// a monster_id.
    /// </summary>
    public class MobBookListData
    {
        public bool hasNext;
        public MobBookListGetResponse.MobInfo[] mobInfoS;
        public int offset;
    }

    public class MobInfo
    {
        public int monster_id;
    }
}

/// <summary>
/// Tagged PACKET_TYPE_MOBINFO. hp_rate_100, level and teamType are nullable, so a reader checks
/// HasValue before using them, while the speeds and seat numbers always hold a value.
/// </summary>
public class MobInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_MOBINFO; } }
    public int WvwObjectId;
    public float attackSpeed;
    public float castSpeed;
    public int? hp_rate_100;
    public int inMonsterNumber;
    public SeatNo inSeatNumber;
    public int? level;
    public float moveSpeed;
    public SeatNo playerSummonerSeatNo;
    public GameConstants.TeamType? teamType;
}
