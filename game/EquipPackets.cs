/*
 * Equip packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every request names its response type through RequestPacket&lt;T&gt;. A request and its response
/// report the same PacketType.
/// </summary>
public class EquipBuffListRequestPacket : RequestPacket<EquipBuffListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EQUIP_BUFF_LIST; } }

    /// <summary>
    /// The request has no fields: its packet type alone asks for the list.
    /// </summary>
    public EquipBuffListRequestPacket()
    {
    }
}

public class EquipBuffListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_BUFF_LIST; } }
    public BuffExInfo[] BuffEx;
}

public class EquipListRequestPacket : RequestPacket<EquipListResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EQUIP_LIST; } }

    public EquipListRequestPacket()
    {
    }
}

public class EquipListResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_LIST; } }
    /// <summary>
    /// These are unique item numbers. Equipment screens either search inEquipItemList for a unique
    /// number or read one position of it.
    /// </summary>
    public long[] avatarItemList;
    public long[] inEquipItemList;

    /// <summary>
    /// Members count from 0 in declared order. The set-parts screen changes weapons under WEAPON,
    /// head clothing under HAT, accessories under ACCESSORY and other clothing under ARMOR.
    /// </summary>
    public enum EquipParts
    {
        WEAPON,
        SPECIAL_ACCESSORY,
        OVER_ARMOR,
        ARMOR,
        EQUIP_WEAPON,
        TRINKET,
        SUB_WEAPON,
        ACCESSORY,
        EAR_RINGS,
        FINGER_RINGS,
        HAT,
    }

    public enum eEquipCategory
    {
        Max,
    }
}

public class EquipPutOnRequestPacket : RequestPacket<EquipPutOnResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EQUIP_PUT_ON; } }
    public long itemUid;
    public int targetEquipSite;
    public bool arg2;

    /// <summary>
    /// Being private, this constructor leaves code outside the class with only the constructor that
    /// fills every field.
    /// </summary>
    private EquipPutOnRequestPacket()
    {
    }

    public EquipPutOnRequestPacket(long itemUid, int targetEquipSite, bool arg2)
    {
        this.itemUid = itemUid;
        this.targetEquipSite = targetEquipSite;
        this.arg2 = arg2;
    }

    public enum EquipPoint
    {
        WeaponR,
        WeaponL,
    }
}

public class EquipPutOnResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_PUT_ON; } }
    /// <summary>
    /// The server's result for the put-on request, as an integer.
    /// </summary>
    public int inResult;
}

/// <summary>
/// This response carries item numbers, not unique numbers: one per worn place and one per avatar
/// place, with the seat it applies to.
/// </summary>
public class EquipReloadResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIP_RELOAD; } }
    public int BottomsItemNo;
    public int CapsItemNo;
    public int TopsItemNo;
    public int Weapon1ItemNo;
    public int Weapon2ItemNo;
    public int avatarAccessory1ItemNo;
    public int avatarAccessory2ItemNo;
    public int avatarAccessory3ItemNo;
    public int avatarAccessory4ItemNo;
    public int avatarBottomsItemNo;
    public int avatarCapsItemNo;
    public int avatarTopsItemNo;
    public int avatarWeapon1ItemNo;
    public int avatarWeapon2ItemNo;
    public SeatNo seatId;
}

public class EquipSetEquipResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_SET_EQUIP; } }
    /// <summary>
    /// The server's result for applying a saved set, with the failList values returned alongside
    /// it.
    /// </summary>
    public ServerApiResult result;
    public long[] failList;
}

public class EquipSetSaveResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_SET_SAVE; } }
    public ServerApiResult result;
}

public class EquipTakeOffRequestPacket : RequestPacket<EquipTakeOffResponsePacket>
{
    public override PacketType packetType { get { return PacketType.EQUIP_TAKE_OFF; } }
    public long itemUniqueNo;

    private EquipTakeOffRequestPacket()
    {
    }

    public EquipTakeOffRequestPacket(long itemUniqueNo)
    {
        this.itemUniqueNo = itemUniqueNo;
    }
}

public class EquipTakeOffResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_TAKE_OFF; } }
    public int inResult;
}

public class EquipSetEquipRequest : RequestPacket<EquipSetEquipResponse>
{
    public override PacketType packetType { get { return PacketType.EQUIP_SET_EQUIP; } }
    public int setNo;
    /// <summary>
    /// Together with applyAvatar, this chooses whether the stored set's equipment, its avatar
    /// items, or both are applied.
    /// </summary>
    public bool applyEquip;
    public bool applyAvatar;

    private EquipSetEquipRequest()
    {
    }

    public EquipSetEquipRequest(int setNo, bool applyEquip, bool applyAvatar)
    {
        this.setNo = setNo;
        this.applyEquip = applyEquip;
        this.applyAvatar = applyAvatar;
    }
}

public class EquipSetSaveRequest : RequestPacket<EquipSetSaveResponse>
{
    public override PacketType packetType { get { return PacketType.EQUIP_SET_SAVE; } }
    public int setNo;
    /// <summary>
    /// The caller's arrays are stored as references, not copied, so changing them before sending
    /// changes what is sent.
    /// </summary>
    public long[] equipList;
    public long[] avatarList;

    private EquipSetSaveRequest()
    {
    }

    public EquipSetSaveRequest(int setNo, long[] equipList, long[] avatarList)
    {
        this.setNo = setNo;
        this.equipList = equipList;
        this.avatarList = avatarList;
    }
}

public class EquipSetLoadRequest : RequestPacket<EquipSetLoadResponse>
{
    public override PacketType packetType { get { return PacketType.EQUIP_SET_LOAD; } }
    /// <summary>
    /// The load request names only the set. The response gives one unique number per equipment and
    /// avatar place.
    /// </summary>
    public int setNo;

    private EquipSetLoadRequest()
    {
    }

    public EquipSetLoadRequest(int setNo)
    {
        this.setNo = setNo;
    }
}

public class EquipSetLoadResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.EQUIP_SET_LOAD; } }
    /// <summary>
    /// The result comes first, followed by a unique number for each equipment place and then each
    /// avatar place.
    /// </summary>
    public ServerApiResult result;
    public long TopsUID;
    public long BottomsUID;
    public long CapsUID;
    public long Weapon1UID;
    public long Weapon2UID;
    public long Accessory1UID;
    public long Accessory2UID;
    public long Accessory3UID;
    public long Accessory4UID;
    public long avatarTopsUID;
    public long avatarBottomsUID;
    public long avatarCapsUID;
    public long avatarWeapon1UID;
    public long avatarWeapon2UID;
    public long avatarAccessory1UID;
    public long avatarAccessory2UID;
    public long avatarAccessory3UID;
    public long avatarAccessory4UID;
}
