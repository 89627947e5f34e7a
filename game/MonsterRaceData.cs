/*
 * Table of MonsterRaceElement rows, where find takes a byte id, while Monster.race is an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterRaceData : DatTable<MonsterRaceElement>
{
    public MonsterRaceElement find(byte race_id) { return FindRow(race_id); }
}
