/*
 * Holds a continue flag and two integer values, gemOk and ticketOk.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DispData
{
    public bool continueOk;
    public int gemOk;
    public int ticketOk;
}
