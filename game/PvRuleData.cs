/*
 * A table of PvRuleElement rows with one lookup by shop number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PvRuleData : DatTable<PvRuleElement>
{
    /// <summary>
    /// Passes shop_no to the table's FindRows and returns that list of rule rows.
    /// </summary>
    public List<PvRuleElement> findShopNoList(int shop_no) { return FindRows(shop_no); }
}
