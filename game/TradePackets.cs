/*
 * Trade packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paired with TradeDownloadResponse through the base class's type argument; both report
/// PacketType.TRADE_DOWNLOAD, and the public constructor sets every field.
/// </summary>
public class TradeDownloadRequest : RequestPacket<TradeDownloadResponse>
{
    public override PacketType packetType { get { return PacketType.TRADE_DOWNLOAD; } }
    public long display_no;
    public long exchange_display_no;
    public bool to_garage;

    /// <summary>
    /// Private, so code outside the class has to use the constructor that sets every field.
    /// </summary>
    private TradeDownloadRequest()
    {
    }

    public TradeDownloadRequest(long display_no, long exchange_display_no, bool to_garage)
    {
        this.display_no = display_no;
        this.exchange_display_no = exchange_display_no;
        // to_garage is sent as given; TradeUploadRequest has a from_garage flag of its own.
        this.to_garage = to_garage;
    }
}

public class TradeDownloadResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TRADE_DOWNLOAD; } }
    /// <summary>
    /// The server's result for this request; the packet carries nothing else.
    /// </summary>
    public ServerApiResult result;
}

/// <summary>
/// Carries the same two display numbers as TradeDownloadRequest, without the garage flag, and is
/// answered by TradeExchangeResponse.
/// </summary>
public class TradeExchangeRequest : RequestPacket<TradeExchangeResponse>
{
    public override PacketType packetType { get { return PacketType.TRADE_EXCHANGE; } }
    public long display_no;
    public long exchange_display_no;

    private TradeExchangeRequest()
    {
    }

    public TradeExchangeRequest(long display_no, long exchange_display_no)
    {
        this.display_no = display_no;
        this.exchange_display_no = exchange_display_no;
    }
}

public class TradeExchangeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TRADE_EXCHANGE; } }
    public ServerApiResult result;
}

public class TradeListRequest : RequestPacket<TradeListResponse>
{
    public override PacketType packetType { get { return PacketType.TRADE_LIST; } }
    public int arg0;
    public int arg1;
    public TradeListRequest.ListType type;
    public long[] option_display_noS;

    private TradeListRequest()
    {
    }

    /// <summary>
    /// option_display_noS is stored as passed, not copied, so later changes the caller makes to
    /// that array show in the packet.
    /// </summary>
    public TradeListRequest(int arg0, int arg1, TradeListRequest.ListType type, long[] option_display_noS)
    {
        this.arg0 = arg0;
        this.arg1 = arg1;
        this.type = type;
        this.option_display_noS = option_display_noS;
    }

    public class ListType
    {
    }
}

public class TradeListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TRADE_LIST; } }
    public bool exist_repeat;
    /// <summary>
    /// One entry per display; TradePartnerContentWindow.Create reads money and itemS of one entry
    /// and adds no item rows when itemS is null.
    /// </summary>
    public TradeListResponse.TradeDisplayInfo[] infoS;

    /// <summary>
    /// A struct, so copying an entry copies its fields, while its arrays stay shared between the
    /// copies.
    /// </summary>
    public struct TradeDisplayInfo
    {
        public int commission_amount;
        public long display_no;
        public long exchange_display_no;
        public MinimumItemInfo[] itemS;
        public int money;
        public bool[] used_premium_flgS;
        public int owner_player_no;
        public string owner_name;
    }
}

public class TradeUploadRequest : RequestPacket<TradeUploadResponse>
{
    public override PacketType packetType { get { return PacketType.TRADE_UPLOAD; } }
    public long target_display_no;
    public int limit_player_no;
    public bool from_garage;
    public int pay_money;
    public MinimumItemInfo[] pay_itemS;
    public long[] pay_premium_uidS;

    private TradeUploadRequest()
    {
    }

    /// <summary>
    /// pay_itemS and pay_premium_uidS are stored as passed; the arrays are not copied.
    /// </summary>
    public TradeUploadRequest(long target_display_no, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS)
    {
        this.target_display_no = target_display_no;
        this.limit_player_no = limit_player_no;
        this.from_garage = from_garage;
        this.pay_money = pay_money;
        this.pay_itemS = pay_itemS;
        this.pay_premium_uidS = pay_premium_uidS;
    }
}

public class TradeUploadResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.TRADE_UPLOAD; } }
    /// <summary>
    /// Like the other trade responses, it holds only the server's result.
    /// </summary>
    public ServerApiResult result;
}
