/*
 * User packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends raid_uid under USER_RAID_ACCEPT; RequestPacket's type argument pairs it with
/// UserRaidAcceptResponsePacket.
/// </summary>
public class UserRaidAcceptRequestPacket : RequestPacket<UserRaidAcceptResponsePacket>
{
    public override PacketType packetType { get { return PacketType.USER_RAID_ACCEPT; } }
    public long raid_uid;

    /// <summary>
    /// Private, so code outside the class must supply raid_uid through the public constructor.
    /// </summary>
    private UserRaidAcceptRequestPacket()
    {
    }

    public UserRaidAcceptRequestPacket(long raid_uid)
    {
        this.raid_uid = raid_uid;
    }
}

/// <summary>
/// Uses the same PacketType as its request and carries only a ServerApiResult.
/// </summary>
public class UserRaidAcceptResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.USER_RAID_ACCEPT; } }
    public ServerApiResult result;
}

public class UserRaidInfoRequestPacket : RequestPacket<UserRaidInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.USER_RAID_INFO; } }
    public long raid_uid;

    private UserRaidInfoRequestPacket()
    {
    }

    public UserRaidInfoRequestPacket(long raid_uid)
    {
        this.raid_uid = raid_uid;
    }
}

/// <summary>
/// restTime is a TimeSpan; the nested RestTime type is separate and is not the type of that field.
/// </summary>
public class UserRaidInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.USER_RAID_INFO; } }
    public int bossMobNo;
    public int receptionIndex;
    public float restHpRate;
    public TimeSpan restTime;

    public class RestTime
    {
        public int TotalMinutes;
    }
}

/// <summary>
/// Has the same shape as the accept request, with USER_RAID_REWARD as its type.
/// </summary>
public class UserRaidRewardRequestPacket : RequestPacket<UserRaidRewardResponsePacket>
{
    public override PacketType packetType { get { return PacketType.USER_RAID_REWARD; } }
    public long raid_uid;

    private UserRaidRewardRequestPacket()
    {
    }

    public UserRaidRewardRequestPacket(long raid_uid)
    {
        this.raid_uid = raid_uid;
    }
}

/// <summary>
/// reward_info is a UserRaidRewardInfo, holding the add_ values, reward_rank and item_infoS.
/// </summary>
public class UserRaidRewardResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.USER_RAID_REWARD; } }
    public ServerApiResult result;
    public UserRaidRewardInfo reward_info;
}

/// <summary>
/// Carries no fields; its public parameterless constructor is its only constructor.
/// </summary>
public class UserRaidStartUIDRequestPacket : RequestPacket<UserRaidStartUIDResponsePacket>
{
    public override PacketType packetType { get { return PacketType.USER_RAID_START_UID; } }

    public UserRaidStartUIDRequestPacket()
    {
    }
}

/// <summary>
/// raid_uid is an int here; it converts implicitly to the long that the raid request constructors
/// take.
/// </summary>
public class UserRaidStartUIDResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.USER_RAID_START_UID; } }
    public int raid_uid;
    public ServerApiResult result;
}
