using System;
using System.Collections.Generic;
using System.Linq;

public class FieldMonsterData
{
    public void Clear() {  }
    public List<FieldMonster> GetMobsInField(object a0) {  return default; }
}
