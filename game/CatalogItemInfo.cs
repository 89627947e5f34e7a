/*
 * An item number and amount; ToFullItem copies both into a new FullItemInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct CatalogItemInfo
{
    public FullItemInfo ToFullItem() { return new FullItemInfo { item_no = item_no, item_amount = item_amount }; }
    public int item_amount;
    public int item_no;
}
