using System;
using System.Collections.Generic;
using System.Linq;

public class PvRuleElement
{
    public int shopNo;
    public int teamType;
    /// <summary>The field a room of this rule plays on.</summary>
    public int map_no;
    public enum TeamType
    {
        ALL,
        MAX,
        NONE,
        NoNeed,
        None,
        Num,
        PERSONAL,
        PVP,
        eALL,
        eGuild,
        eParty
    }
}
