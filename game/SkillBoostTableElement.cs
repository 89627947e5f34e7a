/*
 * One boost step: job experience needed, effect and cool times, as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillBoostTableElement
{
    public string coolTime;
    public string effectTime;
    public string needJobExp;
}
