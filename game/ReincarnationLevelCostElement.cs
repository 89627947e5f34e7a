/*
 * Row of ReincarnationLevelCostData holding an item count and a money amount, both ints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationLevelCostElement
{
    public int cost_item_num;
    public int cost_money;
}
