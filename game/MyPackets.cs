/*
 * My packets: what the client sends and what the server answers (see Packet for the format).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds one friend by character number, while MyRoomAddFriendsRequestPacket below sends an array
/// instead. Both replies carry only a ServerApiResult named Result.
/// </summary>
public class MyRoomAddFriendRequestPacket : RequestPacket<MyRoomAddFriendResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_ADD_FRIEND; } }
    public int friend_character_no;

    /// <summary>
    /// Because the parameterless constructor is private, code outside the class must go through the
    /// public constructor and supply friend_character_no.
    /// </summary>
    private MyRoomAddFriendRequestPacket()
    {
    }

    public MyRoomAddFriendRequestPacket(int friend_character_no)
    {
        this.friend_character_no = friend_character_no;
    }
}

public class MyRoomAddFriendResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_ADD_FRIEND; } }
    /// <summary>
    /// Named Result with a capital R here, while the Mob and Mobfield responses use result.
    /// </summary>
    public ServerApiResult Result;
}

public class MyRoomAddFriendsRequestPacket : RequestPacket<MyRoomAddFriendsResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_ADD_FRIENDS; } }
    /// <summary>
    /// The array reference is stored as passed, not copied, so the caller's array and the packet
    /// share the same elements.
    /// </summary>
    public int[] friend_character_nos;

    private MyRoomAddFriendsRequestPacket()
    {
    }

    public MyRoomAddFriendsRequestPacket(int[] friend_character_nos)
    {
        this.friend_character_nos = friend_character_nos;
    }
}

public class MyRoomAddFriendsResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_ADD_FRIENDS; } }
    public ServerApiResult Result;
}

/// <summary>
/// Sends a changeType number together with one MyRoomLayoutInfo, whereas
/// MyRoomGetLayoutInfoResponsePacket returns that type as an array.
/// </summary>
public class MyRoomChangeLayoutRequestPacket : RequestPacket<MyRoomChangeLayoutResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHANGE_LAYOUT; } }
    public int changeType;
    public MyRoomLayoutInfo layoutInfo;

    private MyRoomChangeLayoutRequestPacket()
    {
    }

    /// <summary>
    /// Stores the layoutInfo reference as given, and changeType is not checked against any range.
    /// </summary>
    public MyRoomChangeLayoutRequestPacket(int changeType, MyRoomLayoutInfo layoutInfo)
    {
        this.changeType = changeType;
        this.layoutInfo = layoutInfo;
    }
}

public class MyRoomChangeLayoutResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHANGE_LAYOUT; } }
    public ServerApiResult Result;
}

/// <summary>
/// open_flg is the only field, and the reply holds just a ServerApiResult.
/// </summary>
public class MyRoomChangeOpenStatusRequestPacket : RequestPacket<MyRoomChangeOpenStatusResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHANGE_OPEN_STATUS; } }
    public bool open_flg;

    private MyRoomChangeOpenStatusRequestPacket()
    {
    }

    public MyRoomChangeOpenStatusRequestPacket(bool open_flg)
    {
        this.open_flg = open_flg;
    }
}

public class MyRoomChangeOpenStatusResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHANGE_OPEN_STATUS; } }
    public ServerApiResult Result;
}

/// <summary>
/// Sends myroomType as an int. Other int type fields are TypeIds in
/// MyRoomGetSelectableTypeResponsePacket and myroom_type in MyRoomOpenRoomRequestPacket.
/// </summary>
public class MyRoomChangeTypeRequestPacket : RequestPacket<MyRoomChangeTypeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHANGE_TYPE; } }
    public int myroomType;

    private MyRoomChangeTypeRequestPacket()
    {
    }

    public MyRoomChangeTypeRequestPacket(int myroomType)
    {
        this.myroomType = myroomType;
    }
}

public class MyRoomChangeTypeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHANGE_TYPE; } }
    public ServerApiResult Result;
}

/// <summary>
/// Identifies a character by the int character_no, as the base-info and layout-info requests also
/// do.
/// </summary>
public class MyRoomCheckEnterRequestPacket : RequestPacket<MyRoomCheckEnterResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHECK_ENTER; } }
    public int character_no;

    private MyRoomCheckEnterRequestPacket()
    {
    }

    public MyRoomCheckEnterRequestPacket(int character_no)
    {
        this.character_no = character_no;
    }
}

public class MyRoomCheckEnterResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_CHECK_ENTER; } }
    public ServerApiResult Result;
}

/// <summary>
/// Pairs one recipe_id with an array of MyRoomDeliveryItemInfo, stored by reference as with the
/// friend arrays.
/// </summary>
public class MyRoomDeliveryItemRequestPacket : RequestPacket<MyRoomDeliveryItemResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_DELIVERY_ITEM; } }
    public int recipe_id;
    public MyRoomDeliveryItemInfo[] delivery_items;

    private MyRoomDeliveryItemRequestPacket()
    {
    }

    /// <summary>
    /// Both arguments are stored as given. Neither recipe_id nor the array is checked, and a null
    /// array stays null.
    /// </summary>
    public MyRoomDeliveryItemRequestPacket(int recipe_id, MyRoomDeliveryItemInfo[] delivery_items)
    {
        this.recipe_id = recipe_id;
        this.delivery_items = delivery_items;
    }
}

public class MyRoomDeliveryItemResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_DELIVERY_ITEM; } }
    public ServerApiResult Result;
}

/// <summary>
/// Has no fields, and the reply is only a ServerApiResult.
/// </summary>
public class MyRoomFinishLayoutChangeRequestPacket : RequestPacket<MyRoomFinishLayoutChangeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_FINISH_LAYOUT_CHANGE; } }

    /// <summary>
    /// The public constructor sets nothing, since the packet has no fields.
    /// </summary>
    public MyRoomFinishLayoutChangeRequestPacket()
    {
    }
}

public class MyRoomFinishLayoutChangeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_FINISH_LAYOUT_CHANGE; } }
    public ServerApiResult Result;
}

/// <summary>
/// Fetches MyRoomBaseInfo for one character_no, and the response carries Info and Result side by
/// side.
/// </summary>
public class MyRoomGetBaseInfoRequestPacket : RequestPacket<MyRoomGetBaseInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_BASE_INFO; } }
    public int character_no;

    private MyRoomGetBaseInfoRequestPacket()
    {
    }

    public MyRoomGetBaseInfoRequestPacket(int character_no)
    {
        this.character_no = character_no;
    }
}

public class MyRoomGetBaseInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_BASE_INFO; } }
    public MyRoomBaseInfo Info;
    public ServerApiResult Result;
}

/// <summary>
/// The request has no fields, and MyRoomGetCreateInfoResponsePacket declares none either, not even
/// a Result, so it adds nothing beyond ResponsePacket.
/// </summary>
public class MyRoomGetCreateInfoRequestPacket : RequestPacket<MyRoomGetCreateInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_CREATE_INFO; } }

    public MyRoomGetCreateInfoRequestPacket()
    {
    }
}

public class MyRoomGetCreateInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_CREATE_INFO; } }
}

/// <summary>
/// Same shape as the create-info pair: no request fields and a response that declares none.
/// </summary>
public class MyRoomGetDeliveryInfoRequestPacket : RequestPacket<MyRoomGetDeliveryInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_DELIVERY_INFO; } }

    public MyRoomGetDeliveryInfoRequestPacket()
    {
    }
}

public class MyRoomGetDeliveryInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_DELIVERY_INFO; } }
}

/// <summary>
/// Returns MyRoomFriendInfo[] Infos, the same element type that MyRoomGetFriendResponsePacket
/// returns.
/// </summary>
public class MyRoomGetEnableRoomsRequestPacket : RequestPacket<MyRoomGetEnableRoomsResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_ENABLE_ROOMS; } }

    public MyRoomGetEnableRoomsRequestPacket()
    {
    }
}

public class MyRoomGetEnableRoomsResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_ENABLE_ROOMS; } }
    public MyRoomFriendInfo[] Infos;
    public ServerApiResult Result;
}

/// <summary>
/// Has no fields, and its reply carries Infos and Result.
/// </summary>
public class MyRoomGetFriendRequestPacket : RequestPacket<MyRoomGetFriendResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_FRIEND; } }

    public MyRoomGetFriendRequestPacket()
    {
    }
}

public class MyRoomGetFriendResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_FRIEND; } }
    public MyRoomFriendInfo[] Infos;
    public ServerApiResult Result;
}

/// <summary>
/// The response declares no fields.
/// </summary>
public class MyRoomGetHouseGarageRequestPacket : RequestPacket<MyRoomGetHouseGarageResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_HOUSE_GARAGE; } }

    public MyRoomGetHouseGarageRequestPacket()
    {
    }
}

public class MyRoomGetHouseGarageResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_HOUSE_GARAGE; } }
}

/// <summary>
/// Asks for layouts by character_no, and the reply holds an array, MyRoomLayoutInfo[] Infos, rather
/// than a single layout.
/// </summary>
public class MyRoomGetLayoutInfoRequestPacket : RequestPacket<MyRoomGetLayoutInfoResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_LAYOUT_INFO; } }
    public int character_no;

    private MyRoomGetLayoutInfoRequestPacket()
    {
    }

    public MyRoomGetLayoutInfoRequestPacket(int character_no)
    {
        this.character_no = character_no;
    }
}

public class MyRoomGetLayoutInfoResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_LAYOUT_INFO; } }
    public MyRoomLayoutInfo[] Infos;
    public ServerApiResult Result;
}

/// <summary>
/// Has no fields, and the reply's TypeIds is an int array next to Result.
/// </summary>
public class MyRoomGetSelectableTypeRequestPacket : RequestPacket<MyRoomGetSelectableTypeResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_SELECTABLE_TYPE; } }

    public MyRoomGetSelectableTypeRequestPacket()
    {
    }
}

public class MyRoomGetSelectableTypeResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_GET_SELECTABLE_TYPE; } }
    public ServerApiResult Result;
    /// <summary>
    /// TypeIds is an int array whose order and any duplicates are exactly as the packet holds them.
    /// </summary>
    public int[] TypeIds;
}

/// <summary>
/// Sends myroom_type, and the reply carries only Result.
/// </summary>
public class MyRoomOpenRoomRequestPacket : RequestPacket<MyRoomOpenRoomResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_OPEN_ROOM; } }
    public int myroom_type;

    private MyRoomOpenRoomRequestPacket()
    {
    }

    public MyRoomOpenRoomRequestPacket(int myroom_type)
    {
        this.myroom_type = myroom_type;
    }
}

public class MyRoomOpenRoomResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_OPEN_ROOM; } }
    public ServerApiResult Result;
}

/// <summary>
/// Buys by product_id with an item_count. The reply declares no fields of its own, so it has no
/// Result to read.
/// </summary>
public class MyRoomPurchaseFurniureRequestPacket : RequestPacket<MyRoomPurchaseFurniureResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_PURCHASE_FURNIURE; } }
    public int product_id;
    public int item_count;

    private MyRoomPurchaseFurniureRequestPacket()
    {
    }

    /// <summary>
    /// item_count is stored unchecked, so zero or negative counts reach the packet as they are.
    /// </summary>
    public MyRoomPurchaseFurniureRequestPacket(int product_id, int item_count)
    {
        this.product_id = product_id;
        this.item_count = item_count;
    }
}

public class MyRoomPurchaseFurniureResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_PURCHASE_FURNIURE; } }
}

/// <summary>
/// Tagged MY_ROOM_RECEIVE_CREATE_ITEM, while the request that names it,
/// MyRoomReceiveCreateItemRequestpacket, uses MY_ROOM_RECEIVE_CREATE_ITEM_REQUESTPACKET.
/// </summary>
public class MyRoomReceiveCreateItemResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_RECEIVE_CREATE_ITEM; } }
    public ServerApiResult Result;
}

/// <summary>
/// person is a single int, and the reply is a bare Result.
/// </summary>
public class MyRoomRegistCapacityRequestPacket : RequestPacket<MyRoomRegistCapacityResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_REGIST_CAPACITY; } }
    public int person;

    private MyRoomRegistCapacityRequestPacket()
    {
    }

    /// <summary>
    /// person is stored as given, with no bounds check.
    /// </summary>
    public MyRoomRegistCapacityRequestPacket(int person)
    {
        this.person = person;
    }
}

public class MyRoomRegistCapacityResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_REGIST_CAPACITY; } }
    public ServerApiResult Result;
}

/// <summary>
/// Sends one friend_character_no, while MyRoomRemoveFriendsRequestPacket sends an array, matching
/// the add pair above.
/// </summary>
public class MyRoomRemoveFriendRequestPacket : RequestPacket<MyRoomRemoveFriendResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_REMOVE_FRIEND; } }
    public int friend_character_no;

    private MyRoomRemoveFriendRequestPacket()
    {
    }

    public MyRoomRemoveFriendRequestPacket(int friend_character_no)
    {
        this.friend_character_no = friend_character_no;
    }
}

public class MyRoomRemoveFriendResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_REMOVE_FRIEND; } }
    public ServerApiResult Result;
}

public class MyRoomRemoveFriendsRequestPacket : RequestPacket<MyRoomRemoveFriendsResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_REMOVE_FRIENDS; } }
    public int[] friend_character_nos;

    private MyRoomRemoveFriendsRequestPacket()
    {
    }

    public MyRoomRemoveFriendsRequestPacket(int[] friend_character_nos)
    {
        this.friend_character_nos = friend_character_nos;
    }
}

public class MyRoomRemoveFriendsResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_REMOVE_FRIENDS; } }
    public ServerApiResult Result;
}

/// <summary>
/// Identifies the furniture by a long item_unique_no, a 64-bit number where the other ids here are
/// int. Its reply declares no fields.
/// </summary>
public class MyRoomSellFurniureRequestPacket : RequestPacket<MyRoomSellFurniureResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_SELL_FURNIURE; } }
    public long item_unique_no;

    private MyRoomSellFurniureRequestPacket()
    {
    }

    public MyRoomSellFurniureRequestPacket(long item_unique_no)
    {
        this.item_unique_no = item_unique_no;
    }
}

public class MyRoomSellFurniureResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_SELL_FURNIURE; } }
}

/// <summary>
/// Sends recipe_id with a slot_id, and MyRoomReceiveCreateItemRequestpacket also sends a slot_id,
/// on its own.
/// </summary>
public class MyRoomStartCreateRequestPacket : RequestPacket<MyRoomStartCreateResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_START_CREATE; } }
    public int recipe_id;
    public int slot_id;

    private MyRoomStartCreateRequestPacket()
    {
    }

    /// <summary>
    /// Neither id is checked here.
    /// </summary>
    public MyRoomStartCreateRequestPacket(int recipe_id, int slot_id)
    {
        this.recipe_id = recipe_id;
        this.slot_id = slot_id;
    }
}

public class MyRoomStartCreateResponsePacket : ResponsePacket
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_START_CREATE; } }
    public ServerApiResult Result;
}

/// <summary>
/// Its reply type, MyRoomReceiveCreateItemResponsePacket, is declared above the request and carries
/// only Result.
/// </summary>
public class MyRoomReceiveCreateItemRequestpacket : RequestPacket<MyRoomReceiveCreateItemResponsePacket>
{
    public override PacketType packetType { get { return PacketType.MY_ROOM_RECEIVE_CREATE_ITEM_REQUESTPACKET; } }
    public int slot_id;

    private MyRoomReceiveCreateItemRequestpacket()
    {
    }

    public MyRoomReceiveCreateItemRequestpacket(int slot_id)
    {
        this.slot_id = slot_id;
    }
}
