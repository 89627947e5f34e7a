/*
 * Looks up tutorial texts either by a0 through FindRow, or by name, where Array.Find returns the
 * first exact match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialTextData : DatTable<TutorialTextElement>
{
    public TutorialTextElement find(int a0) { return FindRow(a0); }
    /// <summary>The tutorial text of a name.</summary>
    public TutorialTextElement find(string name) { return Array.Find(elements, e => e.name == name); }
}
