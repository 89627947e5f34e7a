/*
 * Table of summon events; find returns the first element matching the predicate, or null if none
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SummonEventData : DatTable<SummonEventElement>
{
    public SummonEventElement find(Predicate<SummonEventElement> match) { return Array.Find(elements, match); }
}
