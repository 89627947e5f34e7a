/*
 * Quest packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries no fields beyond the packet type, and the type argument ties it to
/// QuestAcceptListResponse, the answer it expects.
/// </summary>
public class QuestAcceptListRequest : RequestPacket<QuestAcceptListResponse>
{
    public override PacketType packetType { get { return PacketType.QUEST_ACCEPT_LIST; } }

    public QuestAcceptListRequest()
    {
    }
}

public class QuestAcceptListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.QUEST_ACCEPT_LIST; } }
    /// <summary>
    /// Readers treat a null infoS as an empty list, and QuestManager.LoadTask also drops it unless
    /// result equals ServerApiResult.OK.
    /// </summary>
    public QuestAcceptInfo[] infoS;
    public ServerApiResult result;
}

public class QuestCheckResponsePacket : ResponsePacket
{
    /// <summary>
    /// Declares only its packet type and the nested result enum, whose single member is completed.
    /// </summary>
    public override PacketType packetType { get { return PacketType.QUEST_CHECK; } }

    public enum QuestCheckResult
    {
        completed,
    }
}

/// <summary>
/// Like the accept-list request, it sends nothing but its type and expects QuestClearListResponse.
/// </summary>
public class QuestClearListRequest : RequestPacket<QuestClearListResponse>
{
    public override PacketType packetType { get { return PacketType.QUEST_CLEAR_LIST; } }

    public QuestClearListRequest()
    {
    }
}

public class QuestClearListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.QUEST_CLEAR_LIST; } }
    /// <summary>
    /// Each entry's quest_id becomes one cleared quest number, both in QuestManager and in the
    /// category menu's filter.
    /// </summary>
    public QuestClearInfo[] infoS;
    public ServerApiResult result;
}

public class QuestClearReserveRequest : RequestPacket<QuestClearReserveResponse>
{
    public override PacketType packetType { get { return PacketType.QUEST_CLEAR_RESERVE; } }
    public int _quest_id;

    /// <summary>
    /// Because this constructor is private, other code can build the request only through the
    /// constructor that takes the quest id.
    /// </summary>
    private QuestClearReserveRequest()
    {
    }

    public QuestClearReserveRequest(int _quest_id)
    {
        this._quest_id = _quest_id;
    }
}

public class QuestClearReserveResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.QUEST_CLEAR_RESERVE; } }
}

public class QuestFinishRequest : RequestPacket<QuestFinishResponse>
{
    public override PacketType packetType { get { return PacketType.QUEST_FINISH; } }
    public int _quest_id;
    /// <summary>
    /// Unique ids of the items handed in, the same long[] shape as
    /// QuestTargetItemSelectMenu.FinishItemSelectUniqueID, where empty slots hold 0.
    /// </summary>
    public long[] _finishItemSelect;
    public bool _useOpenItem;
    public int campaignId;

    private QuestFinishRequest()
    {
    }

    public QuestFinishRequest(int _quest_id, long[] _finishItemSelect, bool _useOpenItem, int campaignId)
    {
        this._quest_id = _quest_id;
        this._finishItemSelect = _finishItemSelect;
        this._useOpenItem = _useOpenItem;
        this.campaignId = campaignId;
    }
}

public class QuestFinishResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.QUEST_FINISH; } }
    public ServerApiResult result;
    /// <summary>
    /// The reward fields of the finished quest, held in a QuestRewardInfo.
    /// </summary>
    public QuestRewardInfo rewardInfo;
}

public class QuestRandomAutoAcceptRequest : RequestPacket<QuestRandomAutoAcceptResponse>
{
    public override PacketType packetType { get { return PacketType.QUEST_RANDOM_AUTO_ACCEPT; } }
    public int trigger_quest_id;
    public bool cache_update;

    private QuestRandomAutoAcceptRequest()
    {
    }

    /// <summary>
    /// Both arguments are stored in public fields, and those fields are all this request carries
    /// besides its type.
    /// </summary>
    public QuestRandomAutoAcceptRequest(int trigger_quest_id, bool cache_update)
    {
        this.trigger_quest_id = trigger_quest_id;
        this.cache_update = cache_update;
    }
}

public class QuestRandomAutoAcceptResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.QUEST_RANDOM_AUTO_ACCEPT; } }
}

public class QuestWorldItemSendRequest : RequestPacket<QuestWorldItemSendResponse>
{
    public override PacketType packetType { get { return PacketType.QUEST_WORLD_ITEM_SEND; } }
    public int _quest_id;
    public QuestUtilInfo.WorldItemSendInfo[] _sendInfo;

    private QuestWorldItemSendRequest()
    {
    }

    /// <summary>
    /// The array reference is stored as given, so the request shares the caller's array rather than
    /// holding its own.
    /// </summary>
    public QuestWorldItemSendRequest(int _quest_id, QuestUtilInfo.WorldItemSendInfo[] _sendInfo)
    {
        this._quest_id = _quest_id;
        this._sendInfo = _sendInfo;
    }
}

/// <summary>
/// Has no fields of its own, like the clear-reserve and random auto-accept responses.
/// </summary>
public class QuestWorldItemSendResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.QUEST_WORLD_ITEM_SEND; } }
}
