/*
 * Official PvP rules table; find looks rows up through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class OfficialPvRulesData : DatTable<OfficialPvRulesElement>
{
    public OfficialPvRulesElement find(int a0) { return FindRow(a0); }
}
