using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>An amount taken from one stack of the bag (the arousal's stones).</summary>
public class AmountStackInfo
{
    public long item_uid;
    public int amount;
}
