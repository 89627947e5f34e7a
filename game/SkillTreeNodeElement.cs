using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A node of a job's skill tree (table SkillTreeNodeList: jobNo, skill_item_no): the skill item it starts with.</summary>
public class SkillTreeNodeElement
{
    public int jobNo;
    public int skill_item_no;
    public SkillItemElement skillItem { get { return GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skill_item_no); } }
}
