/// <summary>
/// Integer codes for item kinds, numbered 0 through 11 in declaration order; each value is
/// distinct, so a kind can be compared with these constants directly.
/// </summary>
public static class ItemKind
{
    public const int EQUIPED_ARMOR = 0;
    public const int EQUIPED_WEAPON = 1;
    public const int EQUIP_ARMOR = 2;
    public const int EQUIP_WEAPON = 3;
    public const int FOR_BATTLE_ITEM = 4;
    public const int GROWTHITEM = 5;
    public const int ITEM = 6;
    public const int KIND_EXTENTION = 7;
    public const int KIND_ITEM = 8;
    public const int KIND_MATERIAL = 9;
    public const int KIND_OTHER = 10;
    public const int KIND_WEAPON_TOOL = 11;
}
