/*
 * A facility table that, once loaded, also groups its rows by type, so GetListFromType answers
 * from a dictionary instead of scanning; find passes its key to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianFacilityData : DatTable<GuildGuardianFacilityElement>
{
    /// <summary>The facilities of one type (GuildGuardianFacilityElement.TYPE), in table order.</summary>
    public List<GuildGuardianFacilityElement> GetListFromType(int a0)
    {
        List<GuildGuardianFacilityElement> list;
        // A known type returns the stored list itself, so changing it changes the table's
        // grouping; an unknown type, or any type before OnLoaded has run, gets a new empty list.
        return elementsTypeDictionary.TryGetValue(a0, out list) ? list : new List<GuildGuardianFacilityElement>();
    }
    /// <summary>The facilities by type, built when the table is read.</summary>
    public Dictionary<int, List<GuildGuardianFacilityElement>> elementsTypeDictionary = new Dictionary<int, List<GuildGuardianFacilityElement>>();
    public GuildGuardianFacilityElement find(object a0) { return FindRow(a0); }

    protected override void OnLoaded()
    {
        // Clearing first keeps a second load from adding each row twice.
        elementsTypeDictionary.Clear();
        foreach (var ele in elements)
        {
            if (!elementsTypeDictionary.ContainsKey(ele.type)) elementsTypeDictionary[ele.type] = new List<GuildGuardianFacilityElement>();
            elementsTypeDictionary[ele.type].Add(ele);
        }
    }
}
