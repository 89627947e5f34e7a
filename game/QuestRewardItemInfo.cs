/*
 * One quest reward item with an id and a count; ConvertQuestRewardString skips id 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestRewardItemInfo
{
    public int id;
    public int num;
}
