using System;
using System.Collections.Generic;
using System.Linq;

public class SkillItemData : DatTable<SkillItemElement>
{
    public bool CompareSkill_Node(int a0, int a1) {  return default; }
    public SkillItemElement FindByTriggerType(object a0) { return FindRow(a0); }
    public List<SkillItemElement> FindDefaultSkill() { return FindRows(); }
    public SkillItemElement FindSkill(object a0) { return FindRow(a0); }
    public SkillItemElement GetLevelOneSkill(object a0) { return FindRow(a0); }
    public SkillItemElement find(int a0) { return FindRow(a0); }
}
