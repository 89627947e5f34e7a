/*
 * Weapon packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends weapon_uid and insitem_no under WEAPON_ELEMENT_ADD; RequestPacket's type argument pairs it
/// with WeaponElementAddResponse.
/// </summary>
public class WeaponElementAddRequest : RequestPacket<WeaponElementAddResponse>
{
    public override PacketType packetType { get { return PacketType.WEAPON_ELEMENT_ADD; } }
    public long weapon_uid;
    public int insitem_no;

    /// <summary>
    /// Private, so callers outside the class must pass both values through the public constructor.
    /// </summary>
    private WeaponElementAddRequest()
    {
    }

    public WeaponElementAddRequest(long weapon_uid, int insitem_no)
    {
        this.weapon_uid = weapon_uid;
        this.insitem_no = insitem_no;
    }
}

/// <summary>
/// Answer of WEAPON_ELEMENT_ADD, carrying only a ServerApiResult.
/// </summary>
public class WeaponElementAddResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WEAPON_ELEMENT_ADD; } }
    public ServerApiResult result;
}

/// <summary>
/// Holds the same two fields as WeaponElementAddRequest; only the packet type, WEAPON_ELEMENT_STR,
/// tells the two apart.
/// </summary>
public class WeaponElementStrRequest : RequestPacket<WeaponElementStrResponse>
{
    public override PacketType packetType { get { return PacketType.WEAPON_ELEMENT_STR; } }
    public long weapon_uid;
    public int insitem_no;

    private WeaponElementStrRequest()
    {
    }

    public WeaponElementStrRequest(long weapon_uid, int insitem_no)
    {
        this.weapon_uid = weapon_uid;
        this.insitem_no = insitem_no;
    }
}

public class WeaponElementStrResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WEAPON_ELEMENT_STR; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends four values under WEAPON_SLOT_INSTALLING: weapon_uid, insitem_no, removeitem_no and
/// remove_slotitem_no.
/// </summary>
public class WeaponSlotInstallingRequest : RequestPacket<WeaponSlotInstallingResponse>
{
    public override PacketType packetType { get { return PacketType.WEAPON_SLOT_INSTALLING; } }
    public long weapon_uid;
    public int insitem_no;
    public int removeitem_no;
    public int remove_slotitem_no;

    private WeaponSlotInstallingRequest()
    {
    }

    /// <summary>
    /// Takes the four values in field order and stores each one unchanged.
    /// </summary>
    public WeaponSlotInstallingRequest(long weapon_uid, int insitem_no, int removeitem_no, int remove_slotitem_no)
    {
        this.weapon_uid = weapon_uid;
        this.insitem_no = insitem_no;
        this.removeitem_no = removeitem_no;
        this.remove_slotitem_no = remove_slotitem_no;
    }
}

/// <summary>
/// Like the other weapon answers, it returns only a ServerApiResult under its request's PacketType.
/// </summary>
public class WeaponSlotInstallingResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WEAPON_SLOT_INSTALLING; } }
    public ServerApiResult result;
}

/// <summary>
/// Sends weapon_uid and slot_unlock_item_no under WEAPON_SLOT_LOCK_RELEASE.
/// </summary>
public class WeaponSlotLockReleaseRequest : RequestPacket<WeaponSlotLockReleaseResponse>
{
    public override PacketType packetType { get { return PacketType.WEAPON_SLOT_LOCK_RELEASE; } }
    public long weapon_uid;
    public int slot_unlock_item_no;

    private WeaponSlotLockReleaseRequest()
    {
    }

    /// <summary>
    /// This is the only public way to build the request; both fields come from its arguments.
    /// </summary>
    public WeaponSlotLockReleaseRequest(long weapon_uid, int slot_unlock_item_no)
    {
        this.weapon_uid = weapon_uid;
        this.slot_unlock_item_no = slot_unlock_item_no;
    }
}

/// <summary>
/// Answer of WEAPON_SLOT_LOCK_RELEASE; every response in this file holds just a result field.
/// </summary>
public class WeaponSlotLockReleaseResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.WEAPON_SLOT_LOCK_RELEASE; } }
    public ServerApiResult result;
}
