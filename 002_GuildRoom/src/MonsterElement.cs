using System;
using System.Collections.Generic;
using System.Linq;

public class MonsterElement
{
    public static MonsterElement Kind = new MonsterElement();
    public int boss;
}
