using System;
using System.Collections.Generic;
using System.Linq;

public class JobDefaultSkillData : DatTable<JobDefaultSkillElement>
{
    /// <summary>The skill item numbers a job starts with, or null when the job has no row.</summary>
    public int[] Find(byte a0)
    {
        var ele = Array.Find(elements, e => e.job_no == a0);
        return ele != null ? ele.skill_item_noS : null;
    }
}
