/*
 * An item offered for upgrading: its bag entry, master row and unique weapon or clothing values.
 */
public class UpgradeItemContainer
{
    public InventoryListResponsePacket.Bag itemInfo;
    public ItemElement itemElement;
    public ItemInfoWeaponResponsePacket weaponUniqueInfo;
    public ItemInfoClothingResponsePacket clothUniqueInfo;
}
