/*
 * Row of ReincarnationBonusSkillData carrying one value, a bonus skill item number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationBonusSkillElement
{
    public int bonus_skillitem_no;
}
