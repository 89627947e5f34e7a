using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterData : DatTable<Monster>
{
    public Monster find(int a0) { return Array.Find(elements, m => m.monster_no == a0); }
}
