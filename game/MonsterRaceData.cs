using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterRaceData : DatTable<MonsterRaceElement>
{
    public MonsterRaceElement find(byte a0) { return FindRow(a0); }
}
