using System;
using System.Collections.Generic;
using System.Linq;

public class SkillItemData : DatTable<SkillItemElement>
{
    /// <summary>Whether two skill items are one node of the skill tree: levels of the same skill (one skill_no).</summary>
    public bool CompareSkill_Node(int skillItemNoA, int skillItemNoB)
    {
        var a = find(skillItemNoA);
        var b = find(skillItemNoB);
        return a != null && b != null && a.skill_no == b.skill_no;
    }
    /// <summary>The first skill item of the trigger (a SkillItemElement.SkillTrigger).</summary>
    public SkillItemElement FindByTriggerType(object a0) { return Array.Find(elements, e => e.trigger == Convert.ToInt32(a0)); }
    public List<SkillItemElement> FindDefaultSkill() { return FindRows(); }
    public SkillItemElement FindSkill(object a0) { return FindByTriggerType(a0); }
    public SkillItemElement GetLevelOneSkill(object a0) { return FindRow(a0); }
    public SkillItemElement find(int a0) { return FindRow(a0); }
}
