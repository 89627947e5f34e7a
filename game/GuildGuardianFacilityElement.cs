using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianFacilityElement
{
    public int check_skill_lv;
    public int check_skill_type;
    public long exp_long;
    public string name;
    public int no;
    public int rank;
    public string text;
    public int type;
    public int value;
    /// <summary>The facility types (GuildGuardianWindow.GetFacilityBuffStatus: 0-5 raise a status, 6 the pen, 7 the revival's cost).</summary>
    public static class TYPE
    {
        public const int CAGE = 6;
    }
}
