using System;
using System.Collections.Generic;
using System.Linq;

public class PvRuleElement
{
    public int shopNo;
    public int teamType;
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
