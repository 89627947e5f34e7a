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
    public static class ItemKind
    {
        public const int Bukiso = 0;
        public const int CLOTHING = 1;
        public const int EQUIPED_ARMOR = 2;
        public const int EQUIPED_WEAPON = 3;
        public const int EQUIP_ARMOR = 4;
        public const int EQUIP_WEAPON = 5;
        public const int FOR_BATTLE_ITEM = 6;
        public const int GROWTHITEM = 7;
        public const int ITEM = 8;
        public const int KIND_EXTENTION = 9;
        public const int KIND_ITEM = 10;
        public const int KIND_MATERIAL = 11;
        public const int KIND_OTHER = 12;
        public const int KIND_WEAPON_TOOL = 13;
        public const int Kakushu_Bukiso = 14;
        public const int Shoumouhin = 15;
        public const int WEAPON = 16;
    }
    public enum ItemSubKind
    {
        Weapon_Buki_Misc
    }
    public enum NewItemKind
    {
        ARMOR,
        ARMOR_VOL,
        AVA_ARMOR,
        AVA_WEAPON,
        Armor,
        CLOTH,
        CLOTH_UNIQUE,
        DEFAULT,
        EQUIPMENT_ARTS,
        EQUIPMENT_WEAPON,
        HAVE_ITEM,
        ITEM,
        NONE,
        NORMAL_ITEM,
        OTHER,
        PET_EQUIPMENT,
        PET_EQUIPPED_WEAPON,
        PET_RIDING_GEAR,
        PRO,
        RARE_ITEM,
        USABLE,
        WEAPON,
        WEAPON_UNIQUE,
        WEAPON_VOL,
        WEP,
        Weapon,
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
        GRANR_ITEM
    }
}
