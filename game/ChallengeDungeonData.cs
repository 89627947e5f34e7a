/*
 * A table of challenge dungeons whose Find hands a number to the inherited FindRow and returns
 * that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ChallengeDungeonData : DatTable<ChallengeDungeonElement>
{
    public ChallengeDungeonElement Find(int a0) { return FindRow(a0); }
}
