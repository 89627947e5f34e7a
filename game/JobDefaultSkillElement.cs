using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The skills a job starts with.</summary>
public class JobDefaultSkillElement
{
    public byte job_no;
    public int[] skill_item_noS = new int[0];
}
