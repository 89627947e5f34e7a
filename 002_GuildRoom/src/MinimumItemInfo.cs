using System;
using System.Collections.Generic;
using System.Linq;

public class MinimumItemInfo
{
    public MinimumItemInfo() { }
    public MinimumItemInfo(int a0, int a1) {  }
    public int item_amount;
    public int item_no;
    public int item_uid;
}
