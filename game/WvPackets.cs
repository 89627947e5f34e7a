/*
 * Wv packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request class here names its response type as the generic argument, and both override
/// packetType with the same PacketType value; this one sends WVW_CHARGE with a single control
/// object id.
/// </summary>
public class WvWChargeRequest : RequestPacket<WvWChargeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.WVW_CHARGE; } }
    /// <summary>
    /// Filled in by the public constructor; no other member here writes it.
    /// </summary>
    public int wvw_ctrl_object_id;

    /// <summary>
    /// Private, so code outside the class cannot build the request without giving a control object
    /// id.
    /// </summary>
    private WvWChargeRequest()
    {
    }

    public WvWChargeRequest(int wvw_ctrl_object_id)
    {
        this.wvw_ctrl_object_id = wvw_ctrl_object_id;
    }
}

/// <summary>
/// Declares no payload fields; beyond whatever ResponsePacket holds, it carries nothing.
/// </summary>
public class WvWChargeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_CHARGE; } }
}

/// <summary>
/// Has no fields, so the request is its packet type alone; the answer is WvWGetAreaInfoResponse
/// with its infoS array.
/// </summary>
public class WvWGetAreaInfoRequest : RequestPacket<WvWGetAreaInfoResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_GET_AREA_INFO; } }

    public WvWGetAreaInfoRequest()
    {
    }
}

/// <summary>
/// Also has no fields; its answer, WvWGetFieldInfoResponse, brings back both field rows and field
/// objects.
/// </summary>
public class WvWGetFieldInfoRequest : RequestPacket<WvWGetFieldInfoResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_GET_FIELD_INFO; } }

    public WvWGetFieldInfoRequest()
    {
    }
}

public class WvWGetRankInfoRequestPacket : RequestPacket<WvWGetRankInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.WVW_GET_RANK_INFO; } }

    public WvWGetRankInfoRequestPacket()
    {
    }
}

/// <summary>
/// Like WvWChargeResponsePacket, it declares no payload fields.
/// </summary>
public class WvWGetRankInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_GET_RANK_INFO; } }
}

public class WvWGetServerInfoRequestPacket : RequestPacket<WvWGetServerInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.WVW_GET_SERVER_INFO; } }

    public WvWGetServerInfoRequestPacket()
    {
    }
}

public class WvWGetServerInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_GET_SERVER_INFO; } }
    /// <summary>
    /// The single payload field of this response; nothing in this file reads it.
    /// </summary>
    public int group_no;
}

public class WvWGetforceInfoRequest : RequestPacket<WvWGetforceInfoResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_GETFORCE_INFO; } }
    /// <summary>
    /// The force number sent with the request.
    /// </summary>
    public int force_no;

    /// <summary>
    /// Public, unlike the parameterless constructors of the other requests that carry fields, so a
    /// request made through it sends force_no 0.
    /// </summary>
    public WvWGetforceInfoRequest()
    {
    }

    public WvWGetforceInfoRequest(int force_no)
    {
        this.force_no = force_no;
    }
}

public class WvWMoveRequestPacket : RequestPacket<WvWMoveResponsePacket>
{
    public override PacketType packetType { get { return PacketType.WVW_MOVE; } }
    public int wvw_move_id;

    /// <summary>
    /// Private for the same reason as WvWChargeRequest's: outside code must give wvw_move_id.
    /// </summary>
    private WvWMoveRequestPacket()
    {
    }

    public WvWMoveRequestPacket(int wvw_move_id)
    {
        this.wvw_move_id = wvw_move_id;
    }
}

public class WvWMoveResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_MOVE; } }
}

/// <summary>
/// Carries the same id and crystal amount as WvWObjectAddStatusRequest plus a level, under its own
/// packet type and its own response.
/// </summary>
public class WvWObjectAddStatus2Request : RequestPacket<WvWObjectAddStatus2Response>
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_ADD_STATUS2; } }
    public int wvw_ctrl_object_id;
    public int add_crystal;
    public int level;
    /// <summary>
    /// Copied unchanged from the constructor's last argument; nothing in this file reads it.
    /// </summary>
    public bool arg3;

    private WvWObjectAddStatus2Request()
    {
    }

    public WvWObjectAddStatus2Request(int wvw_ctrl_object_id, int add_crystal, int level, bool arg3)
    {
        this.wvw_ctrl_object_id = wvw_ctrl_object_id;
        this.add_crystal = add_crystal;
        this.level = level;
        this.arg3 = arg3;
    }
}

public class WvWObjectAddStatusRequest : RequestPacket<WvWObjectAddStatusResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_ADD_STATUS; } }
    public int wvw_ctrl_object_id;
    public int add_crystal;
    /// <summary>
    /// The constructor's last argument, stored as given.
    /// </summary>
    public bool arg2;

    private WvWObjectAddStatusRequest()
    {
    }

    public WvWObjectAddStatusRequest(int wvw_ctrl_object_id, int add_crystal, bool arg2)
    {
        this.wvw_ctrl_object_id = wvw_ctrl_object_id;
        this.add_crystal = add_crystal;
        this.arg2 = arg2;
    }
}

public class WvWObjectHealRequest : RequestPacket<WvWObjectHealResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_HEAL; } }
    public int wvw_ctrl_object_id;
    /// <summary>
    /// Named use_crystal, where the status and summon requests name their crystal amount
    /// add_crystal.
    /// </summary>
    public int use_crystal;

    private WvWObjectHealRequest()
    {
    }

    public WvWObjectHealRequest(int wvw_ctrl_object_id, int use_crystal)
    {
        this.wvw_ctrl_object_id = wvw_ctrl_object_id;
        this.use_crystal = use_crystal;
    }
}

/// <summary>
/// A request with no fields, answered by a response that declares no payload fields either.
/// </summary>
public class WvWObjectMenuInfoGetRequest : RequestPacket<WvWObjectMenuInfoGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_MENU_INFO_GET; } }

    public WvWObjectMenuInfoGetRequest()
    {
    }
}

public class WvWObjectMenuInfoGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_MENU_INFO_GET; } }
}

public class WvWPassFieldRequest : RequestPacket<WvWPassFieldResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_PASS_FIELD; } }

    public WvWPassFieldRequest()
    {
    }
}

public class WvWRegisterRankRequestPacket : RequestPacket<WvWRegisterRankResponsePacket>
{
    public override PacketType packetType { get { return PacketType.WVW_REGISTER_RANK; } }
    /// <summary>
    /// The only value sent besides the packet type.
    /// </summary>
    public int rank_id;

    private WvWRegisterRankRequestPacket()
    {
    }

    public WvWRegisterRankRequestPacket(int rank_id)
    {
        this.rank_id = rank_id;
    }
}

public class WvWRegisterRankResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_REGISTER_RANK; } }
    /// <summary>
    /// Spelled Result, while every other response in this file names its ServerApiResult field
    /// result; code that reads it must use this spelling.
    /// </summary>
    public ServerApiResult Result;
}

public class WvWReturnLobbyRequest : RequestPacket<WvWReturnLobbyResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_RETURN_LOBBY; } }

    public WvWReturnLobbyRequest()
    {
    }
}

/// <summary>
/// Sends the same three values as WvWObjectAddStatus2Request without the trailing bool, under
/// WVW_SPECIAL_SUMMON.
/// </summary>
public class WvWSpecialSummonRequest : RequestPacket<WvWSpecialSummonResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_SPECIAL_SUMMON; } }
    public int wvw_ctrl_object_id;
    public int add_crystal;
    public int level;

    private WvWSpecialSummonRequest()
    {
    }

    public WvWSpecialSummonRequest(int wvw_ctrl_object_id, int add_crystal, int level)
    {
        this.wvw_ctrl_object_id = wvw_ctrl_object_id;
        this.add_crystal = add_crystal;
        this.level = level;
    }
}

public class WvWTransportFieldRequest : RequestPacket<WvWTransportFieldResponse>
{
    public override PacketType packetType { get { return PacketType.WVW_TRANSPORT_FIELD; } }
    /// <summary>
    /// The field number sent with the request; outside code can set it only through the public
    /// constructor.
    /// </summary>
    public int trans_field_no;

    private WvWTransportFieldRequest()
    {
    }

    public WvWTransportFieldRequest(int trans_field_no)
    {
        this.trans_field_no = trans_field_no;
    }
}

public class WvWGetAreaInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_GET_AREA_INFO; } }
    /// <summary>
    /// One WvWAreaInfo per entry, each a field number paired with a force number.
    /// </summary>
    public WvWAreaInfo[] infoS;
}

public class WvWGetFieldInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_GET_FIELD_INFO; } }
    /// <summary>
    /// WvWFieldInfo rows, the same type WvWFieldData uses for its table rows.
    /// </summary>
    public WvWFieldInfo[] infoS;
    /// <summary>
    /// Entries of WvWFieldOBj, which declares no fields.
    /// </summary>
    public WvWFieldOBj[] objinfoS;
}

public class WvWGetforceInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_GETFORCE_INFO; } }
    /// <summary>
    /// ForceInfoAcquisition, which reads WvWForceInfo entries, keeps only force_no 1 to 3 and drops
    /// the rest.
    /// </summary>
    public WvWForceInfo[] infoS;
}

/// <summary>
/// This response and each one below it declare only a ServerApiResult besides their packet type.
/// </summary>
public class WvWObjectAddStatus2Response : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_ADD_STATUS2; } }
    public ServerApiResult result;
}

public class WvWObjectAddStatusResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_ADD_STATUS; } }
    public ServerApiResult result;
}

public class WvWObjectHealResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_OBJECT_HEAL; } }
    public ServerApiResult result;
}

public class WvWPassFieldResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_PASS_FIELD; } }
    public ServerApiResult result;
}

public class WvWReturnLobbyResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_RETURN_LOBBY; } }
    public ServerApiResult result;
}

public class WvWSpecialSummonResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_SPECIAL_SUMMON; } }
    public ServerApiResult result;
}

public class WvWTransportFieldResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WVW_TRANSPORT_FIELD; } }
    public ServerApiResult result;
}
