/*
 * Pairs an achievement number with a 64-bit value sent in status lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct AchieveStatus
{
    public int achive_no;
    public long value_a;
}
