using System;
using System.Collections.Generic;
using System.Linq;

public class TechnicalBattleElement
{
    public int course;
    public int lv_limit;
    public enum Course
    {
        ONE_WAY
    }
    public enum Type
    {
        RANKING
    }
}
