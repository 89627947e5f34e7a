/*
 * Looks up effect rows in a DatTable by id or number, and lists the rows flagged isPvpNecessary
 * for every PvP match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EffectData : DatTable<EffectElement>
{
    public List<EffectElement> GetAfterLoadElements() { return FindRows(); }
    public List<EffectElement> GetFirstLoadElements() { return FindRows(); }
    public List<EffectElement> GetSystemEffects() { return FindRows(); }
    public EffectElement find(string a0) { return FindRow(a0); }
    public EffectElement findElement(int a0) { return FindRow(a0); }
    public int findIndex(string a0) { return FindRowIndex(a0); }
    /// <summary>The effects that every PvP match needs loaded.</summary>
    public List<EffectElement> GetNecessaryPvPEffects()
    {
        // Array.FindAll keeps the order of elements, and when no row matches it gives an empty
        // list rather than null.
        return new List<EffectElement>(Array.FindAll(elements, e => e.isPvpNecessary));
    }
}
