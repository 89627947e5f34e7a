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
    public int rankingReward;
    public QuestRewardItemInfo rewardItem1;
    public QuestRewardItemInfo rewardItem2;
    public QuestRewardItemInfo rewardItem3;
    public QuestTargetInfo targetItem1;
    public QuestTargetInfo targetItem2;
    public QuestTargetInfo targetItem3;
    public QuestTargetInfo targetMob1;
    public QuestTargetInfo targetMob2;
    public QuestTargetInfo targetMob3;
}
