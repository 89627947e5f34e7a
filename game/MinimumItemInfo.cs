/*
 * Carries an item's number, amount and uid; the two-argument constructor leaves item_uid at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MinimumItemInfo
{
    public int item_amount;
    public int item_no;
    public long item_uid;
    public MinimumItemInfo() { }

    public MinimumItemInfo(int itemNo, int amount)
    {
        item_no = itemNo;
        item_amount = amount;
    }
}
