using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>One row of GuildGuardianFacilityExpData: the exp an item handed in gives a facility of its type
/// (the table finds a type's rows by the leading type column).</summary>
public class GuildGuardianFacilityExpElement
{
    public int type;
    public int item_no;
    public int exp;

    /// <summary>The exp one item gives a facility of the type (none for another type).</summary>
    public int GetExp(object a0) { return Convert.ToInt32(a0) == type ? exp : 0; }
}
