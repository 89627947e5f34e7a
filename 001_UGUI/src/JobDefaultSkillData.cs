using System;
using System.Collections.Generic;
using System.Linq;

public class JobDefaultSkillData : DatTable<JobDefaultSkillElement>
{
    public JobDefaultSkillElement Find(byte a0) { return FindRow(a0); }
}
