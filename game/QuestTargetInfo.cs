/*
 * One quest target with an id and a count; QuestUtil skips targets with id 0 or a count that isn't
 * positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestTargetInfo
{
    public int id;
    public int num;
}
