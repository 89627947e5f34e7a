/*
 * Evolution dungeon table whose find passes its key to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EvolutionDungeonData : DatTable<EvolutionDungeonElement>
{
    public EvolutionDungeonElement find(object a0) { return FindRow(a0); }
}
