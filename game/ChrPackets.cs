/*
 * Chr packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the server to make a character. The constructor takes seven plain ints after the name, so
/// swapped arguments still compile. Keep the order: sex, hair type, hair colour, body colour, job,
/// face, set.
/// </summary>
public class ChrAddRequestPacket : RequestPacket<ChrAddResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHR_ADD; } }
    public string name;
    public int sexNo;
    public int hairType;
    public int hairColorNo;
    public int bodyColorNo;
    public int jobNo;
    public int faceNo;
    public int setNo;

    /// <summary>
    /// Private, so outside code must use the full constructor. Only this class, or reflection, can
    /// build an empty request.
    /// </summary>
    private ChrAddRequestPacket()
    {
    }

    public ChrAddRequestPacket(string name, int sexNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo, int faceNo, int setNo)
    {
        this.name = name;
        this.sexNo = sexNo;
        this.hairType = hairType;
        this.hairColorNo = hairColorNo;
        this.bodyColorNo = bodyColorNo;
        this.jobNo = jobNo;
        this.faceNo = faceNo;
        this.setNo = setNo;
    }
}

public class ChrAddResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHR_ADD; } }
    /// <summary>Whether the character was made (a name taken or empty, or a full account, refuses it).</summary>
    public ServerApiResult result;
}

/// <summary>
/// Avatar of a character given by number: its looks (sex, face, hair, body colour) and one number
/// for each avatar slot, from head to accessory D.
/// </summary>
public class ChrAvatar2ResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHR_AVATAR2; } }
    public int inCharactorNumber;
    public int inSexNo;
    public int inFaceNo;
    public int inHairType;
    public int inHairColorNo;
    public int inBody_color_no;
    public int avatarHead_no;
    public int avatarTops_no;
    public int avatarBottoms_no;
    public int avatarRightweapon_no;
    public int avatarLeftweapon_no;
    public int avatarAccessoryA_no;
    public int avatarAccessoryB_no;
    public int avatarAccessoryC_no;
    public int avatarAccessoryD_no;
}

/// <summary>
/// The same avatar slots as ChrAvatar2ResponsePacket, under another packet type. It is keyed by
/// SeatNo instead of a character number, and it carries a second set of in*_no part numbers beside
/// the avatar ones.
/// </summary>
public class ChrAvatarResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHRAVATAR; } }
    public int avatarAccessoryA_no;
    public int avatarAccessoryB_no;
    public int avatarAccessoryC_no;
    public int avatarAccessoryD_no;
    public int avatarBottoms_no;
    public int avatarHead_no;
    public int avatarLeftweapon_no;
    public int avatarRightweapon_no;
    public int avatarTops_no;
    public int inBody_color_no;
    public int inBottoms_no;
    public int inFace_no;
    public int inHair_color_no;
    public int inHair_no;
    public int inHead_no;
    public int inLeftweapon_no;
    public int inRightweapon_no;
    public SeatNo inSeatNumber;
    public int inSex_no;
    public int inTops_no;
}

/// <summary>
/// The request carries only a selected item's uid. Request and response share CHR_GENDER_CHANGE,
/// and the response brings back gender, face_type and hair_type along with result.
/// </summary>
public class ChrGenderChangeRequestPacket : RequestPacket<ChrGenderChangeResponse>
{
    public override PacketType packetType { get { return PacketType.CHR_GENDER_CHANGE; } }
    public long selectItemUID;

    private ChrGenderChangeRequestPacket()
    {
    }

    public ChrGenderChangeRequestPacket(long selectItemUID)
    {
        this.selectItemUID = selectItemUID;
    }
}

public class ChrGenderChangeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHR_GENDER_CHANGE; } }
    public int face_type;
    public int gender;
    public int hair_type;
    public ServerApiResult result;
}

/// <summary>
/// Asks for the character on a seat, given as SeatNo; the answer's inSeatNumber has the same type.
/// </summary>
public class ChrInfoRequestPacket : RequestPacket<ChrInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHR_INFO; } }
    public SeatNo seatId;

    private ChrInfoRequestPacket()
    {
    }

    public ChrInfoRequestPacket(SeatNo seatId)
    {
        this.seatId = seatId;
    }
}

public class ChrInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHRINFO; } }
    public int WvWRank;
    public int alli_no;
    public int autorun_status;
    public float base_chargeSpeed;
    public int eventstaff_type;
    public string guild_name;
    public int guild_no;
    /// <summary>
    /// hp_rate_100, level and teamType can be null, unlike the int fields beside them. Check
    /// HasValue before reading them, because a null is not the same as 0.
    /// </summary>
    public int? hp_rate_100;
    public string inCharaName;
    public int inPlayerNo;
    public int inProfession;
    public SeatNo inSeatNumber;
    public int? level;
    public float move_speed_rate;
    public int reincarnationCount;
    public GameConstants.TeamType? teamType;
}

public class ChrListRequestPacket : RequestPacket<ChrListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHR_LIST; } }

    public ChrListRequestPacket()
    {
    }
}

public class ChrListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHR_LIST; } }
    public LoginCharacterInfo[] inCharaInfo;
    /// <summary>
    /// inChrNum is a byte (0 to 255) held apart from inCharaInfo, whose Length is the number of
    /// rows actually present.
    /// </summary>
    public byte inChrNum;
    public int inLastLoginCharacterNo;

    /// <summary>
    /// A struct: reading an element of inCharaInfo gives a copy, so changing a field of that copy
    /// leaves the array unchanged unless it is written back by index. inFieldNo may be null.
    /// </summary>
    public struct LoginCharacterInfo
    {
        public string inCharaName;
        public int inCharaNo;
        public int? inFieldNo;
        public int wvw_clone_player_no;
    }
}

public class ChrStatCalcRequestPacket : RequestPacket<ChrStatCalcResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHR_STAT_CALC; } }
    public short in_DEX;
    public short in_STR;
    public short in_INT;
    public short in_MEN;
    public short in_VIT;
    public bool wvw_mode;

    private ChrStatCalcRequestPacket()
    {
    }

    /// <summary>
    /// All five stats are short, so swapped arguments compile silently. The order here is DEX, STR,
    /// INT, MEN, VIT.
    /// </summary>
    public ChrStatCalcRequestPacket(short in_DEX, short in_STR, short in_INT, short in_MEN, short in_VIT, bool wvw_mode)
    {
        this.in_DEX = in_DEX;
        this.in_STR = in_STR;
        this.in_INT = in_INT;
        this.in_MEN = in_MEN;
        this.in_VIT = in_VIT;
        this.wvw_mode = wvw_mode;
    }
}

/// <summary>
/// Answer to a stat calculation. result uses StatusApplyResponsepPacket's Result type, and status
/// is a whole ChrStatResponsePacket.
/// </summary>
public class ChrStatCalcResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.CHR_STAT_CALC; } }
    public StatusApplyResponsepPacket.Result result;
    public ChrStatResponsePacket status;
}

public class ChrStatRequestPacket : RequestPacket<ChrStatResponsePacket>
{
    public override PacketType packetType { get { return PacketType.CHR_STAT; } }

    public ChrStatRequestPacket()
    {
    }
}

/// <summary>
/// The full stat sheet. Most stats are short (up to 32767), and the attribute and job numbers are
/// bytes (up to 255). Experience differs in width: inNowExp and inNeedExp are long, while the job
/// experience fields are int.
/// </summary>
public class ChrStatResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_CHRSTAT; } }
    public int Inspection;
    public int RankId;
    public byte inATKAttributeNo;
    public short inAddMagicDEF;
    public short inAddPhysicDEF;
    public int inAdventurePoint;
    public short inBaseDEX;
    public short inBaseINT;
    public short inBaseLv;
    public short inBaseMEN;
    public short inBaseSTR;
    public short inBaseVIT;
    public byte inDEFAttributeNo;
    public string inGuildName;
    public short inHIT;
    public int inHP;
    public int inHaveMoney;
    public short inJobLv;
    public int inJobNeedExp;
    public byte inJobNo;
    public int inJobNowExp;
    public short inMaxATK;
    public int inMaxHP;
    public short inMaxMATK;
    public int inMaxSP;
    public int inMaxWeight;
    public short inMinATK;
    public short inMinMATK;
    public short inMultipleMagicDEF;
    public short inMultiplePhysicDEF;
    public long inNeedExp;
    public long inNowExp;
    public int inNowWeight;
    public int inReincarnationCount;
    public short inRevisionDEX;
    public short inRevisionINT;
    public short inRevisionMEN;
    public short inRevisionSTR;
    public short inRevisionVIT;
    public int inSP;
    public short inStatPt;
}
