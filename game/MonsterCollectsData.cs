/*
 * Table of MonsterCollectsElement rows, where find hands the monster number to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterCollectsData : DatTable<MonsterCollectsElement>
{
    public MonsterCollectsElement find(int monster_no) { return FindRow(monster_no); }
}
