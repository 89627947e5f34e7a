/*
 * Mail packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks to delete one mail, named by its tab group and its id; the generic argument ties it to
/// MailDeleteResponse, whose packetType is the same MAIL_DELETE.
/// </summary>
public class MailDeleteRequest : RequestPacket<MailDeleteResponse>
{
    public override PacketType packetType { get { return PacketType.MAIL_DELETE; } }
    public MailGroup group;
    public long id;

    /// <summary>
    /// Private, so code outside the class can only build a delete request through the constructor
    /// below, which fills both group and id.
    /// </summary>
    private MailDeleteRequest()
    {
    }

    public MailDeleteRequest(MailGroup group, long id)
    {
        this.group = group;
        this.id = id;
    }
}

public class MailDeleteResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAIL_DELETE; } }
    /// <summary>
    /// The server's verdict on the request, as a ServerApiResult; the response carries no other
    /// data.
    /// </summary>
    public ServerApiResult result;
}

/// <summary>
/// Takes the item attached to one mail; amount and to_garage are copied as given, with no check
/// here on their range.
/// </summary>
public class MailGainItemRequest : RequestPacket<MailGainItemResponse>
{
    public override PacketType packetType { get { return PacketType.MAIL_GAIN_ITEM; } }
    public MailGroup group;
    public long id;
    public int amount;
    public bool to_garage;

    private MailGainItemRequest()
    {
    }

    public MailGainItemRequest(MailGroup group, long id, int amount, bool to_garage)
    {
        this.group = group;
        this.id = id;
        this.amount = amount;
        this.to_garage = to_garage;
    }
}

public class MailGainItemResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAIL_GAIN_ITEM; } }
    public ServerApiResult result;
}

public class MailLoadRequest : RequestPacket<MailLoadResponse>
{
    public override PacketType packetType { get { return PacketType.MAIL_LOAD; } }
    public MailGroup group;

    private MailLoadRequest()
    {
    }

    public MailLoadRequest(MailGroup group)
    {
        this.group = group;
    }
}

public class MailLoadResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAIL_LOAD; } }
    /// <summary>
    /// The mails of the requested group, with isRestExist as the server sends it beside them.
    /// </summary>
    public MailInfo[] infoS;
    public bool isRestExist;
}

public class MailModifyRequest : RequestPacket<MailModifyResponse>
{
    public override PacketType packetType { get { return PacketType.MAIL_MODIFY; } }
    public MailGroup group;
    public long id;
    /// <summary>
    /// Both flags are nullable, so either can be sent as null, which differs from false, letting a
    /// caller send one flag and leave the other unset.
    /// </summary>
    public bool? protected_flg;
    public bool? already_flg;

    private MailModifyRequest()
    {
    }

    public MailModifyRequest(MailGroup group, long id, bool? protected_flg, bool? already_flg)
    {
        this.group = group;
        this.id = id;
        this.protected_flg = protected_flg;
        this.already_flg = already_flg;
    }
}

public class MailModifyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAIL_MODIFY; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends a new mail of the group to tgt_no with a title, a message and an item given by item_uid
/// and item_count.
/// </summary>
public class MailPostRequest : RequestPacket<MailPostResponse>
{
    public override PacketType packetType { get { return PacketType.MAIL_POST; } }
    public MailGroup group;
    public int tgt_no;
    public string title;
    public string message;
    public long item_uid;
    public int item_count;

    private MailPostRequest()
    {
    }

    /// <summary>
    /// All six arguments are copied into the fields unchanged; nothing here trims the text or
    /// checks the item count.
    /// </summary>
    public MailPostRequest(MailGroup group, int tgt_no, string title, string message, long item_uid, int item_count)
    {
        this.group = group;
        this.tgt_no = tgt_no;
        this.title = title;
        this.message = message;
        this.item_uid = item_uid;
        this.item_count = item_count;
    }
}

public class MailPostResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MAIL_POST; } }
    public ServerApiResult result;
}
