/*
 * Struct pairing a skill item number with a cool speed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct SkillAdjustStatus
{
    public float coolSpeed;
    public int skillitem_no;
}
