/*
 * Holds a character name and an int rec, with no logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class OfficialPvPAppRecData
{
    public string charName;
    public int rec;
}
