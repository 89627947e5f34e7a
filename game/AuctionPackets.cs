/*
 * Auction packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the bids of a listing; the generic argument pairs it with AuctionBidListRespons, which
/// carries the same packetType.
/// </summary>
public class AuctionBidListRequest : RequestPacket<AuctionBidListRespons>
{
    public override PacketType packetType { get { return PacketType.AUCTION_BID_LIST; } }
    public int limit;
    public AuctionBidNo start_bid_no;
    public int target_item_no;
    public int ownQueryPlayerAttr;
    public int player_no;
    public AuctionDisplayNo display_no;

    /// <summary>
    /// Private, so code outside the class has to use the constructor that sets all six fields.
    /// </summary>
    private AuctionBidListRequest()
    {
    }

    /// <summary>
    /// Each argument is copied into the same-named field with no checks, so a limit of 0 or a
    /// negative value goes out exactly as given.
    /// </summary>
    public AuctionBidListRequest(int limit, AuctionBidNo start_bid_no, int target_item_no, int ownQueryPlayerAttr, int player_no, AuctionDisplayNo display_no)
    {
        this.limit = limit;
        this.start_bid_no = start_bid_no;
        this.target_item_no = target_item_no;
        this.ownQueryPlayerAttr = ownQueryPlayerAttr;
        this.player_no = player_no;
        this.display_no = display_no;
    }
}

/// <summary>
/// Answer to AuctionBidListRequest; infoS holds the bid entries.
/// </summary>
public class AuctionBidListRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUCTION_BID_LIST; } }
    public bool exist_repeat;
    public AuctionBidInfo[] infoS;
}

/// <summary>
/// Unlike most requests here, the parameterless constructor is public, and the three other
/// constructors each fill a different subset of fields; whatever a constructor skips keeps its
/// default (0, false or null).
/// </summary>
public class AuctionDisplayListRequest : RequestPacket<AuctionDisplayListRespons>
{
    public override PacketType packetType { get { return PacketType.AUCTION_DISPLAY_LIST; } }
    /// <summary>
    /// recnt_count and arg1 are set only by the first seven-argument constructor.
    /// </summary>
    public byte recnt_count;
    public byte arg1;
    public int order_start_index;
    public int min_money;
    public int max_money;
    public bool isIgnoreTicket;
    public bool isIgnorePasswordProduct;
    /// <summary>
    /// A byte, so a limit can only be 0 to 255.
    /// </summary>
    public byte limit;
    public int[] item_noS;
    public AuctionOrder order;
    /// <summary>
    /// arg11 and arg2 are set only by the nine-argument constructor.
    /// </summary>
    public ushort arg11;
    public ushort arg2;

    public AuctionDisplayListRequest()
    {
    }

    /// <summary>
    /// Leaves limit at 0 and item_noS and order at null.
    /// </summary>
    public AuctionDisplayListRequest(byte recnt_count, byte arg1, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
    {
        this.recnt_count = recnt_count;
        this.arg1 = arg1;
        this.order_start_index = order_start_index;
        this.min_money = min_money;
        this.max_money = max_money;
        this.isIgnoreTicket = isIgnoreTicket;
        this.isIgnorePasswordProduct = isIgnorePasswordProduct;
    }

    /// <summary>
    /// Leaves recnt_count, arg1, arg11 and arg2 at 0; item_noS is stored as given, so a null array
    /// stays null.
    /// </summary>
    public AuctionDisplayListRequest(byte limit, int[] item_noS, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
    {
        this.limit = limit;
        this.item_noS = item_noS;
        this.order = order;
        this.order_start_index = order_start_index;
        this.min_money = min_money;
        this.max_money = max_money;
        this.isIgnoreTicket = isIgnoreTicket;
        this.isIgnorePasswordProduct = isIgnorePasswordProduct;
    }

    /// <summary>
    /// Same as the item-number form, but it passes arg11 and arg2 instead of an item list, so
    /// item_noS stays null.
    /// </summary>
    public AuctionDisplayListRequest(byte limit, ushort arg11, ushort arg2, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct)
    {
        this.limit = limit;
        this.arg11 = arg11;
        this.arg2 = arg2;
        this.order = order;
        this.order_start_index = order_start_index;
        this.min_money = min_money;
        this.max_money = max_money;
        this.isIgnoreTicket = isIgnoreTicket;
        this.isIgnorePasswordProduct = isIgnorePasswordProduct;
    }
}

/// <summary>
/// Answer to AuctionDisplayListRequest; infoS holds one AuctionDisplayInfo per listed item.
/// </summary>
public class AuctionDisplayListRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUCTION_DISPLAY_LIST; } }
    public bool exist_repeat;
    public AuctionDisplayInfo[] infoS;
}

/// <summary>
/// Takes amount of a listing; to_garage and password are stored as given, and password may be null.
/// </summary>
public class AuctionDownloadRequest : RequestPacket<AuctionDownloadRespons>
{
    public override PacketType packetType { get { return PacketType.AUCTION_DOWNLOAD; } }
    public AuctionDisplayNo auction_display_no;
    public int amount;
    public bool to_garage;
    public string password;
    public long premiumticket_uid;

    private AuctionDownloadRequest()
    {
    }

    /// <summary>
    /// With this constructor premiumticket_uid stays 0.
    /// </summary>
    public AuctionDownloadRequest(AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password)
    {
        this.auction_display_no = auction_display_no;
        this.amount = amount;
        this.to_garage = to_garage;
        this.password = password;
    }

    public AuctionDownloadRequest(AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password, long premiumticket_uid)
    {
        this.auction_display_no = auction_display_no;
        this.amount = amount;
        this.to_garage = to_garage;
        this.password = password;
        this.premiumticket_uid = premiumticket_uid;
    }
}

/// <summary>
/// result holds the server's outcome; gain_money is the money gained.
/// </summary>
public class AuctionDownloadRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUCTION_DOWNLOAD; } }
    public int gain_money;
    public ServerApiResult result;
}

/// <summary>
/// Derives from the non-generic RequestPacket, so no response type is tied to it here.
/// </summary>
public class AuctionItemDetailRequest : RequestPacket
{
    public override PacketType packetType { get { return PacketType.AUCTION_ITEM_DETAIL; } }
    public long item_uid;

    private AuctionItemDetailRequest()
    {
    }

    public AuctionItemDetailRequest(long item_uid)
    {
        this.item_uid = item_uid;
    }
}

/// <summary>
/// The two constructors carry a premium reference in different fields: premium_uid is nullable and
/// set by the first, while premium_uid7 and is_premium_buyer are set by the second.
/// </summary>
public class AuctionUploadRequest : RequestPacket<AuctionUploadRespons>
{
    public override PacketType packetType { get { return PacketType.AUCTION_UPLOAD; } }
    public bool from_garage;
    public long item_uid;
    public int amount;
    public int unitprice;
    /// <summary>
    /// Nullable, so a request can leave out a guild or character limit rather than send 0.
    /// </summary>
    public int? limit_guild_no;
    public int? limit_chara_no;
    public string password;
    public long? premium_uid;
    public long premium_uid7;
    public bool is_premium_buyer;

    private AuctionUploadRequest()
    {
    }

    /// <summary>
    /// Leaves premium_uid7 at 0 and is_premium_buyer false.
    /// </summary>
    public AuctionUploadRequest(bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long? premium_uid)
    {
        this.from_garage = from_garage;
        this.item_uid = item_uid;
        this.amount = amount;
        this.unitprice = unitprice;
        this.limit_guild_no = limit_guild_no;
        this.limit_chara_no = limit_chara_no;
        this.password = password;
        this.premium_uid = premium_uid;
    }

    /// <summary>
    /// Leaves premium_uid null.
    /// </summary>
    public AuctionUploadRequest(bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long premium_uid7, bool is_premium_buyer)
    {
        this.from_garage = from_garage;
        this.item_uid = item_uid;
        this.amount = amount;
        this.unitprice = unitprice;
        this.limit_guild_no = limit_guild_no;
        this.limit_chara_no = limit_chara_no;
        this.password = password;
        this.premium_uid7 = premium_uid7;
        this.is_premium_buyer = is_premium_buyer;
    }
}

/// <summary>
/// Answer to AuctionUploadRequest; only the result is returned.
/// </summary>
public class AuctionUploadRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.AUCTION_UPLOAD; } }
    public ServerApiResult result;
}
