using System;
using System.Collections.Generic;
using System.Linq;

public class FieldMonster
{
    public int monster_no;
    /// <summary>The field the monster is placed in.</summary>
    public int field_no;
}
