/*
 * Party packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries no fields, so the packet type alone makes the request; the generic argument names
/// PartyApplyAutoResponse as its answer, and both classes report PARTY_APPLY_AUTO.
/// </summary>
public class PartyApplyAutoRequest : RequestPacket<PartyApplyAutoResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_APPLY_AUTO; } }

    public PartyApplyAutoRequest()
    {
    }
}

public class PartyApplyAutoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_APPLY_AUTO; } }
    /// <summary>
    /// The response's only data is this result.
    /// </summary>
    public ServerApiResult Result;
}

/// <summary>
/// Derives from the non-generic RequestPacket, so no response class is named for it;
/// PartyJoinCheckWindow sends one with recruit set to true and its stored recruitment settings.
/// </summary>
public class PartyChangeAcceptAllChannelRequest : RequestPacket
{
    public override PacketType packetType { get { return PacketType.PARTY_CHANGE_ACCEPT_ALL_CHANNEL; } }
    public bool recruit;
    public int amount;
    public int minLv;
    public int maxLv;
    public string sendComment;
    public string pass;
    public int minInspection;
    public int maxInspection;
    public int filterNum;
    public int[] featureNo;
    /// <summary>
    /// The settings exist in two field sets: the array constructor fills pass, filterNum and
    /// featureNo, the single-int constructor fills password, featureFilterNum and featureNo9, and
    /// the third fills only in_PartyAcceptInfo; whichever constructor runs, the other fields keep
    /// their defaults of false, 0 or null.
    /// </summary>
    public string password;
    public int featureFilterNum;
    public int featureNo9;
    public PartyAcceptInfo in_PartyAcceptInfo;

    /// <summary>
    /// Private, so code outside the class must pick one of the constructors below; the other
    /// requests in this file with a private empty constructor follow the same pattern.
    /// </summary>
    private PartyChangeAcceptAllChannelRequest()
    {
    }

    /// <summary>
    /// Picked when the last argument is an int[]; PartyJoinCheckWindow passes its m_FeatureNo
    /// array, so this overload fills pass, filterNum and featureNo.
    /// </summary>
    public PartyChangeAcceptAllChannelRequest(bool recruit, int amount, int minLv, int maxLv, string sendComment, string pass, int minInspection, int maxInspection, int filterNum, int[] featureNo)
    {
        this.recruit = recruit;
        this.amount = amount;
        this.minLv = minLv;
        this.maxLv = maxLv;
        this.sendComment = sendComment;
        this.pass = pass;
        this.minInspection = minInspection;
        this.maxInspection = maxInspection;
        this.filterNum = filterNum;
        this.featureNo = featureNo;
    }

    /// <summary>
    /// Differs from the overload above only in its last parameter; a single int selects this one,
    /// which fills password, featureFilterNum and featureNo9 and leaves pass, filterNum and
    /// featureNo at their defaults.
    /// </summary>
    public PartyChangeAcceptAllChannelRequest(bool recruit, int amount, int minLv, int maxLv, string sendComment, string password, int minInspection, int maxInspection, int featureFilterNum, int featureNo9)
    {
        this.recruit = recruit;
        this.amount = amount;
        this.minLv = minLv;
        this.maxLv = maxLv;
        this.sendComment = sendComment;
        this.password = password;
        this.minInspection = minInspection;
        this.maxInspection = maxInspection;
        this.featureFilterNum = featureFilterNum;
        this.featureNo9 = featureNo9;
    }

    /// <summary>
    /// Sends a whole PartyAcceptInfo instead of loose values; amount, the level and inspection
    /// ranges, the comment and the filters all stay at their defaults.
    /// </summary>
    public PartyChangeAcceptAllChannelRequest(bool recruit, PartyAcceptInfo in_PartyAcceptInfo)
    {
        this.recruit = recruit;
        this.in_PartyAcceptInfo = in_PartyAcceptInfo;
    }
}

/// <summary>
/// Non-generic, so no response type is named; the only data is tgt_playerNo, an int like
/// PartyMemberInfo.playerNo.
/// </summary>
public class PartyExpelRequest : RequestPacket
{
    public override PacketType packetType { get { return PacketType.PARTY_EXPEL; } }
    public int tgt_playerNo;

    private PartyExpelRequest()
    {
    }

    public PartyExpelRequest(int tgt_playerNo)
    {
        this.tgt_playerNo = tgt_playerNo;
    }
}

/// <summary>
/// A request with no fields whose answer, PartyGetBonusInfoResponse, returns six percentages.
/// </summary>
public class PartyGetBonusInfoRequest : RequestPacket<PartyGetBonusInfoResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_GET_BONUS_INFO; } }

    public PartyGetBonusInfoRequest()
    {
    }
}

public class PartyGetBonusInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_GET_BONUS_INFO; } }
    /// <summary>
    /// There are three whole-number percentages for a full party and three for the link buff, each
    /// set covering drop, exp and job exp.
    /// </summary>
    public int fullPartyDropPercentage;
    public int fullPartyExpPercentage;
    public int fullPartyJobExpPercentage;
    public int linkBuffDropPercentage;
    public int linkBuffExpPercentage;
    public int linkBuffJobExpPercentage;
}

/// <summary>
/// Looks a party up by its long party number; the answer holds a list of MemberInfo entries and a
/// Result.
/// </summary>
public class PartyGetInfoFromPartyNoRequest : RequestPacket<PartyInfoFromPartyNoResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_GET_INFO_FROM_PARTY_NO; } }
    public long party_no;

    private PartyGetInfoFromPartyNoRequest()
    {
    }

    public PartyGetInfoFromPartyNoRequest(long party_no)
    {
        this.party_no = party_no;
    }
}

/// <summary>
/// Takes an int character number, while the next request takes a long party number; both answers
/// carry IsStatusCorrect and a Result.
/// </summary>
public class PartyGetLevelSyncInfoCharaRequest : RequestPacket<PartyLevelSyncInfoCharaResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_GET_LEVEL_SYNC_INFO_CHARA; } }
    public int target_character_no;

    private PartyGetLevelSyncInfoCharaRequest()
    {
    }

    public PartyGetLevelSyncInfoCharaRequest(int target_character_no)
    {
        this.target_character_no = target_character_no;
    }
}

public class PartyGetLevelSyncInfoRequest : RequestPacket<PartyLevelSyncInfoResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_GET_LEVEL_SYNC_INFO; } }
    public long party_no;

    private PartyGetLevelSyncInfoRequest()
    {
    }

    public PartyGetLevelSyncInfoRequest(long party_no)
    {
        this.party_no = party_no;
    }
}

/// <summary>
/// Asks by character number; the response holds a count and a single PartyAcceptInfo.
/// </summary>
public class PartyInfoByCharacterRequest : RequestPacket<PartyInfoByCharacterResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_INFO_BY_CHARACTER; } }
    public int characterNumber;

    private PartyInfoByCharacterRequest()
    {
    }

    public PartyInfoByCharacterRequest(int characterNumber)
    {
        this.characterNumber = characterNumber;
    }
}

public class PartyInfoByCharacterResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_INFO_BY_CHARACTER; } }
    public int count;
    public PartyAcceptInfo info;
}

public class PartyInfoFromPartyNoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_INFO_FROM_PARTY_NO; } }
    /// <summary>
    /// Each member is wrapped in a MemberInfo object rather than held as a bare PartyMemberInfo.
    /// </summary>
    public List<PartyInfoFromPartyNoResponse.MemberInfo> MemberInfos;
    public ServerApiResult Result;

    public class MemberInfo
    {
        public PartyMemberInfo info;

        /// <summary>
        /// PartyMemberInfo is a struct, so the caller gets a copy, and changing that copy leaves
        /// this MemberInfo as it was.
        /// </summary>
        public PartyMemberInfo GetPartyMemberInfo()
        {
            return info;
        }
    }
}

public class PartyInfoRequest : RequestPacket<PartyInfoResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_INFO; } }
    public bool request_login;

    private PartyInfoRequest()
    {
    }

    public PartyInfoRequest(bool request_login)
    {
        this.request_login = request_login;
    }
}

public class PartyInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_INFO; } }
    /// <summary>
    /// The leader comes in its own field beside the memberInfoS array, with the party's long id and
    /// an int type.
    /// </summary>
    public PartyMemberInfo leaderInfo;
    public PartyMemberInfo[] memberInfoS;
    public long party_id;
    public int party_type;
}

/// <summary>
/// Carries a character number and answer, the bool reply, and is answered by
/// PartyInviteAnswerRespons with a result.
/// </summary>
public class PartyInviteAnswerRequest : RequestPacket<PartyInviteAnswerRespons>
{
    public override PacketType packetType { get { return PacketType.PARTY_INVITE_ANSWER; } }
    public int charactor_no;
    public bool answer;

    private PartyInviteAnswerRequest()
    {
    }

    public PartyInviteAnswerRequest(int charactor_no, bool answer)
    {
        this.charactor_no = charactor_no;
        this.answer = answer;
    }
}

public class PartyInviteAnswerRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_INVITE_ANSWER; } }
    public ServerApiResult result;
}

public class PartyInviteAskRequest : RequestPacket<PartyInviteAskRespons>
{
    public override PacketType packetType { get { return PacketType.PARTY_INVITE_ASK; } }
    public int charactor_no;
    public string message;

    private PartyInviteAskRequest()
    {
    }

    public PartyInviteAskRequest(int charactor_no, string message)
    {
        this.charactor_no = charactor_no;
        this.message = message;
    }
}

/// <summary>
/// Besides the server result it carries userResult, a separate bool, and a charactor_no.
/// </summary>
public class PartyInviteAskRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_INVITE_ASK; } }
    public int charactor_no;
    public ServerApiResult result;
    public bool userResult;
}

/// <summary>
/// Carries a character name and number, a message and a long party_no.
/// </summary>
public class PartyInvitePromptRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_INVITE_PROMPT; } }
    public string charactor_name;
    public int charactor_no;
    public string message;
    public long party_no;
}

/// <summary>
/// Has no fields and is non-generic, so the packet type is all it sends.
/// </summary>
public class PartyLeaveRequest : RequestPacket
{
    public override PacketType packetType { get { return PacketType.PARTY_LEAVE; } }

    public PartyLeaveRequest()
    {
    }
}

public class PartyLevelSyncInfoCharaResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_LEVEL_SYNC_INFO_CHARA; } }
    public bool IsStatusCorrect;
    public ServerApiResult Result;
}

public class PartyLevelSyncInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_LEVEL_SYNC_INFO; } }
    public bool IsStatusCorrect;
    public ServerApiResult Result;
}

/// <summary>
/// Has no fields; the answer lists PartyAcceptInfo entries in infoS, the same type
/// PartyJoinCheckWithMemberWindow shows and applies with.
/// </summary>
public class PartyListAcceptAllChannelRequest : RequestPacket<PartyListAcceptAllChannelResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_LIST_ACCEPT_ALL_CHANNEL; } }

    public PartyListAcceptAllChannelRequest()
    {
    }
}

public class PartyListAcceptAllChannelResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_LIST_ACCEPT_ALL_CHANNEL; } }
    public PartyAcceptInfo[] infoS;
}

/// <summary>
/// Sends a SeatNo and a password string; SeatNo is the same type as PartyMemberInfo.seatNo.
/// </summary>
public class PartyTakeupRequest : RequestPacket<PartyTakeupResponse>
{
    public override PacketType packetType { get { return PacketType.PARTY_TAKEUP; } }
    public SeatNo seatNo;
    public string password;

    private PartyTakeupRequest()
    {
    }

    public PartyTakeupRequest(SeatNo seatNo, string password)
    {
        this.seatNo = seatNo;
        this.password = password;
    }
}

public class PartyTakeupResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PARTY_TAKEUP; } }
    /// <summary>
    /// A plain int, unlike the ServerApiResult fields the other responses here use.
    /// </summary>
    public int result;
}
