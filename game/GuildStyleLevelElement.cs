/*
 * One style level row: its level and two effect bonuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildStyleLevelElement
{
    public int effect_bonus1;
    public int effect_bonus2;
    public int style_lv;
}
