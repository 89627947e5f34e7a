/*
 * A table of facility exp rows; find passes its key to FindRows and returns that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianFacilityExpData : DatTable<GuildGuardianFacilityExpElement>
{
    public List<GuildGuardianFacilityExpElement> find(object a0) { return FindRows(a0); }
}
