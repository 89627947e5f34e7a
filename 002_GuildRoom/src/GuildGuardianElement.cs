using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianElement
{
    public int id;
    public int[] items;
    public int mob_no;
    public string name;
    public bool rare;
}
