/// <summary>
/// An enum with three NPC kinds: casino, item shop, and weapon and armor shop.
/// </summary>
public enum NPCType
{
    Casino,
    ItemShop,
    WeaponAndArmorShop
}
