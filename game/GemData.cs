/*
 * Holds two integer counts, gem and ticket, with no logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GemData
{
    public int gem;
    public int ticket;
}
