using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A force of world-vs-world (1 red, 2 blue, 3 green) and its points today and in all.</summary>
public class WvWForceInfo
{
    public int force_no;
    public int daily_point;
    public int total_point;
}
