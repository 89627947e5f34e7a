/*
 * Table of Monster rows, where find returns the first row with a matching monster_no, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterData : DatTable<Monster>
{
    public Monster find(int monster_no) { return Array.Find(elements, m => m.monster_no == monster_no); }
}
