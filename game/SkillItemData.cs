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
    /// <summary>The skills every character has from the start (IsDefaultSKill).</summary>
    public List<SkillItemElement> FindDefaultSkill() { return elements.Where(e => e.IsDefaultSKill).ToList(); }
    public SkillItemElement FindSkill(object a0) { return FindByTriggerType(a0); }
    /// <summary>The first level of the skill line of skill item skillItemNo.</summary>
    public SkillItemElement GetLevelOneSkill(int skillItemNo)
    {
        var item = find(skillItemNo);
        return item == null ? null : elements.FirstOrDefault(e => e.skill_no == item.skill_no && e.skill_level == 1);
    }
    public SkillItemElement find(int a0) { return FindRow(a0); }
}
