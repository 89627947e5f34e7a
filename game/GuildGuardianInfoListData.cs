/*
 * A guardian info table; find(int) returns FindRow's row for that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianInfoListData : DatTable<GuildGuardianInfoListElement>
{
    public GuildGuardianInfoListElement find(int a0) { return FindRow(a0); }
}
