/*
 * Achieve packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchieveClearListRequest : RequestPacket<AchieveClearListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_CLEAR_LIST; } }
    public int character_no;

    /// <summary>
    /// This constructor leaves character_no at 0; the other one sets the character whose cleared
    /// achievements are asked for.
    /// </summary>
    public AchieveClearListRequest()
    {
    }

    public AchieveClearListRequest(int character_no)
    {
        this.character_no = character_no;
    }
}

public class AchieveClearListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_CLEAR_LIST; } }
    /// <summary>
    /// One entry per achievement number, each saying whether its reward has been gained.
    /// </summary>
    public AchieveClearInfo[] clear_achieveS;
}

public class AchieveEventRequest : RequestPacket<AchieveEventResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_EVENT; } }
    public AchieveEvent eventType;
    public int npc_id;

    /// <summary>
    /// This constructor is private, so code outside the class must use the two-argument one and
    /// give both the event and the NPC number.
    /// </summary>
    private AchieveEventRequest()
    {
    }

    public AchieveEventRequest(AchieveEvent eventType, int npc_id)
    {
        this.eventType = eventType;
        this.npc_id = npc_id;
    }
}

/// <summary>What the player did that an achievement may count (AchieveEventRequest).</summary>
public enum AchieveEvent
{
    /// <summary>
    /// This is the only event kind, so it has the value 0.
    /// </summary>
    MAP_TALK_NPC
}

public class AchieveEventResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_EVENT; } }
    public ServerApiResult result;
}

public class AchieveGainAllRequest : RequestPacket<AchieveGainAllResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_GAIN_ALL; } }
    public bool to_garage;

    /// <summary>
    /// Outside the class, the constructor taking to_garage must be used, so every request states
    /// where the rewards go.
    /// </summary>
    private AchieveGainAllRequest()
    {
    }

    public AchieveGainAllRequest(bool to_garage)
    {
        this.to_garage = to_garage;
    }
}

/// <summary>
/// Gives all that taking every reward at once yielded: experience, job experience, money, coins, kp
/// and the items, with the inventory they went to and a result code.
/// </summary>
public class AchieveGainAllResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_GAIN_ALL; } }
    public InventoryType GainInventoryType;
    public int gain_exp;
    public int gain_gacha_coin;
    public MinimumItemInfo[] gain_itemS;
    public int gain_job_exp;
    public int gain_kp;
    public int gain_money;
    public int gain_shop_coin;
    public ServerApiResult result;
}

public class AchieveGainRequest : RequestPacket<AchieveGainResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_GAIN; } }
    public int achieve_id;
    public bool to_garage;

    /// <summary>
    /// As with the other requests here, the private constructor makes callers give both the
    /// achievement id and the to_garage flag.
    /// </summary>
    private AchieveGainRequest()
    {
    }

    public AchieveGainRequest(int achieve_id, bool to_garage)
    {
        this.achieve_id = achieve_id;
        this.to_garage = to_garage;
    }
}

/// <summary>
/// The answer carries no fields beyond its packet type.
/// </summary>
public class AchieveGainResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_GAIN; } }
}

/// <summary>
/// No request in this file names it as its answer, and its packet type uses the PACKET_TYPE_
/// prefix; it carries only an achievement number.
/// </summary>
public class AchieveNotifyResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_ACHIEVE_NOTIFY; } }
    public int achive_no;
}

public class AchieveStatusListRequest : RequestPacket<AchieveStatusListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_STATUS_LIST; } }

    public AchieveStatusListRequest()
    {
    }
}

public class AchieveStatusListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACHIEVE_STATUS_LIST; } }
    /// <summary>
    /// One status entry per achievement, each an achievement number with a 64-bit value.
    /// </summary>
    public AchieveStatus[] dataS;
}
