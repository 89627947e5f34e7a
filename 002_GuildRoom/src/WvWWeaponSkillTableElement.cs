using System;
using System.Collections.Generic;
using System.Linq;

public class WvWWeaponSkillTableElement
{
    public List<int> skillIDList;
}
