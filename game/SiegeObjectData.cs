/*
 * Searches the table's elements: FindByID returns the first object with that id, or null;
 * FindByPortalNo returns a new list of every match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SiegeObjectData : DatTable<SiegeObjectElement>
{
    public SiegeObjectElement FindByID(int a0) { return Array.Find(elements, e => e.id == a0); }
    /// <summary>The objects that belong to a portal.</summary>
    public List<SiegeObjectElement> FindByPortalNo(int a0) { return elements.Where(e => e.portalNo == a0).ToList(); }
}
