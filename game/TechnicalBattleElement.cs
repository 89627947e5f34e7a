using System;
using System.Collections.Generic;
using System.Linq;

public class TechnicalBattleElement
{
    public int mission_no;
    public int course;
    /// <summary>The field whose map the battle's room plays on.</summary>
    public int field_no;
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
