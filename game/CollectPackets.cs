/*
 * Collect packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the server to analyse one item, given by its long uid.
/// </summary>
public class CollectBookAnalyzeRequest : RequestPacket<CollectBookAnalyzeResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_ANALYZE; } }
    public long target_item_uid;

    private CollectBookAnalyzeRequest()
    {
    }

    public CollectBookAnalyzeRequest(long target_item_uid)
    {
        this.target_item_uid = target_item_uid;
    }
}

public class CollectBookAnalyzeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_ANALYZE; } }
    public CollectBookAnalyzeResponse.Info info;

    public class Info
    {
    }
}

/// <summary>
/// Requests a page of a character's registered book items. list_start and limit mark the page, and
/// limit is a byte, so a page holds at most 255. CollectBookMenuManager's refresh passes 0 and
/// byte.MaxValue in that order to CommonApi.CollectBookGetDisplayList.
/// </summary>
public class CollectBookDisplayListRequest : RequestPacket<CollectBookDisplayListResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_DISPLAY_LIST; } }
    public int target_character_id;
    public int list_start;
    public byte limit;

    private CollectBookDisplayListRequest()
    {
    }

    public CollectBookDisplayListRequest(int target_character_id, int list_start, byte limit)
    {
        this.target_character_id = target_character_id;
        this.list_start = list_start;
        this.limit = limit;
    }
}

public class CollectBookDisplayListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_DISPLAY_LIST; } }
    /// <summary>
    /// CollectBookMenuManager copies only item_no from these into a HashSet, so a repeated number
    /// counts once in TotalCompItemNum. When its callback gets null, the previous set stays as it
    /// was.
    /// </summary>
    public CollectBookDisplayListResponse.CollectBookItemInfo[] infoS;

    public class CollectBookItemInfo
    {
        public int item_no;
    }
}

/// <summary>
/// The same request fields as the full list, under a packet type of its own.
/// </summary>
public class CollectBookDisplayListShortRequest : RequestPacket<CollectBookDisplayListShortResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_DISPLAY_LIST_SHORT; } }
    public int target_character_id;
    public int list_start;
    public byte limit;

    private CollectBookDisplayListShortRequest()
    {
    }

    public CollectBookDisplayListShortRequest(int target_character_id, int list_start, byte limit)
    {
        this.target_character_id = target_character_id;
        this.list_start = list_start;
        this.limit = limit;
    }
}

public class CollectBookDisplayListShortResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_DISPLAY_LIST_SHORT; } }
    public CollectBookDisplayListShortResponse.CollectBookItemInfo[] infoS;

    public class CollectBookItemInfo
    {
    }
}

/// <summary>
/// Asks for the item_id registered for a paper uid; the answer returns item_id together with
/// result.
/// </summary>
public class CollectBookGetPaperResisteredIdRequest : RequestPacket<CollectBookGetPaperResisteredIdResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_GET_PAPER_RESISTERED_ID; } }
    public long registered_paper_uid;

    private CollectBookGetPaperResisteredIdRequest()
    {
    }

    public CollectBookGetPaperResisteredIdRequest(long registered_paper_uid)
    {
        this.registered_paper_uid = registered_paper_uid;
    }
}

public class CollectBookGetPaperResisteredIdResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_GET_PAPER_RESISTERED_ID; } }
    public int item_id;
    public ServerApiResult result;
}

/// <summary>
/// Asks for the book permission of a character given by number.
/// </summary>
public class CollectBookPermissionGetRequest : RequestPacket<CollectBookPermissionGetResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_PERMISSION_GET; } }
    public int target_character_id;

    private CollectBookPermissionGetRequest()
    {
    }

    public CollectBookPermissionGetRequest(int target_character_id)
    {
        this.target_character_id = target_character_id;
    }
}

public class CollectBookPermissionGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_PERMISSION_GET; } }
    public CollectBookPermissionGetResponse.AccessPermission info;
    public ServerApiResult result;

    /// <summary>
    /// No values are given, so CLOSE is 0, FRIEND_ONLY is 1 and OPEN is 2. An unset field of this
    /// type reads as CLOSE.
    /// </summary>
    public enum AccessPermission
    {
        CLOSE,
        FRIEND_ONLY,
        OPEN,
    }
}

/// <summary>
/// Reuses the get response's enum, so a permission that was read back can be sent unchanged.
/// </summary>
public class CollectBookPermissionSetRequest : RequestPacket<CollectBookPermissionSetResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_PERMISSION_SET; } }
    public CollectBookPermissionGetResponse.AccessPermission permission;

    private CollectBookPermissionSetRequest()
    {
    }

    public CollectBookPermissionSetRequest(CollectBookPermissionGetResponse.AccessPermission permission)
    {
        this.permission = permission;
    }
}

public class CollectBookPermissionSetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_PERMISSION_SET; } }
    public ServerApiResult result;
}

/// <summary>
/// Registers a paper (a long uid) against an item number (an int, like item_no elsewhere). The
/// answer carries only result.
/// </summary>
public class CollectBookRegisterPaperRequest : RequestPacket<CollectBookRegisterPaperResponse>
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_REGISTER_PAPER; } }
    public long paper_uid;
    public int target_item_id;

    private CollectBookRegisterPaperRequest()
    {
    }

    public CollectBookRegisterPaperRequest(long paper_uid, int target_item_id)
    {
        this.paper_uid = paper_uid;
        this.target_item_id = target_item_id;
    }
}

public class CollectBookRegisterPaperResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.COLLECT_BOOK_REGISTER_PAPER; } }
    public ServerApiResult result;
}
