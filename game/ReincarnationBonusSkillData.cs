/*
 * Row table of ReincarnationBonusSkillElement; find passes an untyped key straight to FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationBonusSkillData : DatTable<ReincarnationBonusSkillElement>
{
    public ReincarnationBonusSkillElement find(object a0) { return FindRow(a0); }
}
