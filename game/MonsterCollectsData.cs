using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterCollectsData : DatTable<MonsterCollectsElement>
{
    public MonsterCollectsElement find(int a0) { return FindRow(a0); }
}
