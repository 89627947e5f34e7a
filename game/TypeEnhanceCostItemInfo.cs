/*
 * Pairs an id with a num for one cost item; it has no behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TypeEnhanceCostItemInfo
{
    public int id;
    public int num;
}
