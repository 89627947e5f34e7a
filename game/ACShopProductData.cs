using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A product of the shop that sells single items: its number, the item it gives and its number in the game's product list.</summary>
public class ACShopProductData
{
    public int product_id;
    public int game_id;
    public int game_product_id;
}
