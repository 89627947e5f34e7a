using System;
using System.Collections.Generic;
using System.Linq;

public class SkillBoostTableData : DatTable<SkillBoostTableElement>
{
    public SkillBoostTableElement FindIdx(int a0) { return FindRow(a0); }
    public int GetSkillBoostTableNum() {  return default; }
}
