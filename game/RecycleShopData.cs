using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>What the recycle point trades: a row (id, the shop item of the trade request) gives item_count of item_no
/// for point recycle points.</summary>
public class RecycleShopData : DatTable<RecycleShopElement>
{
    public RecycleShopElement find(int id) { return FindRow(id); }
}

public class RecycleShopElement
{
    public int id;
    public int item_no;
    public int item_count;
    public int point;
}
