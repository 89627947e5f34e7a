using System;
using System.Collections.Generic;
using System.Linq;

public class CatalogItemInfo
{
    public FullItemInfo ToFullItem() {  return default; }
    public int item_amount;
    public int item_no;
}
