/*
 * Guild style level table; find passes both keys to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildStyleLevelData : DatTable<GuildStyleLevelElement>
{
    public GuildStyleLevelElement find(object a0, int a1) { return FindRow(a0, a1); }
}
