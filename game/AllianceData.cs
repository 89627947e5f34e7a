/*
 * A value type holding an alliance number and count, and a guild name and number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct AllianceData
{
    public int alli_no;
    public int alliance_cnt;
    public string guild_name;
    public int guild_no;
}
