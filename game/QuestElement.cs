/*
 * One quest's row: its id, name and kind flags, three target monsters, three target items, three
 * reward items and a ranking reward. Target and reward fields start as new objects rather than
 * null, and QuestDetailMenu skips any target whose id is 0 as unused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestElement
{
    public int AutoAcceptQuestID;
    public int genre;
    public bool isAccountQuest;
    public bool isEventColQuest;
    public bool isEventQuest;
    public bool isGuerrillaRaidQuest;
    public bool isItemUseQuest;
    public bool isNormalQuest;
    public bool isPermitLocale;
    public bool isWorldBossQuest;
    public bool isWorldQuest;
    public int quest_id;
    public string quest_name;
    public QuestElement.RankingReward rankingReward;
    public QuestRewardItemInfo rewardItem1 = new QuestRewardItemInfo();
    public QuestRewardItemInfo rewardItem2 = new QuestRewardItemInfo();
    public QuestRewardItemInfo rewardItem3 = new QuestRewardItemInfo();
    /// <summary>
    /// QuestDetailMenu lists each item target with the count held in the bag and equipment, as
    /// held/num.
    /// </summary>
    public QuestTargetInfo targetItem1 = new QuestTargetInfo();
    public QuestTargetInfo targetItem2 = new QuestTargetInfo();
    public QuestTargetInfo targetItem3 = new QuestTargetInfo();
    /// <summary>
    /// QuestDetailMenu lists each monster target as done/num, with done read from the quest's
    /// progress (0 when none is recorded).
    /// </summary>
    public QuestTargetInfo targetMob1 = new QuestTargetInfo();
    public QuestTargetInfo targetMob2 = new QuestTargetInfo();
    public QuestTargetInfo targetMob3 = new QuestTargetInfo();
    /// <summary>The item a ranking quest gives (world, world boss and guerrilla raid quests) and how many.</summary>
    public struct RankingReward
    {
        /// <summary>
        /// Both fields default to 0 in a RankingReward that is never assigned.
        /// </summary>
        public int itemID;
        public int num;
    }
}
