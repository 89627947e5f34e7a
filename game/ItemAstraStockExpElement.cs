/*
 * Row type holding a single integer, exp_max, which starts at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemAstraStockExpElement
{
    public int exp_max;
}
