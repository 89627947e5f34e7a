using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What the merchants' shops sell (table file ShopItemData: shopNo, itemNo): one row an item of a shop, in the
/// order the shop lists them. A merchant NPC keeps its shops in NPCData's shopNoS.
/// </summary>
public class ShopItemData : DatTable<ShopItemData.Row>
{
    public class Row
    {
        public int shopNo;
        public int itemNo;
    }

    /// <summary>The item numbers that a shop sells.</summary>
    public List<int> FindItems(int shopNo)
    {
        return FindRows(shopNo).ConvertAll(row => row.itemNo);
    }
}
