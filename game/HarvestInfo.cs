/*
 * Pairs an item ID with an amount of that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HarvestInfo
{
    public int amount;
    public int item_id;
}
