/*
 * Skill motion row: a cool time and links to three further motion rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillMotionElement
{
    public SkillMotionElement adjustment_motion;
    public float cool_time;
    public SkillMotionElement invoke_motion;
    public SkillMotionElement spellcasting_motion;
}
