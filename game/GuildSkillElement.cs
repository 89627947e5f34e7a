/*
 * One guild skill row: the skill's name and its effect value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildSkillElement
{
    public int effect_value;
    public string skill_name;
}
