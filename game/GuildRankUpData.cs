using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The guild levels (table file GuildRankUpData: guild_lv, need_point, member_cnt, info_wording, result_wording,
/// skillarray): the guild points a guild of the level pays to rise, the members and guild skills the next level
/// adds, and the string table names that tell of it before (info) and after (result) the rise.
/// </summary>
public class GuildRankUpData : DatTable<GuildRankUpElement>
{
    public GuildRankUpElement find(int guild_lv) { return FindRow(guild_lv); }

    public void find_WordingInfo(int a0, ref string a1, ref int[] a2)
    {
        GuildRankUpElement element = find(a0);
        if (element != null)
        {
            a1 = element.result_wording;
            a2 = element.skillarray;
        }
    }
}

public class GuildRankUpElement
{
    public int guild_lv;
    public long need_point;
    public int member_cnt;
    public string info_wording;
    public string result_wording;
    public int[] skillarray = new int[0];
}
