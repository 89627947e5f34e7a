using System;
using System.Collections.Generic;
using System.Linq;

public class WvWWeaponSkillTableData : DatTable<WvWWeaponSkillTableElement>
{
    public List<WvWWeaponSkillTableElement> FindTableList(int a0, System.Action<object> a1, bool a2) { return FindRows(a0, a1, a2); }
}
