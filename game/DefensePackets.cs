/*
 * Defense packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries no fields; the server answers with DefenseDataInitResponse, which holds only a
/// ServerApiResult.
/// </summary>
public class DefenseDataInitRequest : RequestPacket<DefenseDataInitResponse>
{
    public override PacketType packetType { get { return PacketType.DEFENSE_DATA_INIT; } }

    public DefenseDataInitRequest()
    {
    }
}

public class DefenseDataInitResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DEFENSE_DATA_INIT; } }
    public ServerApiResult result;
}

/// <summary>
/// Asks for the character entries behind one ranking by defense id, arg1 and a data number; the
/// answer lists DefenseRanking.CharaInfo entries.
/// </summary>
public class DefenseRankingDetailRequestPacket : RequestPacket<DefenseRankingDetailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.DEFENSE_RANKING_DETAIL; } }
    public int defense_id;
    public bool arg1;
    public int data_no;

    /// <summary>
    /// Private, so other code must pass all three fields through the public constructor.
    /// </summary>
    private DefenseRankingDetailRequestPacket()
    {
    }

    public DefenseRankingDetailRequestPacket(int defense_id, bool arg1, int data_no)
    {
        this.defense_id = defense_id;
        this.arg1 = arg1;
        this.data_no = data_no;
    }
}

public class DefenseRankingDetailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DEFENSE_RANKING_DETAIL; } }
    public DefenseRanking.CharaInfo[] dataS;
}

/// <summary>
/// Same key as the detail request but without data_no; the answer is an array of DefenseRanking.
/// </summary>
public class DefenseRankingRequestPacket : RequestPacket<DefenseRankingResponsePacket>
{
    public override PacketType packetType { get { return PacketType.DEFENSE_RANKING; } }
    public int defense_id;
    public bool arg1;

    private DefenseRankingRequestPacket()
    {
    }

    public DefenseRankingRequestPacket(int defense_id, bool arg1)
    {
        this.defense_id = defense_id;
        this.arg1 = arg1;
    }
}

public class DefenseRankingResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DEFENSE_RANKING; } }
    public DefenseRanking[] dataS;
}

/// <summary>
/// Carries no fields; the answer holds an int info next to the server result.
/// </summary>
public class DefenseResultRequestPacket : RequestPacket<DefenseResultResponsePacket>
{
    public override PacketType packetType { get { return PacketType.DEFENSE_RESULT; } }

    public DefenseResultRequestPacket()
    {
    }
}

public class DefenseResultResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DEFENSE_RESULT; } }
    public int info;
    public ServerApiResult result;
}

/// <summary>
/// Unlike the other defense answers, its result is declared as InventoryUseResponsePacket.Result
/// rather than ServerApiResult.
/// </summary>
public class DefenseStaminaRecoverItemUseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DEFENSE_STAMINA_RECOVER_ITEM_USE; } }
    public InventoryUseResponsePacket.Result result;
}

public class DefenseStatusGetRequest : RequestPacket<DefenseStatusGetResponse>
{
    public override PacketType packetType { get { return PacketType.DEFENSE_STATUS_GET; } }

    public DefenseStatusGetRequest()
    {
    }
}

/// <summary>
/// Reports stamina and the item use count, each with its maximum, in answer to
/// DefenseStatusGetRequest, which has no fields.
/// </summary>
public class DefenseStatusGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.DEFENSE_STATUS_GET; } }
    public int item_use_count;
    public int item_use_count_max;
    public int stamina;
    public int stamina_max;
}

/// <summary>
/// Names the item to use by item number, not by uid as the crystal case requests do, and is
/// answered by DefenseStaminaRecoverItemUseResponse.
/// </summary>
public class DefenseStaminaRecoverItemUseRequest : RequestPacket<DefenseStaminaRecoverItemUseResponse>
{
    public override PacketType packetType { get { return PacketType.DEFENSE_STAMINA_RECOVER_ITEM_USE; } }
    public int item_no;

    /// <summary>
    /// Private, so the request is built only with an item number.
    /// </summary>
    private DefenseStaminaRecoverItemUseRequest()
    {
    }

    public DefenseStaminaRecoverItemUseRequest(int item_no)
    {
        this.item_no = item_no;
    }
}
