/*
 * Row of ReincarnationTriggerData: a lowest level stored as a short, and a quest number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationTriggerElement
{
    public short lower_limit_lv;
    public int quest_no;
}
