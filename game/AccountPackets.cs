/*
 * Account packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The request carries no fields, so its packet type alone says what is asked, and its type
/// argument names the answer packet it expects.
/// </summary>
public class AccountDailyCharacterDeleteCountRequestPacket : RequestPacket<AccountDailyCharacterDeleteCountResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACCOUNT_DAILY_CHARACTER_DELETE_COUNT; } }

    public AccountDailyCharacterDeleteCountRequestPacket()
    {
    }
}

/// <summary>
/// Reports the same packet type as its request, which is what pairs the two; count is the only
/// value it carries.
/// </summary>
public class AccountDailyCharacterDeleteCountResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACCOUNT_DAILY_CHARACTER_DELETE_COUNT; } }
    public int count;
}

/// <summary>
/// Like the other requests here, it carries nothing but its packet type.
/// </summary>
public class AccountEmotionListRequestPacket : RequestPacket<AccountEmotionListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACCOUNT_EMOTION_LIST; } }

    public AccountEmotionListRequestPacket()
    {
    }
}

/// <summary>
/// The answer is an array of emotion ids under the same packet type as the request.
/// </summary>
public class AccountEmotionListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACCOUNT_EMOTION_LIST; } }
    public int[] emotion_id;
}

/// <summary>
/// Also empty apart from its packet type; its answer type is given as the type argument.
/// </summary>
public class AccountVoiceListRequestPacket : RequestPacket<AccountVoiceListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.ACCOUNT_VOICE_LIST; } }

    public AccountVoiceListRequestPacket()
    {
    }
}

/// <summary>
/// The answer is an array of voice ids, and its packet type matches the request's.
/// </summary>
public class AccountVoiceListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.ACCOUNT_VOICE_LIST; } }
    public int[] voice_id;
}
