/*
 * Row table of ReincarnationLevelCostElement; find passes any key object unchanged to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationLevelCostData : DatTable<ReincarnationLevelCostElement>
{
    public ReincarnationLevelCostElement find(object a0) { return FindRow(a0); }
}
