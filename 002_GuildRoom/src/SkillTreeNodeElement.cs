using System;
using System.Collections.Generic;
using System.Linq;

public class SkillTreeNodeElement
{
    public int jobNo;
    public SkillItemElement skillItem;
}
