/*
 * A table of TechnicalBattleElement rows; find hands any key object unchanged to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TechnicalBattleData : DatTable<TechnicalBattleElement>
{
    public TechnicalBattleElement find(object a0) { return FindRow(a0); }
}
