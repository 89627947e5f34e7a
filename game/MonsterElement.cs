using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterElement
{
    /// <summary>The kinds of monster (Monster.scale), as Monster.IconType numbers them.</summary>
    public enum Kind
    {
        normal = 0,
        boss = 1,
        enhance = 2,
        core = 3,
        summon = 4
    }
}
