/*
 * One guardian info row: integer stats, cost_gp, a float scale and a y_correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianInfoListElement
{
    public int atk;
    public int cost_gp;
    public int cri;
    public int def;
    public int hp;
    public int matk;
    public int mdef;
    public float scale;
    public int y_correction;
}
