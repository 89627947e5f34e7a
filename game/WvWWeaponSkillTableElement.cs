/*
 * One weapon skill table row: table id, team and its skill ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWWeaponSkillTableElement
{
    public int tableId;
    public int team;
    public List<int> skillIDList;
}
