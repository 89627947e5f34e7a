/*
 * One table row of exp, level and point, searched by GuardianLevelsData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuardianLevelsElement
{
    public int exp;
    public int level;
    public int point;
}
