/*
 * Get packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks for the profile of character character_no; the answer type reports the same
/// GET_CHARACTER_PROFILE code.
/// </summary>
public class GetCharacterProfileRequest : RequestPacket<GetCharacterProfileRespons>
{
    public override PacketType packetType { get { return PacketType.GET_CHARACTER_PROFILE; } }
    public int character_no;

    private GetCharacterProfileRequest()
    {
    }

    public GetCharacterProfileRequest(int character_no)
    {
        this.character_no = character_no;
    }
}

public class GetCharacterProfileRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GET_CHARACTER_PROFILE; } }
    public GetCharacterProfileRespons.CharacterProfileInfo info;

    /// <summary>
    /// Profile fields as the server sends them: character and guild names and numbers, job_no,
    /// level, a message, and create_date kept as a plain int.
    /// </summary>
    public class CharacterProfileInfo
    {
        public int alli_no;
        public string character_name;
        public int character_no;
        public int create_date;
        public string guild_name;
        public int guild_no;
        public int inspection_index;
        public int job_no;
        public int level;
        public string message;
        public bool release_enabled;
    }
}

/// <summary>
/// Asks about one item by its 64-bit uid.
/// </summary>
public class GetItemStatusRequest : RequestPacket<GetItemStatusResponse>
{
    public override PacketType packetType { get { return PacketType.GET_ITEM_STATUS; } }
    public long item_uid;

    private GetItemStatusRequest()
    {
    }

    public GetItemStatusRequest(long item_uid)
    {
        this.item_uid = item_uid;
    }
}

/// <summary>
/// The answer carries only item_uid, of the same long type as the request's, and nothing else about
/// the item.
/// </summary>
public class GetItemStatusResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GET_ITEM_STATUS; } }
    public long item_uid;
}

/// <summary>
/// Has no fields, so its one constructor is public and empty, unlike the requests that hide a
/// parameterless one.
/// </summary>
public class GetPartySettingRequest : RequestPacket<GetPartySettingRespons>
{
    public override PacketType packetType { get { return PacketType.GET_PARTY_SETTING; } }

    public GetPartySettingRequest()
    {
    }
}

/// <summary>
/// Two party switches, IsLevelSync and IsShareExp, come back with a ServerApiResult named Result.
/// </summary>
public class GetPartySettingRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GET_PARTY_SETTING; } }
    public bool IsLevelSync;
    public bool IsShareExp;
    public ServerApiResult Result;
}
