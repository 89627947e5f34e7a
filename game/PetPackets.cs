/*
 * Pet packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes the state of one pet, picked by pet_uid; each constructor fills only one of the two
/// nullable fields, so a request changes either the lock or the taking mode.
/// </summary>
public class PetChangeStateRequest : RequestPacket<PetChangeStateResponse>
{
    public override PacketType packetType { get { return PacketType.PET_CHANGE_STATE; } }
    public long pet_uid;
    /// <summary>What the request changes: the lock, or whether the pet is taken along (1) or not (0); null where it changes nothing.</summary>
    public bool? locked;
    public int? taking;

    private PetChangeStateRequest()
    {
    }

    /// <summary>
    /// This is the bool overload: new PetChangeStateRequest(uid, true) sets locked to true and
    /// leaves taking null.
    /// </summary>
    public PetChangeStateRequest(long pet_uid, bool locked)
    {
        this.pet_uid = pet_uid;
        this.locked = locked;
    }

    /// <summary>
    /// This is the int overload: new PetChangeStateRequest(uid, 1) sets taking to 1 and leaves
    /// locked null, because a literal 1 cannot convert to bool.
    /// </summary>
    public PetChangeStateRequest(long pet_uid, int taking)
    {
        this.pet_uid = pet_uid;
        this.taking = taking;
    }
}

public class PetCollectionListingRequest : RequestPacket<PetCollectionListingResponse>
{
    public override PacketType packetType { get { return PacketType.PET_COLLECTION_LISTING; } }

    public PetCollectionListingRequest()
    {
    }
}

public class PetCollectionListingResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_COLLECTION_LISTING; } }
    /// <summary>
    /// Has one PetCollectionData per entry, each holding only a pet_no.
    /// </summary>
    public PetCollectionData[] infoS;
}

/// <summary>
/// A request with no fields, answered by PetDrawAllFromShopResponse, which holds only a result.
/// </summary>
public class PetDrawAllFromShopRequest : RequestPacket<PetDrawAllFromShopResponse>
{
    public override PacketType packetType { get { return PacketType.PET_DRAW_ALL_FROM_SHOP; } }

    public PetDrawAllFromShopRequest()
    {
    }
}

public class PetDrawSpecialEventRequest : RequestPacket<PetDrawSpecialEventResponse>
{
    public override PacketType packetType { get { return PacketType.PET_DRAW_SPECIAL_EVENT; } }
    public int pet_no;

    private PetDrawSpecialEventRequest()
    {
    }

    /// <summary>
    /// Sends a pet number rather than a unique pet_uid, unlike the change-state, evolve, feed,
    /// status-effect and mix requests here.
    /// </summary>
    public PetDrawSpecialEventRequest(int pet_no)
    {
        this.pet_no = pet_no;
    }
}

public class PetDrawSpecialEventResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_DRAW_SPECIAL_EVENT; } }
    public ServerApiResult result;
}

/// <summary>
/// A response-only packet carrying a pet_no and a SeatNo.
/// </summary>
public class PetEquippingStateResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PACKET_TYPE_PET_EQUPPING_STATE; } }
    public int pet_no;
    public SeatNo seatNo;
}

public class PetEvolveRequest : RequestPacket<PetEvolveResponse>
{
    public override PacketType packetType { get { return PacketType.PET_EVOLVE; } }
    public long pet_uid;

    private PetEvolveRequest()
    {
    }

    public PetEvolveRequest(long pet_uid)
    {
        this.pet_uid = pet_uid;
    }
}

public class PetEvolveResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_EVOLVE; } }
    public ServerApiResult result;
}

public class PetFeedRequest : RequestPacket<PetFeedResponse>
{
    public override PacketType packetType { get { return PacketType.PET_FEED; } }
    public long pet_uid;
    /// <summary>
    /// An array of MinimumItemInfo entries sent along with the pet's uid.
    /// </summary>
    public MinimumItemInfo[] cost_itemS;

    private PetFeedRequest()
    {
    }

    public PetFeedRequest(long pet_uid, MinimumItemInfo[] cost_itemS)
    {
        this.pet_uid = pet_uid;
        this.cost_itemS = cost_itemS;
    }
}

public class PetGetStatusEffectRequest : RequestPacket<PetGetStatusEffectResponse>
{
    public override PacketType packetType { get { return PacketType.PET_GET_STATUS_EFFECT; } }
    /// <summary>
    /// Carries the unique pet_uid together with pet_no and pet_lv; the constructor copies all
    /// three.
    /// </summary>
    public long pet_uid;
    public int pet_no;
    public int pet_lv;

    private PetGetStatusEffectRequest()
    {
    }

    public PetGetStatusEffectRequest(long pet_uid, int pet_no, int pet_lv)
    {
        this.pet_uid = pet_uid;
        this.pet_no = pet_no;
        this.pet_lv = pet_lv;
    }
}

public class PetGetStatusEffectResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_GET_STATUS_EFFECT; } }
    /// <summary>
    /// The field is nullable, so check HasValue before reading Value, or the read throws when no
    /// Info is present.
    /// </summary>
    public PetGetStatusEffectResponse.Info? info;

    /// <summary>
    /// Holds seven int stat additions: dex, hp, int, men, sp, str and vit.
    /// </summary>
    public struct Info
    {
        public int add_dex;
        public int add_hp;
        public int add_int;
        public int add_men;
        public int add_sp;
        public int add_str;
        public int add_vit;
    }
}

public class PetListingRequest : RequestPacket<PetListingResponse>
{
    public override PacketType packetType { get { return PacketType.PET_LISTING; } }

    public PetListingRequest()
    {
    }
}

public class PetMixRequest : RequestPacket<PetMixResponse>
{
    public override PacketType packetType { get { return PacketType.PET_MIX; } }
    public long pet_uid;
    /// <summary>
    /// The other pets' uids, sent beside the main pet_uid in the same request.
    /// </summary>
    public long[] cost_pet_uidS;
    /// <summary>Only reckon the mix (level after, experience gained, cost), without mixing.</summary>
    public bool calc_only;

    private PetMixRequest()
    {
    }

    public PetMixRequest(long pet_uid, long[] cost_pet_uidS, bool calc_only)
    {
        this.pet_uid = pet_uid;
        this.cost_pet_uidS = cost_pet_uidS;
        this.calc_only = calc_only;
    }
}

/// <summary>
/// Answers PetMixRequest with the level after the mix, the money cost, the gained experience, a
/// critical flag and a result.
/// </summary>
public class PetMixResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_MIX; } }
    public int after_lv;
    public int cost_money;
    public bool critical_suc;
    public int gain_exp;
    public ServerApiResult result;
}

public class PetSellRequest : RequestPacket<PetSellResponse>
{
    public override PacketType packetType { get { return PacketType.PET_SELL; } }
    /// <summary>
    /// One request can sell several pets, since PetSellConfirmMenu puts the pet_uid of every chosen
    /// pet into this array.
    /// </summary>
    public long[] pet_uidS;

    private PetSellRequest()
    {
    }

    public PetSellRequest(long[] pet_uidS)
    {
        this.pet_uidS = pet_uidS;
    }
}

public class PetSellResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_SELL; } }
    public ServerApiResult result;
    /// <summary>
    /// The sale total as an int; the client's own reckoning, PetChooseMenu.CalcSellPrice, returns 0
    /// for any list.
    /// </summary>
    public int sum_price;
}

/// <summary>
/// Answers PetChangeStateRequest with only a result, whichever field the request set.
/// </summary>
public class PetChangeStateResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_CHANGE_STATE; } }
    public ServerApiResult result;
}

public class PetDrawAllFromShopResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_DRAW_ALL_FROM_SHOP; } }
    public ServerApiResult result;
}

public class PetFeedResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_FEED; } }
    public ServerApiResult result;
}

public class PetListingResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.PET_LISTING; } }
    /// <summary>
    /// Each entry is a PetData struct, the same type that PetChooseMenu and PetSellConfirmMenu work
    /// with.
    /// </summary>
    public PetData[] infoS;
}
