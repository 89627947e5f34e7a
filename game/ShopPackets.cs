/*
 * Shop packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has no fields of its own, so the packet type is the whole request; the response returns only
/// result.
/// </summary>
public class ShopCourseAffectRequest : RequestPacket<ShopCourseAffectResponse>
{
    public override PacketType packetType { get { return PacketType.SHOP_COURSE_AFFECT; } }

    public ShopCourseAffectRequest()
    {
    }
}

public class ShopCourseAffectResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SHOP_COURSE_AFFECT; } }
    public ServerApiResult result;
}

/// <summary>
/// Its public constructors fill it in one of two forms: product_no, or arg0 with game_product_id.
/// Both forms set target_character_no and arg2.
/// </summary>
public class ShopProductConsumeRequest : RequestPacket<ShopProductConsumeResponse>
{
    public override PacketType packetType { get { return PacketType.SHOP_PRODUCT_CONSUME; } }
    public int product_no;
    public int target_character_no;
    public bool arg2;
    public int arg0;
    public int game_product_id;

    /// <summary>
    /// Private, so outside code must use one of the two forms below.
    /// </summary>
    private ShopProductConsumeRequest()
    {
    }

    public ShopProductConsumeRequest(int product_no, int target_character_no, bool arg2)
    {
        this.product_no = product_no;
        this.target_character_no = target_character_no;
        this.arg2 = arg2;
    }

    /// <summary>
    /// Leaves product_no at its default of 0, while the first constructor leaves arg0 and
    /// game_product_id at 0, so only one form's numbers are ever set.
    /// </summary>
    public ShopProductConsumeRequest(int arg0, int target_character_no, bool arg2, int game_product_id)
    {
        this.arg0 = arg0;
        this.target_character_no = target_character_no;
        this.arg2 = arg2;
        this.game_product_id = game_product_id;
    }
}

public class ShopProductConsumeResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SHOP_PRODUCT_CONSUME; } }
    public ServerApiResult result;
}

/// <summary>
/// Names the product by game_product_id, the same field that the second form of
/// ShopProductConsumeRequest uses.
/// </summary>
public class ShopRandomStatusProductGainRequest : RequestPacket<ShopRandomStatusProductGainResponse>
{
    public override PacketType packetType { get { return PacketType.SHOP_RANDOM_STATUS_PRODUCT_GAIN; } }
    public int game_product_id;
    public int target_character_no;

    private ShopRandomStatusProductGainRequest()
    {
    }

    public ShopRandomStatusProductGainRequest(int game_product_id, int target_character_no)
    {
        this.game_product_id = game_product_id;
        this.target_character_no = target_character_no;
    }
}

public class ShopRandomStatusProductGainResponse : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.SHOP_RANDOM_STATUS_PRODUCT_GAIN; } }
    /// <summary>
    /// Returns the gained statuses as inventory AdditionalStatus_New entries, alongside result.
    /// </summary>
    public InventoryListResponsePacket.AdditionalStatus_New[] additional_status;
    public ServerApiResult result;
}
