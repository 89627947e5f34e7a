/*
 * Guild style table; find hands its key straight to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildStyleData : DatTable<GuildStyleElement>
{
    public GuildStyleElement find(object a0) { return FindRow(a0); }
}
