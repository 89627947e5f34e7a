/*
 * Plain data for one team member: name, numbers and level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct OfficialPvPteamMemberData
{
    public string charName;
    public int char_no;
    public int featureNo;
    public int level;
}
