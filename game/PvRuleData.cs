using System;
using System.Collections.Generic;
using System.Linq;

public class PvRuleData : DatTable<PvRuleElement>
{
    public List<PvRuleElement> findShopNoList(int a0) { return FindRows(a0); }
}
