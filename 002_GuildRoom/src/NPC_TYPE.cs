public static class NPC_TYPE
{
    public const int FURNITURE = 0;
    // shops (ShopWindowManager, by the NPC's shopNoS), the shop box, the copper coin gacha, the warehouses
    public const int ITEM_SHOP = 1;
    public const int WEAPON_ARMOR_SHOP = 2;
    public const int SHOP_BOX = 3;
    public const int COPPER_COIN_GACHA = 4;
    public const int WAREHOUSE = 5;
    public const int GOLD_WAREHOUSE = 6;
    public const int SYVODEX = 7;
}
