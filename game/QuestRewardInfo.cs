/*
 * Reward data of a finished quest, which QuestFinishResponse returns in rewardInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestRewardInfo
{
    public int reward1_unique;
    public int reward2_unique;
    public int reward3_unique;
}
