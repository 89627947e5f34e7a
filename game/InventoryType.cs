public enum InventoryType
{
    Bag,
    Box,
    COMMON,
    CRYSTAL_CASE,
    EVOLUTION_BAG,
    Evolution_Item,
    GUILD_GARAGE,
    Garage,
    ITEM,
    Item,
    MY_BAG,
    NORMAL,
    PET,
    Runebox
}
