/*
 * Challenge packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries no fields of its own, only its packet type; the answer comes back as
/// ChallengeDungeonClearListResponsePacket, the type named in RequestPacket.
/// </summary>
public class ChallengeDungeonClearListRequest : RequestPacket<ChallengeDungeonClearListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_DUNGEON_CLEAR_LIST; } }

    public ChallengeDungeonClearListRequest()
    {
    }
}

public class ChallengeDungeonClearListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_DUNGEON_CLEAR_LIST; } }
    public DungeonClearInfo[] infoS;
}

public class ChallengeItemExpertRequest : RequestPacket<ChallengeItemExpertResponse>
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_EXPERT; } }
    /// <summary>
    /// A long uid of one item instance, the same kind of value ChallengeDungeonJudgeWindow keeps in
    /// m_ItemUid.
    /// </summary>
    public long cost_item_uid;

    /// <summary>
    /// The private parameterless constructor leaves outside code only the constructor below, which
    /// always sets cost_item_uid.
    /// </summary>
    private ChallengeItemExpertRequest()
    {
    }

    public ChallengeItemExpertRequest(long cost_item_uid)
    {
        this.cost_item_uid = cost_item_uid;
    }
}

public class ChallengeItemExpertResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_EXPERT; } }
    /// <summary>
    /// ChallengeDungeonJudgeWindow answers Yes only when the result it gets back is OK; any other
    /// value counts as Cancel.
    /// </summary>
    public ServerApiResult result;
}

public class ChallengeItemGainRequest : RequestPacket<ChallengeItemGainResponse>
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_GAIN; } }
    public int floor_id;
    public bool to_garage;
    public CatalogItemInfo request_item;
    /// <summary>
    /// amount is a short, so a count above 32767 cannot be sent in one request.
    /// </summary>
    public short amount;

    private ChallengeItemGainRequest()
    {
    }

    /// <summary>
    /// Every field is set from its argument as given; nothing is checked or changed here.
    /// </summary>
    public ChallengeItemGainRequest(int floor_id, bool to_garage, CatalogItemInfo request_item, short amount)
    {
        this.floor_id = floor_id;
        this.to_garage = to_garage;
        this.request_item = request_item;
        this.amount = amount;
    }
}

public class ChallengeItemGainResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_GAIN; } }
    public ServerApiResult result;
}

public class ChallengeItemListRequest : RequestPacket<ChallengeItemListResponse>
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_LIST; } }
    public int floor_id;

    private ChallengeItemListRequest()
    {
    }

    public ChallengeItemListRequest(int floor_id)
    {
        this.floor_id = floor_id;
    }
}

public class ChallengeItemListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_LIST; } }
    public ChallengeItemListResponse.BoxInfo[] infoS;

    /// <summary>
    /// BoxInfo is a struct, so copying an entry out of infoS and changing it leaves the array entry
    /// as it was.
    /// </summary>
    public struct BoxInfo
    {
        public int floor_id;
        public bool is_opened;
        public bool is_readied;
        public CatalogItemInfo[] itemS;
    }
}

public class ChallengeItemPayRequest : RequestPacket<ChallengeItemPayResponse>
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_PAY; } }
    public int floor_id;

    private ChallengeItemPayRequest()
    {
    }

    /// <summary>
    /// Only the floor is sent; the server's verdict comes back in ChallengeItemPayResponse.result.
    /// </summary>
    public ChallengeItemPayRequest(int floor_id)
    {
        this.floor_id = floor_id;
    }
}

public class ChallengeItemPayResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHALLENGE_ITEM_PAY; } }
    public ServerApiResult result;
}
