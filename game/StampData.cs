/*
 * Stamp table with lookup by number and search by predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StampData : DatTable<StampElement>
{
    public StampElement Find(int a0) { return FindRow(a0); }
    /// <summary>
    /// Matches go into a fresh list.
    /// </summary>
    public List<StampElement> FindAll(Predicate<StampElement> match) { return new List<StampElement>(Array.FindAll(elements, match)); }
}
