/*
 * An item offered for upgrading: its bag entry, master row and unique weapon or clothing values.
 */
public class UpgradeItemContainer
{
    public InventoryListResponsePacket.Bag itemInfo;
    /// <summary>The master row of the bag entry.</summary>
    public ItemElement itemElement { get { return itemInfo.itemElement; } }
    public ItemInfoWeaponResponsePacket weaponUniqueInfo;
    public ItemInfoClothingResponsePacket clothUniqueInfo;
}
