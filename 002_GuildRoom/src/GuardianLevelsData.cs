using System;
using System.Collections.Generic;
using System.Linq;

public class GuardianLevelsData : DatTable<GuardianLevelsElement>
{
    public GuardianLevelsElement find(int a0) { return FindRow(a0); }
    public GuardianLevelsElement findFromLevel(object a0) { return FindRow(a0); }
    public int getMaxStatusPoint() {  return default; }
}
