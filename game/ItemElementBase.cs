using System;
using System.Collections.Generic;
using System.Linq;

public class ItemElementBase
{
    public enum ITEM_MODEL_NO
    {
        AXE_NORMAL,
        BOW_NORMAL,
        DAGGER_NORMAL,
        GLOVE_NORMAL,
        GRAPPLING_WEAPON_NORMAL,
        HALBERD_NORMAL,
        HAMMER_NORMAL,
        HARP_NORMAL,
        SHIELD_NORMAL,
        SPEAR_NORMAL,
        STICK_NORMAL,
        SWORD_NORMAL,
        THROW_WEAPON_NORMAL,
        WAND_NORMAL,
        WHIP_NORMAL
    }
    public enum ITEM_SUB_KIND
    {
        ITEM_SUB_KIND_SHIELD
    }
    /// <summary>The item table's kinds (itemKind: 1 use, 2 weapon, 3 clothing, 4 collected, 6 and 7 avatar) under the names
    /// that windows compare (the sell count window's equipment, the stall's consumables and built equipment).</summary>
    public static class ItemKind
    {
        public const int Bukiso = 2;
        public const int CLOTHING = 3;
        public const int EQUIPED_ARMOR = 2;
        public const int EQUIPED_WEAPON = 3;
        public const int EQUIP_ARMOR = 3;
        public const int EQUIP_WEAPON = 2;
        public const int FOR_BATTLE_ITEM = 6;
        public const int GROWTHITEM = 7;
        public const int ITEM = 8;
        public const int KIND_EXTENTION = 9;
        public const int KIND_ITEM = 10;
        public const int KIND_MATERIAL = 11;
        public const int KIND_OTHER = 12;
        public const int KIND_WEAPON_TOOL = 13;
        public const int Kakushu_Bukiso = 3;
        public const int Shoumouhin = 1;
        public const int WEAPON = 2;
    }
    public enum ItemSubKind
    {
        Weapon_Buki_Misc
    }
    /// <summary>Item kinds (itemKind of the item data: 1 use, 2 weapon, 3 clothing, 4 collected, 6 and 7 avatar weapon and clothing)
    /// under the names the windows read, and the other categories that windows list.</summary>
    public enum NewItemKind
    {
        NONE = 0,
        ITEM = 1,
        WEAPON = 2,
        WEP = 2,
        Weapon = 2,
        CLOTH = 3,
        ARMOR = 3,
        PRO = 3,
        Armor = 3,
        HAVE_ITEM = 4,
        AVA_WEAPON = 6,
        AVA_ARMOR = 7,
        ARMOR_VOL = 100,
        CLOTH_UNIQUE,
        DEFAULT,
        EQUIPMENT_ARTS,
        EQUIPMENT_WEAPON,
        NORMAL_ITEM,
        OTHER,
        PET_EQUIPMENT,
        PET_EQUIPPED_WEAPON,
        PET_RIDING_GEAR,
        RARE_ITEM,
        USABLE,
        WEAPON_UNIQUE,
        WEAPON_VOL,
        // the item table's kinds (itemKind), as the shop's sell categories compare them
        avatar_clothing = 7,
        avatar_weapon = 6,
        clothing = 3,
        consume = 1,
        none = 0,
        soulagent = 4,
        weapon = 2
    }
    public enum NewItemSubKind
    {
        ARTS,
        ARTS_ALL,
        AXE,
        BOW,
        DAGGER,
        DEF_FACE,
        DEF_OPTION_OVERALL,
        DEF_TFOOT,
        DEF_TOP,
        GEM,
        GLOVE,
        GRAPPLING,
        HALBERD,
        HAMMER,
        HARP,
        NULL,
        ORIGIN,
        OTHER,
        SPEAR,
        STICK,
        SUB_OTHER,
        SUB_TOOL,
        SWORD,
        THROW,
        WAND,
        WHIP
    }
    public enum WeaponUniqueItemKind
    {
        /// <summary>The element stones (ElementGranrWindow lists the bag's items of this sub kind).</summary>
        GRANR_ITEM = 39
    }
}
