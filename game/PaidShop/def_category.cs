/*
 * Category enums for the paid shop: spin types, gacha kinds, shop tabs and icon types.
 */
using UnityEngine;

namespace PaidShop
{
    public enum SpinType
    {
        Gem = 0,
        Ticket = 1,
        Free = 2,
    }

    /// <summary>
    /// Stored as a byte, and values 3 to 6 have no member.
    /// </summary>
    public enum GachaCategory : byte
    {
        Non = 0,
        Free = 1,
        Avatar = 2,
        Equip = 7,
        Item = 8,
        Pet = 9,
        BeginnerAvatar = 10,
        BeginnerEquip = 11,
        BeginnerItem = 12,
        BeginnerPet = 13,
        WebView = 14,
        Voice = 15,
        Emotion = 16,
        Furniture = 17,
        Beginner = 18,
        Other = 19,
    }

    /// <summary>
    /// MAX is 7, one past Shop, which is the count of real categories from Pickup at 0 to Shop at
    /// 6.
    /// </summary>
    public enum PaidShopCategory
    {
        Pickup = 0,
        Beginner = 1,
        EquipGacha = 2,
        ItemGacha = 3,
        AvatarGacha = 4,
        Other = 5,
        Shop = 6,
        MAX = 7,
    }

    public enum IconType
    {
        None = 0,
        Gacha = 1,
        FreeGacha = 2,
        WebView = 3,
        Item = 4,
        Cource = 5,
        Direct = 6,
    }
}
