/// <summary>
/// Names six kinds of inventory item, numbered 0 to 5.
/// </summary>
public enum InventoryItemKind
{
    AvaCloth,
    AvaWeapon,
    Cloth,
    CollectItem,
    UseItem,
    Weapon
}
