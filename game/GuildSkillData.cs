/*
 * Guild skill table; find looks a row up by an int and an optional byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildSkillData : DatTable<GuildSkillElement>
{
    public GuildSkillElement find(int a0, byte a1 = default) { return FindRow(a0, a1); }
}
