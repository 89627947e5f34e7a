using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianFacilityData : DatTable<GuildGuardianFacilityElement>
{
    public List<GuildGuardianFacilityElement> GetListFromType(int a0) { return FindRows(a0); }
    public int elementsTypeDictionary;
    public GuildGuardianFacilityElement find(object a0) { return FindRow(a0); }
}
