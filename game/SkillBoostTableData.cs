using System;
using System.Collections.Generic;
using System.Linq;

public class SkillBoostTableData : DatTable<SkillBoostTableElement>
{
    public SkillBoostTableElement FindIdx(int a0) { return FindRow(a0); }
    /// <summary>The number of boost steps in the table.</summary>
    public int GetSkillBoostTableNum()
    {
        return elements.Length;
    }
}
