using System;
using System.Collections.Generic;
using System.Linq;

public class WvWWeaponSkillTableData : DatTable<WvWWeaponSkillTableElement>
{
    /// <summary>The rows of one skill table whose team passes the filter.</summary>
    public List<WvWWeaponSkillTableElement> FindTableList(int tableId, Func<int, bool> teamFilter, bool a2)
    {
        return FindRows(tableId).FindAll(e => teamFilter(e.team));
    }
}
