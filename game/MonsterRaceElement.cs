/*
 * One row of MonsterRaceData, holding a single name string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterRaceElement
{
    public string name;
}
