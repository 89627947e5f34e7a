using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterData : DatTable<MonsterElement>
{
    public Monster find(int a0) {  return default; }
}
