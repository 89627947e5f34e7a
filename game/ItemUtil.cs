/*
 * Item helpers of the avatar and shortcut code: the weapon category of an equipped item (its sub
 * kind), the category of the off-hand weapon, the dual wield type of a pair, whether a category
 * is held with both hands (learned from the weapons looked up), and the check before a recovery
 * item is used from a shortcut: with HP and SP both full it is not used and the player is told.
 */
using System.Collections.Generic;

public static class ItemUtil
{
    /// <summary>Category of "no weapon".</summary>
    public const byte NO_WEAPON = 0;

    static readonly HashSet<byte> s_TwoHandCategories = new HashSet<byte>();

    static ItemElement Find(int itemId)
    {
        return itemId != 0 ? GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId) : null;
    }

    /// <summary>Weapon category of the item itemId (NO_WEAPON when it is no weapon).</summary>
    public static byte GetWeaponCategory(int itemId)
    {
        ItemElement element = Find(itemId);
        if (element == null || !(element.isWeapon || element.isAvatarWeapon))
        {
            return NO_WEAPON;
        }
        if (element.isTwoHandWeapon)
        {
            s_TwoHandCategories.Add(element.itemsubKind);
        }
        return element.itemsubKind;
    }

    /// <summary>Weapon category of the off-hand item (NO_WEAPON for a shield or nothing).</summary>
    public static byte GetLeftWeaponCategory(int leftItemId)
    {
        return GetWeaponCategory(leftItemId);
    }

    /// <summary>Dual wield type of a pair: the off-hand category when the off-hand weapon can be held with the main one.</summary>
    public static byte GetDualType(int rightItemId, int leftItemId)
    {
        ItemElement right = Find(rightItemId);
        ItemElement left = Find(leftItemId);
        if (right == null || left == null || !left.isWeapon || !left.dualEquip)
        {
            return NO_WEAPON;
        }
        return GetWeaponCategory(leftItemId);
    }

    public static bool IsTwoHandWeapon(byte category)
    {
        return s_TwoHandCategories.Contains(category);
    }

    /// <summary>False (and tells the player) when HP and SP are both full, so a recovery item would be wasted.</summary>
    public static bool UseCheckRecoveryItemWithPopUp(ItemElement element, bool isHPMax, bool isSPMax)
    {
        if (element == null)
        {
            return false;
        }
        if (isHPMax && isSPMax)
        {
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SystemUI1), true);
            return false;
        }
        return true;
    }
}
