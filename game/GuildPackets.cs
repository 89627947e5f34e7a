/*
 * Guild packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a title and a message in one request typed with GuilAllMailResponsePacket as its reply
/// class; both strings are stored exactly as passed, with no length or null check in this class.
/// </summary>
public class GuildAllMailRequestPacket : RequestPacket<GuilAllMailResponsePacket>
{
    /// <summary>
    /// Every packet class here overrides packetType with a getter that returns one fixed constant,
    /// so all instances of a class report the same PacketType whatever their fields hold.
    /// </summary>
    public override PacketType packetType { get { return PacketType.GUILD_ALL_MAIL; } }
    public string title;
    public string message;

    /// <summary>
    /// A private parameterless constructor means code outside the class can build this request only
    /// through the constructor that takes its fields.
    /// </summary>
    private GuildAllMailRequestPacket()
    {
    }

    public GuildAllMailRequestPacket(string title, string message)
    {
        this.title = title;
        this.message = message;
    }
}

/// <summary>
/// arg0 is nullable, so the request can carry either a number or no value at all, and the
/// constructor keeps whichever it is given.
/// </summary>
public class GuildApplicationGetRequest : RequestPacket<GuildApplicationGetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_GET; } }
    public int? arg0;

    private GuildApplicationGetRequest()
    {
    }

    public GuildApplicationGetRequest(int? arg0)
    {
        this.arg0 = arg0;
    }
}

/// <summary>
/// The reply to GuildApplicationGetRequest; both report GUILD_APPLICATION_GET. last_result is
/// nullable, so a reader has to check HasValue before using it, while enable and guild_no simply
/// read false and 0 when left unfilled.
/// </summary>
public class GuildApplicationGetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_GET; } }
    public bool enable;
    public int guild_no;
    public bool? last_result;
}

/// <summary>
/// guild_no is nullable and is copied as given, null included.
/// </summary>
public class GuildApplicationListRequest : RequestPacket<GuildApplicationListRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_LIST; } }
    public int? guild_no;

    private GuildApplicationListRequest()
    {
    }

    public GuildApplicationListRequest(int? guild_no)
    {
        this.guild_no = guild_no;
    }
}

public class GuildApplicationListRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_LIST; } }
    /// <summary>
    /// This array stays null until filled, and a foreach over a null array throws, so a reader must
    /// tell a null infoS from an empty one.
    /// </summary>
    public GuildApplicationListRespons.GuildApplicationInfo[] infoS;

    /// <summary>
    /// One applicant as the list reply carries it: character and job numbers, level, name and a
    /// master_trust flag.
    /// </summary>
    public class GuildApplicationInfo
    {
        public int charactor_no;
        public int job_no;
        public int lv;
        public bool master_trust;
        public string name;
    }
}

/// <summary>
/// charactor_no is a plain int, so it always holds a value, while guild_no may be null.
/// </summary>
public class GuildApplicationRefuseRequest : RequestPacket<GuildApplicationRefuseRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_REFUSE; } }
    public int? guild_no;
    public int charactor_no;

    private GuildApplicationRefuseRequest()
    {
    }

    public GuildApplicationRefuseRequest(int? guild_no, int charactor_no)
    {
        this.guild_no = guild_no;
        this.charactor_no = charactor_no;
    }
}

/// <summary>
/// result stays at the enum's zero value until the field is filled.
/// </summary>
public class GuildApplicationRefuseRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_REFUSE; } }
    public ServerApiResult result;
}

/// <summary>
/// Two of the four fields are nullable (charactor_no and last_result); the constructor takes them
/// in the order charactor_no, enable, guild_no, last_result and copies each without a check.
/// </summary>
public class GuildApplicationSetRequest : RequestPacket<GuildApplicationSetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_SET; } }
    public int? charactor_no;
    public bool enable;
    public int guild_no;
    public bool? last_result;

    private GuildApplicationSetRequest()
    {
    }

    public GuildApplicationSetRequest(int? charactor_no, bool enable, int guild_no, bool? last_result)
    {
        this.charactor_no = charactor_no;
        this.enable = enable;
        this.guild_no = guild_no;
        this.last_result = last_result;
    }
}

/// <summary>
/// Paired with GuildApplicationSetRequest through GUILD_APPLICATION_SET; it carries only a result.
/// </summary>
public class GuildApplicationSetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_APPLICATION_SET; } }
    public ServerApiResult result;
}

/// <summary>
/// ans is a plain int and the constructor checks no range, so whatever value it is given is stored
/// as is.
/// </summary>
public class GuildChangeMasterAnsRequest : RequestPacket<GuildChangeMasterAnsResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_CHANGE_MASTER_ANS; } }
    public int ans;

    private GuildChangeMasterAnsRequest()
    {
    }

    public GuildChangeMasterAnsRequest(int ans)
    {
        this.ans = ans;
    }
}

/// <summary>
/// Names the character by charNo; its reply class, GuildChangeMasterAskResponse, is declared near
/// the end of this file together with the other master and sub-leader replies.
/// </summary>
public class GuildChangeMasterAskRequest : RequestPacket<GuildChangeMasterAskResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_CHANGE_MASTER_ASK; } }
    public int charNo;

    private GuildChangeMasterAskRequest()
    {
    }

    public GuildChangeMasterAskRequest(int charNo)
    {
        this.charNo = charNo;
    }
}

/// <summary>
/// cost_money is an int, so an amount above int.MaxValue cannot be expressed in this request; the
/// name is stored unchecked.
/// </summary>
public class GuildCreateRequest : RequestPacket<GuildCreateRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_CREATE; } }
    public string name;
    public int cost_money;

    private GuildCreateRequest()
    {
    }

    public GuildCreateRequest(string name, int cost_money)
    {
        this.name = name;
        this.cost_money = cost_money;
    }
}

/// <summary>
/// Carries only the result of the create request.
/// </summary>
public class GuildCreateRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_CREATE; } }
    public ServerApiResult result;
}

/// <summary>
/// Has no fields at all: the packet type alone says what is asked, and its only constructor is the
/// public parameterless one.
/// </summary>
public class GuildDeleteRequest : RequestPacket<GuildDeleteRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_DELETE; } }

    public GuildDeleteRequest()
    {
    }
}

/// <summary>
/// Carries only the result of the delete request.
/// </summary>
public class GuildDeleteRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_DELETE; } }
    public ServerApiResult result;
}

/// <summary>
/// Field-less like GuildDeleteRequest; everything it asks for comes back in
/// GuildGarageListResponsePacket.
/// </summary>
public class GuildGarageListRequest : RequestPacket<GuildGarageListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_GARAGE_LIST; } }

    public GuildGarageListRequest()
    {
    }
}

/// <summary>
/// capacity and dataS arrive together, but nothing in this class ties dataS.Length to capacity.
/// </summary>
public class GuildGarageListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GARAGE_LIST; } }
    public int capacity;
    /// <summary>
    /// Reuses InventoryListResponsePacket.Bag, so a garage entry has the same type as a bag entry
    /// and code reading one can read the other.
    /// </summary>
    public InventoryListResponsePacket.Bag[] dataS;
}

/// <summary>
/// Names the stack by its long unique number and says how many to move; amount is not checked
/// against the stack's count here, nor against zero or negatives.
/// </summary>
public class GuildGarageMovetoBagRequest : RequestPacket<GuildGarageMovetoBagRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_GARAGE_MOVETO_BAG; } }
    public long item_uid;
    public int amount;

    private GuildGarageMovetoBagRequest()
    {
    }

    public GuildGarageMovetoBagRequest(long item_uid, int amount)
    {
        this.item_uid = item_uid;
        this.amount = amount;
    }
}

/// <summary>
/// Carries only the result of the move out of the garage.
/// </summary>
public class GuildGarageMovetoBagRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GARAGE_MOVETO_BAG; } }
    public ServerApiResult result;
}

/// <summary>
/// Names the guardian by its long uid; the reply carries only a result.
/// </summary>
public class GuildGuardianChangeRequest : RequestPacket<GuildGuardianChangeResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_CHANGE; } }
    public long uid;

    private GuildGuardianChangeRequest()
    {
    }

    public GuildGuardianChangeRequest(long uid)
    {
        this.uid = uid;
    }
}

/// <summary>
/// Carries only the result of the change request.
/// </summary>
public class GuildGuardianChangeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_CHANGE; } }
    public ServerApiResult result;
}

/// <summary>
/// The constructor copies item_no, amout and guardian_no in that order with no range check; all
/// three are plain ints.
/// </summary>
public class GuildGuardianDeliveRequest : RequestPacket<GuildGuardianDeliveResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_DELIVE; } }
    public int item_no;
    public int amout;
    public int guardian_no;

    private GuildGuardianDeliveRequest()
    {
    }

    public GuildGuardianDeliveRequest(int item_no, int amout, int guardian_no)
    {
        this.item_no = item_no;
        this.amout = amout;
        this.guardian_no = guardian_no;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildGuardianDeliveResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_DELIVE; } }
    public ServerApiResult result;
}

/// <summary>
/// Carries the parallel arrays item_no, amout and, optionally, type; Length is a separate int, so
/// nothing in this class makes it match the arrays' lengths, and keeping them in step is left to
/// the caller.
/// </summary>
public class GuildGuardianFacilityUpRequest : RequestPacket<GuildGuardianFacilityUpResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_FACILITY_UP; } }
    public int Length;
    public int[] item_no;
    public int[] amout;
    public int[] type;

    private GuildGuardianFacilityUpRequest()
    {
    }

    /// <summary>
    /// This overload leaves type null, so the request then carries no type array at all, not an
    /// empty one.
    /// </summary>
    public GuildGuardianFacilityUpRequest(int Length, int[] item_no, int[] amout)
    {
        this.Length = Length;
        this.item_no = item_no;
        this.amout = amout;
    }

    /// <summary>
    /// Like the other overload but also sets type; arrays are stored by reference, so changing an
    /// array after construction changes the request too.
    /// </summary>
    public GuildGuardianFacilityUpRequest(int Length, int[] item_no, int[] amout, int[] type)
    {
        this.Length = Length;
        this.item_no = item_no;
        this.amout = amout;
        this.type = type;
    }
}

/// <summary>
/// Carries only the result of the facility request.
/// </summary>
public class GuildGuardianFacilityUpResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_FACILITY_UP; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply returns GuardianDeliveData entries in infoS.
/// </summary>
public class GuildGuardianGetDeliveRequest : RequestPacket<GuildGuardianGetDeliveResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_DELIVE; } }

    public GuildGuardianGetDeliveRequest()
    {
    }
}

/// <summary>
/// infoS stays null until filled.
/// </summary>
public class GuildGuardianGetDeliveResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_DELIVE; } }
    public GuardianDeliveData[] infoS;
}

/// <summary>
/// No fields; the reply lists FacilityData entries.
/// </summary>
public class GuildGuardianGetFacilityInfoRequest : RequestPacket<GuildGuardianGetFacilityInfoResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_FACILITY_INFO; } }

    public GuildGuardianGetFacilityInfoRequest()
    {
    }
}

/// <summary>
/// infoS stays null until filled.
/// </summary>
public class GuildGuardianGetFacilityInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_FACILITY_INFO; } }
    public FacilityData[] infoS;
}

/// <summary>
/// No fields; unlike GuildGuardianGetInfoLAlliRequest it names no alliance, while both replies
/// carry GuardianData arrays.
/// </summary>
public class GuildGuardianGetInfoLAllAllianceRequest : RequestPacket<GuildGuardianGetInfoLAllAllianceResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_INFO_L_ALL_ALLIANCE; } }

    public GuildGuardianGetInfoLAllAllianceRequest()
    {
    }
}

/// <summary>
/// Same shape as the single-alliance and own-guild guardian replies: one GuardianData array.
/// </summary>
public class GuildGuardianGetInfoLAllAllianceResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_INFO_L_ALL_ALLIANCE; } }
    public GuardianData[] infoS;
}

/// <summary>
/// Names one alliance by alliance_no, copied without a check.
/// </summary>
public class GuildGuardianGetInfoLAlliRequest : RequestPacket<GuildGuardianGetInfoLAlliResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_INFO_L_ALLI; } }
    public int alliance_no;

    private GuildGuardianGetInfoLAlliRequest()
    {
    }

    public GuildGuardianGetInfoLAlliRequest(int alliance_no)
    {
        this.alliance_no = alliance_no;
    }
}

/// <summary>
/// infoS stays null until filled.
/// </summary>
public class GuildGuardianGetInfoLAlliResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_INFO_L_ALLI; } }
    public GuardianData[] infoS;
}

/// <summary>
/// No fields; its reply has the same single GuardianData array as the alliance replies.
/// </summary>
public class GuildGuardianGetInfoRequest : RequestPacket<GuildGuardianGetInfoResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_INFO; } }

    public GuildGuardianGetInfoRequest()
    {
    }
}

/// <summary>
/// infoS stays null until filled.
/// </summary>
public class GuildGuardianGetInfoResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET_INFO; } }
    public GuardianData[] infoS;
}

/// <summary>
/// Asks for one guardian by guardian_no; unlike the list replies, its reply carries a single
/// GuardianGetData in Info rather than an array.
/// </summary>
public class GuildGuardianGetRequest : RequestPacket<GuildGuardianGetResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET; } }
    public int guardian_no;

    private GuildGuardianGetRequest()
    {
    }

    public GuildGuardianGetRequest(int guardian_no)
    {
        this.guardian_no = guardian_no;
    }
}

public class GuildGuardianGetResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_GET; } }
    public GuardianGetData Info;
}

/// <summary>
/// Names the guardian by its long uid, like the change, release and stat requests.
/// </summary>
public class GuildGuardianLvUpRequest : RequestPacket<GuildGuardianLvUpResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_LV_UP; } }
    public long uid;

    private GuildGuardianLvUpRequest()
    {
    }

    public GuildGuardianLvUpRequest(long uid)
    {
        this.uid = uid;
    }
}

/// <summary>
/// Carries only the result of the level-up request.
/// </summary>
public class GuildGuardianLvUpResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_LV_UP; } }
    public ServerApiResult result;
}

/// <summary>
/// Carries the guardian's long uid and an int obj_id, copied in that order.
/// </summary>
public class GuildGuardianRebirthRequest : RequestPacket<GuildGuardianRebirthResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_REBIRTH; } }
    public long uid;
    public int obj_id;

    private GuildGuardianRebirthRequest()
    {
    }

    public GuildGuardianRebirthRequest(long uid, int obj_id)
    {
        this.uid = uid;
        this.obj_id = obj_id;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildGuardianRebirthResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_REBIRTH; } }
    public ServerApiResult result;
}

/// <summary>
/// Names the guardian by its long uid; the reply carries only a result.
/// </summary>
public class GuildGuardianReleaseRequest : RequestPacket<GuildGuardianReleaseResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_RELEASE; } }
    public long uid;

    private GuildGuardianReleaseRequest()
    {
    }

    public GuildGuardianReleaseRequest(long uid)
    {
        this.uid = uid;
    }
}

/// <summary>
/// Carries only the result of the release request.
/// </summary>
public class GuildGuardianReleaseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_RELEASE; } }
    public ServerApiResult result;
}

/// <summary>
/// Carries the same seven fields in the same order as GuildGuardianStUpRequest, so the two
/// constructors take identical arguments; only the class and packetType tell them apart.
/// </summary>
public class GuildGuardianStUpConfirmRequest : RequestPacket<GuildGuardianStUpConfirmResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_ST_UP_CONFIRM; } }
    public long uid;
    public int mhp;
    public int atk;
    public int matk;
    public int def;
    public int mdef;
    public int cri;

    private GuildGuardianStUpConfirmRequest()
    {
    }

    /// <summary>
    /// Arguments go uid, mhp, atk, matk, def, mdef, cri; six ints in a row are easy to swap, and
    /// nothing here can detect it.
    /// </summary>
    public GuildGuardianStUpConfirmRequest(long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
    {
        this.uid = uid;
        this.mhp = mhp;
        this.atk = atk;
        this.matk = matk;
        this.def = def;
        this.mdef = mdef;
        this.cri = cri;
    }
}

/// <summary>
/// Besides the result, this reply carries proxy_text, a string the stat-up reply does not have.
/// </summary>
public class GuildGuardianStUpConfirmResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_ST_UP_CONFIRM; } }
    public string proxy_text;
    public ServerApiResult result;
}

/// <summary>
/// The same fields as the confirm request under a different packet type, GUILD_GUARDIAN_ST_UP; its
/// reply carries only a result.
/// </summary>
public class GuildGuardianStUpRequest : RequestPacket<GuildGuardianStUpResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_ST_UP; } }
    public long uid;
    public int mhp;
    public int atk;
    public int matk;
    public int def;
    public int mdef;
    public int cri;

    private GuildGuardianStUpRequest()
    {
    }

    public GuildGuardianStUpRequest(long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
    {
        this.uid = uid;
        this.mhp = mhp;
        this.atk = atk;
        this.matk = matk;
        this.def = def;
        this.mdef = mdef;
        this.cri = cri;
    }
}

/// <summary>
/// Carries only the result of the stat-up request.
/// </summary>
public class GuildGuardianStUpResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_GUARDIAN_ST_UP; } }
    public ServerApiResult result;
}

/// <summary>
/// Takes guild_no and then three bools in the order include_member, request_login, request_ability;
/// swapped bools compile fine and cannot be caught here.
/// </summary>
public class GuildInfoGetRequest : RequestPacket<GuildInfoGetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_INFO_GET; } }
    public int guild_no;
    public bool include_member;
    public bool request_login;
    public bool request_ability;

    private GuildInfoGetRequest()
    {
    }

    public GuildInfoGetRequest(int guild_no, bool include_member, bool request_login, bool request_ability)
    {
        this.guild_no = guild_no;
        this.include_member = include_member;
        this.request_login = request_login;
        this.request_ability = request_ability;
    }
}

/// <summary>
/// info is a GuildInfo struct, so reading it into a local copies it and changes to that copy do not
/// reach the response; member_infoS stays null unless filled.
/// </summary>
public class GuildInfoGetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_INFO_GET; } }
    public GuildInfo info;
    public GuildMemberInfo[] member_infoS;
}

/// <summary>
/// Three nullable ints (arg0, leader_no, arg2) and a message; the constructor copies nulls as they
/// are.
/// </summary>
public class GuildInfoSetRequest : RequestPacket<GuildInfoSetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_INFO_SET; } }
    public int? arg0;
    public int? leader_no;
    public int? arg2;
    public string message;

    private GuildInfoSetRequest()
    {
    }

    public GuildInfoSetRequest(int? arg0, int? leader_no, int? arg2, string message)
    {
        this.arg0 = arg0;
        this.leader_no = leader_no;
        this.arg2 = arg2;
        this.message = message;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildInfoSetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_INFO_SET; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; its reply brings back both a list and a result.
/// </summary>
public class GuildLevelUpCheckRequest : RequestPacket<GuildLevelUpCheckResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_LEVEL_UP_CHECK; } }

    public GuildLevelUpCheckRequest()
    {
    }
}

/// <summary>
/// infoS holds GuildLevelUpCheckInfo rows, each with a condition type, a member count, a skill
/// array and a title, next to the overall result.
/// </summary>
public class GuildLevelUpCheckResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_LEVEL_UP_CHECK; } }
    public GuildLevelUpCheckInfo[] infoS;
    public ServerApiResult result;
}

/// <summary>
/// startIndex and count are shorts, so callers holding ints need a cast, and no value above 32767
/// can be held.
/// </summary>
public class GuildMailRequestPacket : RequestPacket<GuildMailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_MAIL; } }
    public short startIndex;
    public short count;

    private GuildMailRequestPacket()
    {
    }

    public GuildMailRequestPacket(short startIndex, short count)
    {
        this.startIndex = startIndex;
        this.count = count;
    }
}

/// <summary>
/// MailInfos is a List rather than an array and stays null until filled.
/// </summary>
public class GuildMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_MAIL; } }
    public List<MailInfo> MailInfos;
}

/// <summary>
/// Same field shape as GuildApplicationRefuseRequest: a nullable guild_no and a plain charactor_no.
/// </summary>
public class GuildMemberAddRequest : RequestPacket<GuildMemberAddRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_MEMBER_ADD; } }
    public int? guild_no;
    public int charactor_no;

    private GuildMemberAddRequest()
    {
    }

    public GuildMemberAddRequest(int? guild_no, int charactor_no)
    {
        this.guild_no = guild_no;
        this.charactor_no = charactor_no;
    }
}

/// <summary>
/// Carries only the result of the add request.
/// </summary>
public class GuildMemberAddRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_MEMBER_ADD; } }
    public ServerApiResult result;
}

/// <summary>
/// Adds a comment string to the guild and character fields; the comment is stored as passed, null
/// included.
/// </summary>
public class GuildMemberRemoveRequest : RequestPacket<GuildMemberRemoveRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_MEMBER_REMOVE; } }
    public int? guild_no;
    public int charactor_no;
    public string comment;

    private GuildMemberRemoveRequest()
    {
    }

    public GuildMemberRemoveRequest(int? guild_no, int charactor_no, string comment)
    {
        this.guild_no = guild_no;
        this.charactor_no = charactor_no;
        this.comment = comment;
    }
}

/// <summary>
/// Carries only the result of the remove request.
/// </summary>
public class GuildMemberRemoveRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_MEMBER_REMOVE; } }
    public ServerApiResult result;
}

/// <summary>
/// Unlike most requests here it has a public parameterless constructor, so new
/// GuildMessageListRequest() is valid and leaves limit_start and row_count at 0.
/// </summary>
public class GuildMessageListRequest : RequestPacket<GuildMessageListResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_MESSAGE_LIST; } }
    public int limit_start;
    public int row_count;

    public GuildMessageListRequest()
    {
    }

    public GuildMessageListRequest(int limit_start, int row_count)
    {
        this.limit_start = limit_start;
        this.row_count = row_count;
    }
}

/// <summary>
/// isNext comes with infoS and reads false when left unfilled.
/// </summary>
public class GuildMessageListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_MESSAGE_LIST; } }
    public GuildMessageElement[] infoS;
    public bool isNext;
}

/// <summary>
/// The text is stored as given, with no length or null check here.
/// </summary>
public class GuildMessagePostRequest : RequestPacket<GuildMessagePostResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_MESSAGE_POST; } }
    public string text;

    private GuildMessagePostRequest()
    {
    }

    public GuildMessagePostRequest(string text)
    {
        this.text = text;
    }
}

/// <summary>
/// Carries only the result of the post request.
/// </summary>
public class GuildMessagePostResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_MESSAGE_POST; } }
    public ServerApiResult result;
}

/// <summary>
/// Hands in several stacks at once as an array of ListInfo; the array is stored by reference, so
/// later changes to it change the request.
/// </summary>
public class GuildPaymentListRequest : RequestPacket<GuildPaymentListRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_PAYMENT_LIST; } }
    public GuildPaymentListRequest.ListInfo[] infoS;

    private GuildPaymentListRequest()
    {
    }

    public GuildPaymentListRequest(GuildPaymentListRequest.ListInfo[] infoS)
    {
        this.infoS = infoS;
    }

    /// <summary>A stack handed in: its unique number, how many, and whether it lies in the guild garage.</summary>
    public class ListInfo
    {
        public long item_uid;
        public int amount;
        public bool is_garage;
    }
}

public class GuildPaymentListRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_PAYMENT_LIST; } }
    public ServerApiResult result;
}

/// <summary>
/// The one-stack form of GuildPaymentListRequest: the three fields of ListInfo laid out directly on
/// the request.
/// </summary>
public class GuildPaymentRequest : RequestPacket<GuildPaymentRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_PAYMENT; } }
    public long item_uid;
    public int amount;
    public bool is_garage;

    private GuildPaymentRequest()
    {
    }

    public GuildPaymentRequest(long item_uid, int amount, bool is_garage)
    {
        this.item_uid = item_uid;
        this.amount = amount;
        this.is_garage = is_garage;
    }
}

/// <summary>
/// Carries only the result of the payment request.
/// </summary>
public class GuildPaymentRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_PAYMENT; } }
    public ServerApiResult result;
}

/// <summary>
/// Asks by charactor_no; the reply returns a guild_no plus two permission flags.
/// </summary>
public class GuildPermissionGetRequest : RequestPacket<GuildPermissionGetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_PERMISSION_GET; } }
    public int charactor_no;

    private GuildPermissionGetRequest()
    {
    }

    public GuildPermissionGetRequest(int charactor_no)
    {
        this.charactor_no = charactor_no;
    }
}

public class GuildPermissionGetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_PERMISSION_GET; } }
    public int guild_no;
    public bool permission_garage;
    public bool permission_scout;
}

/// <summary>
/// The constructor takes scout before garage, while GuildPermissionGetRespons lists
/// permission_garage first; passing two bools by position the other way round swaps the permissions
/// without any error.
/// </summary>
public class GuildPermissionSetRequest : RequestPacket<GuildPermissionSetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_PERMISSION_SET; } }
    public int charactor_no;
    public bool scout_permission;
    public bool garage_permission;

    private GuildPermissionSetRequest()
    {
    }

    public GuildPermissionSetRequest(int charactor_no, bool scout_permission, bool garage_permission)
    {
        this.charactor_no = charactor_no;
        this.scout_permission = scout_permission;
        this.garage_permission = garage_permission;
    }
}

/// <summary>
/// Carries only the result of the permission change.
/// </summary>
public class GuildPermissionSetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_PERMISSION_SET; } }
    public ServerApiResult result;
}

/// <summary>
/// guild_no is nullable and is copied as given.
/// </summary>
public class GuildRecruitGetRequest : RequestPacket<GuildRecruitGetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_GET; } }
    public int? guild_no;

    private GuildRecruitGetRequest()
    {
    }

    public GuildRecruitGetRequest(int? guild_no)
    {
        this.guild_no = guild_no;
    }
}

/// <summary>
/// amount is a byte, so it holds 0 to 255, and the levels are shorts: the same types
/// GuildRecruitSetRequest sends.
/// </summary>
public class GuildRecruitGetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_GET; } }
    public byte amount;
    public short lv_max;
    public short lv_min;
    public string message;
    public int policy;
}

/// <summary>
/// The reply to GuildRecruitListRecommended, the last class in this file; it reuses
/// GuildRecruitListRespons.GuildRecruitInfo for its entries but has no exist_next flag.
/// </summary>
public class GuildRecruitListRecommendedRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_LIST_RECOMMENDED; } }
    public GuildRecruitListRespons.GuildRecruitInfo[] infoS;
}

/// <summary>
/// Pages by start_guild_no, copied without a check.
/// </summary>
public class GuildRecruitListRequest : RequestPacket<GuildRecruitListRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_LIST; } }
    public int start_guild_no;

    private GuildRecruitListRequest()
    {
    }

    public GuildRecruitListRequest(int start_guild_no)
    {
        this.start_guild_no = start_guild_no;
    }
}

/// <summary>
/// exist_next comes with infoS and reads false when left unfilled.
/// </summary>
public class GuildRecruitListRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_LIST; } }
    public bool exist_next;
    public GuildRecruitListRespons.GuildRecruitInfo[] infoS;

    /// <summary>
    /// Marked Serializable, which lets Unity and .NET serializers store it; no other nested info
    /// class in this file carries the attribute.
    /// </summary>
    [Serializable]
    public class GuildRecruitInfo
    {
        public int guild_master_no;
        public int guild_no;
        public int max_lv;
        public string message;
        public int min_lv;
        public string name;
        public int policy;
    }
}

/// <summary>
/// The constructor goes guild_no, amount, lv_min, lv_max, message, policy; nothing checks that
/// lv_min is at most lv_max, and amount is limited to 0 to 255 by its byte type.
/// </summary>
public class GuildRecruitSetRequest : RequestPacket<GuildRecruitSetRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_SET; } }
    public int? guild_no;
    public byte amount;
    public short lv_min;
    public short lv_max;
    public string message;
    public int? policy;

    private GuildRecruitSetRequest()
    {
    }

    public GuildRecruitSetRequest(int? guild_no, byte amount, short lv_min, short lv_max, string message, int? policy)
    {
        this.guild_no = guild_no;
        this.amount = amount;
        this.lv_min = lv_min;
        this.lv_max = lv_max;
        this.message = message;
        this.policy = policy;
    }
}

/// <summary>
/// Carries only the result of the recruit request.
/// </summary>
public class GuildRecruitSetRespons : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_SET; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply's facility_exp and facility_type are parallel int arrays.
/// </summary>
public class GuildRoomFacilityEnableRentalRequestPacket : RequestPacket<GuildRoomFacilityEnableRentalResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FACILITY_ENABLE_RENTAL; } }

    public GuildRoomFacilityEnableRentalRequestPacket()
    {
    }
}

/// <summary>
/// Nothing in this class makes facility_exp and facility_type the same length.
/// </summary>
public class GuildRoomFacilityEnableRentalResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FACILITY_ENABLE_RENTAL; } }
    public int[] facility_exp;
    public int[] facility_type;
}

/// <summary>
/// Carries facility_index and a bool named arg1, copied in that order.
/// </summary>
public class GuildRoomFacilityEntryRequestPacket : RequestPacket<GuildRoomFacilityEntryResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FACILITY_ENTRY; } }
    public int facility_index;
    public bool arg1;

    private GuildRoomFacilityEntryRequestPacket()
    {
    }

    public GuildRoomFacilityEntryRequestPacket(int facility_index, bool arg1)
    {
        this.facility_index = facility_index;
        this.arg1 = arg1;
    }
}

/// <summary>
/// The result arrives next to info, room_uid and section_info, which stay at their defaults unless
/// filled.
/// </summary>
public class GuildRoomFacilityEntryResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FACILITY_ENTRY; } }
    public GuildRoomFacilityInfo[] info;
    public ServerApiResult result;
    public long room_uid;
    public GuildRoomSectionInfo section_info;
}

/// <summary>
/// Four fields in the order facility_index, facility_type, rental_date, bNewRental; rental_date is
/// a plain int, not a DateTime.
/// </summary>
public class GuildRoomFacilityRentalRequestPacket : RequestPacket<GuildRoomFacilityRentalResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FACILITY_RENTAL; } }
    public int facility_index;
    public int facility_type;
    public int rental_date;
    public bool bNewRental;

    private GuildRoomFacilityRentalRequestPacket()
    {
    }

    public GuildRoomFacilityRentalRequestPacket(int facility_index, int facility_type, int rental_date, bool bNewRental)
    {
        this.facility_index = facility_index;
        this.facility_type = facility_type;
        this.rental_date = rental_date;
        this.bNewRental = bNewRental;
    }
}

public class GuildRoomFacilityRentalResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FACILITY_RENTAL; } }
    public ServerApiResult result;
}

/// <summary>
/// Names one plot by facility_type, farm_kind and farm_index; the harvest, gain, seed, single-get
/// and time-item packets use the same three fields in the same order.
/// </summary>
public class GuildRoomFarmHarvestClearRequestPacket : RequestPacket<GuildRoomFarmHarvestClearResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_HARVEST_CLEAR; } }
    public int facility_type;
    public int farm_kind;
    public int farm_index;

    private GuildRoomFarmHarvestClearRequestPacket()
    {
    }

    public GuildRoomFarmHarvestClearRequestPacket(int facility_type, int farm_kind, int farm_index)
    {
        this.facility_type = facility_type;
        this.farm_kind = farm_kind;
        this.farm_index = farm_index;
    }
}

/// <summary>
/// Carries only the result of the clear request.
/// </summary>
public class GuildRoomFarmHarvestClearResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_HARVEST_CLEAR; } }
    public ServerApiResult result;
}

/// <summary>
/// After the three plot fields come harvest_index, two flags and gain_count: seven arguments copied
/// in order with no check.
/// </summary>
public class GuildRoomFarmHarvestGainRequestPacket : RequestPacket<GuildRoomFarmHarvestGainResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_HARVEST_GAIN; } }
    public int facility_type;
    public int farm_kind;
    public int farm_index;
    public int harvest_index;
    public bool is_gain;
    public bool is_bag;
    public int gain_count;

    private GuildRoomFarmHarvestGainRequestPacket()
    {
    }

    public GuildRoomFarmHarvestGainRequestPacket(int facility_type, int farm_kind, int farm_index, int harvest_index, bool is_gain, bool is_bag, int gain_count)
    {
        this.facility_type = facility_type;
        this.farm_kind = farm_kind;
        this.farm_index = farm_index;
        this.harvest_index = harvest_index;
        this.is_gain = is_gain;
        this.is_bag = is_bag;
        this.gain_count = gain_count;
    }
}

/// <summary>
/// Carries only the result of the gain request.
/// </summary>
public class GuildRoomFarmHarvestGainResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_HARVEST_GAIN; } }
    public ServerApiResult result;
}

/// <summary>
/// The three plot fields alone, copied in order.
/// </summary>
public class GuildRoomFarmHarvestRequestPacket : RequestPacket<GuildRoomFarmHarvestResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_HARVEST; } }
    public int facility_type;
    public int farm_kind;
    public int farm_index;

    private GuildRoomFarmHarvestRequestPacket()
    {
    }

    public GuildRoomFarmHarvestRequestPacket(int facility_type, int farm_kind, int farm_index)
    {
        this.facility_type = facility_type;
        this.farm_kind = farm_kind;
        this.farm_index = farm_index;
    }
}

public class GuildRoomFarmHarvestResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_HARVEST; } }
    /// <summary>What the ready plot gives: items, and (the mine) the guild's materials.</summary>
    public ServerApiResult result;
    /// <summary>
    /// items and materials stay null unless filled, so a reader has to allow for either being
    /// missing.
    /// </summary>
    public CatalogItemInfo[] items;
    public HarvestInfo[] materials;
}

/// <summary>
/// Takes both item_id, an int, and item_unique_id, a long; it names
/// GuildRoomFarmPlantSeedResponsePacket as its reply through the generic type.
/// </summary>
public class GuildRoomFarmPlantSeedPacket : RequestPacket<GuildRoomFarmPlantSeedResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_PLANT_SEED; } }
    public int facility_type;
    public int farm_kind;
    public int farm_index;
    public int item_id;
    public long item_unique_id;

    private GuildRoomFarmPlantSeedPacket()
    {
    }

    public GuildRoomFarmPlantSeedPacket(int facility_type, int farm_kind, int farm_index, int item_id, long item_unique_id)
    {
        this.facility_type = facility_type;
        this.farm_kind = farm_kind;
        this.farm_index = farm_index;
        this.item_id = item_id;
        this.item_unique_id = item_unique_id;
    }
}

/// <summary>
/// Carries only the result of the seed request.
/// </summary>
public class GuildRoomFarmPlantSeedResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_PLANT_SEED; } }
    public ServerApiResult result;
}

/// <summary>
/// The three plot fields alone, copied in order.
/// </summary>
public class GuildRoomFarmSingleGetRequestPacket : RequestPacket<GuildRoomFarmSingleGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_SINGLE_GET; } }
    public int facility_type;
    public int farm_kind;
    public int farm_index;

    private GuildRoomFarmSingleGetRequestPacket()
    {
    }

    public GuildRoomFarmSingleGetRequestPacket(int facility_type, int farm_kind, int farm_index)
    {
        this.facility_type = facility_type;
        this.farm_kind = farm_kind;
        this.farm_index = farm_index;
    }
}

public class GuildRoomFarmSingleGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_SINGLE_GET; } }
    /// <summary>The plot: its state (1 empty, 2 growing, 3 ready), the seed planted and the seconds until it is ready.</summary>
    public ServerApiResult result;
    /// <summary>
    /// state, seed_id and left_time read 0 until filled, and 0 is not among the states listed
    /// above.
    /// </summary>
    public int state;
    public int seed_id;
    public int left_time;
}

/// <summary>
/// The three plot fields plus the long unique number of the item used.
/// </summary>
public class GuildRoomFarmTimeItemRequestPacket : RequestPacket<GuildRoomFarmTimeItemResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_TIME_ITEM; } }
    public int facility_type;
    public int farm_kind;
    public int farm_index;
    public long item_unique_id;

    private GuildRoomFarmTimeItemRequestPacket()
    {
    }

    public GuildRoomFarmTimeItemRequestPacket(int facility_type, int farm_kind, int farm_index, long item_unique_id)
    {
        this.facility_type = facility_type;
        this.farm_kind = farm_kind;
        this.farm_index = farm_index;
        this.item_unique_id = item_unique_id;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildRoomFarmTimeItemResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FARM_TIME_ITEM; } }
    public ServerApiResult result;
}

/// <summary>
/// item_no here is a long, unlike the int item numbers in the guardian packets.
/// </summary>
public class GuildRoomFirnitureSelRequestPacket : RequestPacket<GuildRoomFurnitureSelResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FIRNITURE_SEL; } }
    public long item_no;

    private GuildRoomFirnitureSelRequestPacket()
    {
    }

    public GuildRoomFirnitureSelRequestPacket(long item_no)
    {
        this.item_no = item_no;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildRoomFurnitureSelResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_FURNITURE_SEL; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply returns an int array of categories.
/// </summary>
public class GuildRoomHouseCreateCategoryGetRequestPacket : RequestPacket<GuildRoomHouseCreateCategoryGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET; } }

    public GuildRoomHouseCreateCategoryGetRequestPacket()
    {
    }
}

public class GuildRoomHouseCreateCategoryGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET; } }
    /// <summary>The categories of furniture the house may make now.</summary>
    public int[] categories;
}

/// <summary>
/// Five arguments in the order slot_index, category, use_guild_point, use_key_item,
/// use_key_from_bag, each stored as given.
/// </summary>
public class GuildRoomHouseCreateRequestPacket : RequestPacket<GuildRoomHouseCreateResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_CREATE; } }
    public int slot_index;
    public int category;
    public int use_guild_point;
    public int use_key_item;
    public bool use_key_from_bag;

    private GuildRoomHouseCreateRequestPacket()
    {
    }

    public GuildRoomHouseCreateRequestPacket(int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
    {
        this.slot_index = slot_index;
        this.category = category;
        this.use_guild_point = use_guild_point;
        this.use_key_item = use_key_item;
        this.use_key_from_bag = use_key_from_bag;
    }
}

/// <summary>
/// Carries only the result of the create request.
/// </summary>
public class GuildRoomHouseCreateResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_CREATE; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply returns garage_max with two arrays.
/// </summary>
public class GuildRoomHouseGarageGetRequestPacket : RequestPacket<GuildRoomHouseGarageGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_GARAGE_GET; } }

    public GuildRoomHouseGarageGetRequestPacket()
    {
    }
}

public class GuildRoomHouseGarageGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_GARAGE_GET; } }
    /// <summary>The garage's room and its furniture (ids and unique numbers, in step).</summary>
    public int garage_max;
    /// <summary>
    /// Nothing here makes furniture_ids and furniture_uids the same length.
    /// </summary>
    public int[] furniture_ids;
    public long[] furniture_uids;
}

/// <summary>
/// Eight fields for one piece of furniture; pos is a Unity Vector3, a struct, so the request keeps
/// its own copy of the position passed in.
/// </summary>
public class GuildRoomHouseLayoutChangeRequestPacket : RequestPacket<GuildRoomHouseLayoutChangeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LAYOUT_CHANGE; } }
    public long item_no;
    public int change_type;
    public UnityEngine.Vector3 pos;
    public int direction;
    public long parent_item_no;
    public int attach_point;
    public int position_1;
    public int position_2;

    private GuildRoomHouseLayoutChangeRequestPacket()
    {
    }

    public GuildRoomHouseLayoutChangeRequestPacket(long item_no, int change_type, UnityEngine.Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1, int position_2)
    {
        this.item_no = item_no;
        this.change_type = change_type;
        this.pos = pos;
        this.direction = direction;
        this.parent_item_no = parent_item_no;
        this.attach_point = attach_point;
        this.position_1 = position_1;
        this.position_2 = position_2;
    }
}

/// <summary>
/// Carries only the result of the layout change.
/// </summary>
public class GuildRoomHouseLayoutChangeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LAYOUT_CHANGE; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply returns four arrays.
/// </summary>
public class GuildRoomHouseLayoutGetRequestPacket : RequestPacket<GuildRoomHouseLayoutGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LAYOUT_GET; } }

    public GuildRoomHouseLayoutGetRequestPacket()
    {
    }
}

public class GuildRoomHouseLayoutGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LAYOUT_GET; } }
    /// <summary>The placed furniture (ids, unique numbers, positions and directions, in step).</summary>
    public int[] furniture_ids;
    /// <summary>
    /// Nothing here makes the four arrays the same length.
    /// </summary>
    public long[] furniture_uids;
    public UnityEngine.Vector3[] positions;
    public int[] directions;
}

/// <summary>
/// Carries one bool, bStart.
/// </summary>
public class GuildRoomHouseLayoutStartRequestPacket : RequestPacket<GuildRoomHouseLayoutStartResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LAYOUT_START; } }
    public bool bStart;

    private GuildRoomHouseLayoutStartRequestPacket()
    {
    }

    public GuildRoomHouseLayoutStartRequestPacket(bool bStart)
    {
        this.bStart = bStart;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildRoomHouseLayoutStartResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LAYOUT_START; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply returns only a level.
/// </summary>
public class GuildRoomHouseLevelGetRequestPacket : RequestPacket<GuildRoomHouseLevelGetResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LEVEL_GET; } }

    public GuildRoomHouseLevelGetRequestPacket()
    {
    }
}

public class GuildRoomHouseLevelGetResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_LEVEL_GET; } }
    /// <summary>
    /// level reads 0 until filled.
    /// </summary>
    public int level;
}

/// <summary>
/// No fields; the reply returns an array of GuildRoomHouseSlotInfo.
/// </summary>
public class GuildRoomHouseSlotInfoRequestPacket : RequestPacket<GuildRoomHouseSlotInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_SLOT_INFO; } }

    public GuildRoomHouseSlotInfoRequestPacket()
    {
    }
}

public class GuildRoomHouseSlotInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_SLOT_INFO; } }
    public GuildRoomHouseSlotInfo[] info;
}

/// <summary>
/// A slot_index and a lock_start bool, copied in that order.
/// </summary>
public class GuildRoomHouseSlotLockRequestPacket : RequestPacket<GuildRoomHouseSlotLockResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_SLOT_LOCK; } }
    public int slot_index;
    public bool lock_start;

    private GuildRoomHouseSlotLockRequestPacket()
    {
    }

    public GuildRoomHouseSlotLockRequestPacket(int slot_index, bool lock_start)
    {
        this.slot_index = slot_index;
        this.lock_start = lock_start;
    }
}

/// <summary>
/// Carries only the result of the lock request.
/// </summary>
public class GuildRoomHouseSlotLockResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_SLOT_LOCK; } }
    public ServerApiResult result;
}

/// <summary>
/// Names the slot by slot_id, copied without a check.
/// </summary>
public class GuildRoomHouseSlotOpenRequestPacket : RequestPacket<GuildRoomHouseSlotOpenResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_SLOT_OPEN; } }
    public int slot_id;

    private GuildRoomHouseSlotOpenRequestPacket()
    {
    }

    public GuildRoomHouseSlotOpenRequestPacket(int slot_id)
    {
        this.slot_id = slot_id;
    }
}

/// <summary>
/// Carries only the result of the open request.
/// </summary>
public class GuildRoomHouseSlotOpenResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_SLOT_OPEN; } }
    public ServerApiResult result;
}

/// <summary>
/// A slot_id and the long unique number of the item used.
/// </summary>
public class GuildRoomHouseTimeItemRequestPacket : RequestPacket<GuildRoomHouseTimeItemResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_TIME_ITEM; } }
    public int slot_id;
    public long item_unique_id;

    private GuildRoomHouseTimeItemRequestPacket()
    {
    }

    public GuildRoomHouseTimeItemRequestPacket(int slot_id, long item_unique_id)
    {
        this.slot_id = slot_id;
        this.item_unique_id = item_unique_id;
    }
}

/// <summary>
/// Carries only the result of the request.
/// </summary>
public class GuildRoomHouseTimeItemResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_HOUSE_TIME_ITEM; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply returns GuildRoomMaterialInfo entries.
/// </summary>
public class GuildRoomMaterialInfoRequestPacket : RequestPacket<GuildRoomMaterialInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_MATERIAL_INFO; } }

    public GuildRoomMaterialInfoRequestPacket()
    {
    }
}

public class GuildRoomMaterialInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_MATERIAL_INFO; } }
    public GuildRoomMaterialInfo[] info;
}

/// <summary>
/// No fields; the reply returns three int arrays.
/// </summary>
public class GuildRoomRentalInfoRequestPacket : RequestPacket<GuildRoomRentalInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_RENTAL_INFO; } }

    public GuildRoomRentalInfoRequestPacket()
    {
    }
}

public class GuildRoomRentalInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_RENTAL_INFO; } }
    /// <summary>Each rental frame's facility (0: empty), its experience and the seconds left, in step.</summary>
    public int[] facility_ids;
    public int[] facility_exps;
    public int[] rest_seconds;
}

/// <summary>
/// Names the section by section_no.
/// </summary>
public class GuildRoomRentalSectionOpenRequestPacket : RequestPacket<GuildRoomRentalSectionOpenResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_RENTAL_SECTION_OPEN; } }
    public int section_no;

    private GuildRoomRentalSectionOpenRequestPacket()
    {
    }

    public GuildRoomRentalSectionOpenRequestPacket(int section_no)
    {
        this.section_no = section_no;
    }
}

/// <summary>
/// Carries only the result of the open request.
/// </summary>
public class GuildRoomRentalSectionOpenResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_ROOM_RENTAL_SECTION_OPEN; } }
    public ServerApiResult result;
}

/// <summary>
/// Same shape as GuildMailRequestPacket, two shorts, but with its own packet type and reply.
/// </summary>
public class GuildSendMailRequestPacket : RequestPacket<GuildSendMailResponsePacket>
{
    public override PacketType packetType { get { return PacketType.GUILD_SEND_MAIL; } }
    public short startIndex;
    public short count;

    private GuildSendMailRequestPacket()
    {
    }

    public GuildSendMailRequestPacket(short startIndex, short count)
    {
        this.startIndex = startIndex;
        this.count = count;
    }
}

/// <summary>
/// MailInfos is a List and stays null until filled.
/// </summary>
public class GuildSendMailResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_SEND_MAIL; } }
    public List<MailInfo> MailInfos;
}

/// <summary>
/// Both subLeaderNo and flg are ints; flg is stored as passed with no range check.
/// </summary>
public class GuildSetSubLeaderRequest : RequestPacket<GuildSetSubLeaderResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_SET_SUB_LEADER; } }
    public int subLeaderNo;
    public int flg;

    private GuildSetSubLeaderRequest()
    {
    }

    public GuildSetSubLeaderRequest(int subLeaderNo, int flg)
    {
        this.subLeaderNo = subLeaderNo;
        this.flg = flg;
    }
}

/// <summary>
/// No fields; the reply returns GuildSkillInfo entries.
/// </summary>
public class GuildSkillListRequest : RequestPacket<GuildSkillListResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_SKILL_LIST; } }

    public GuildSkillListRequest()
    {
    }
}

public class GuildSkillListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_SKILL_LIST; } }
    public GuildSkillInfo[] infoS;
}

/// <summary>
/// Names the skill by skill_no.
/// </summary>
public class GuildSkillUseRequest : RequestPacket<GuildSkillUseResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_SKILL_USE; } }
    public int skill_no;

    private GuildSkillUseRequest()
    {
    }

    public GuildSkillUseRequest(int skill_no)
    {
        this.skill_no = skill_no;
    }
}

/// <summary>
/// Carries only the result of the skill request.
/// </summary>
public class GuildSkillUseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_SKILL_USE; } }
    public ServerApiResult result;
}

/// <summary>
/// No fields; the reply carries two arrays.
/// </summary>
public class GuildStyleListRequest : RequestPacket<GuildStyleListResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_STYLE_LIST; } }

    public GuildStyleListRequest()
    {
    }
}

public class GuildStyleListResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_STYLE_LIST; } }
    /// <summary>
    /// infoS and status_infoS each stay null until filled.
    /// </summary>
    public GuildStyleEnableInfo[] infoS;
    public GuildStyleStatusInfo[] status_infoS;
}

/// <summary>
/// The fields carry a leading underscore and are copied from the like-named arguments.
/// </summary>
public class GuildStyleUseRequest : RequestPacket<GuildStyleUseResponse>
{
    public override PacketType packetType { get { return PacketType.GUILD_STYLE_USE; } }
    public int _style_no;
    public int _day;

    private GuildStyleUseRequest()
    {
    }

    public GuildStyleUseRequest(int _style_no, int _day)
    {
        this._style_no = _style_no;
        this._day = _day;
    }
}

/// <summary>
/// Declares nothing beyond packetType, so unlike most replies here it carries no result.
/// </summary>
public class GuildStyleUseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_STYLE_USE; } }
}

/// <summary>
/// The reply to GuildChangeMasterAnsRequest, with only a result.
/// </summary>
public class GuildChangeMasterAnsResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_CHANGE_MASTER_ANS; } }
    public ServerApiResult result;
}

/// <summary>
/// The reply to GuildChangeMasterAskRequest, with only a result.
/// </summary>
public class GuildChangeMasterAskResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_CHANGE_MASTER_ASK; } }
    public ServerApiResult result;
}

/// <summary>
/// The reply to GuildSetSubLeaderRequest, with only a result.
/// </summary>
public class GuildSetSubLeaderResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.GUILD_SET_SUB_LEADER; } }
    public ServerApiResult result;
}

/// <summary>
/// Pages by start_index and a flag; it shares GuildRecruitListRespons as its reply class with
/// GuildRecruitListRequest, although its own packetType differs.
/// </summary>
public class GuildRecruitListRequestOrder : RequestPacket<GuildRecruitListRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_LIST_REQUEST_ORDER; } }
    public int start_index;
    public bool is_levele_check;

    private GuildRecruitListRequestOrder()
    {
    }

    public GuildRecruitListRequestOrder(int start_index, bool is_levele_check)
    {
        this.start_index = start_index;
        this.is_levele_check = is_levele_check;
    }
}

/// <summary>
/// No fields; its reply lists GuildRecruitInfo entries without an exist_next flag.
/// </summary>
public class GuildRecruitListRecommended : RequestPacket<GuildRecruitListRecommendedRespons>
{
    public override PacketType packetType { get { return PacketType.GUILD_RECRUIT_LIST_RECOMMENDED; } }

    public GuildRecruitListRecommended()
    {
    }
}
