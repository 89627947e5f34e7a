/*
 * Routine campaigns (periods in which quests and challenge dungeons cost less DP): the campaign
 * that runs for a quest or dungeon (campaign rows are keyed by the quest's number or the dungeon's
 * key item), the DP cost shown with its campaign change ("10→5"), and the campaign line of an NPC.
 */
public static class RoutineCampaignUtil
{
    public static RoutineCampaignElement FindActiveCampaign(QuestElement quest)
    {
        return quest != null ? GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(quest.quest_id) : null;
    }

    public static RoutineCampaignElement FindActiveCampaign(ChallengeDungeonElement dungeon)
    {
        return dungeon != null ? GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(dungeon.key_item_no) : null;
    }

    /// <summary>DP cost as text; under a campaign the usual cost, an arrow and the campaign's cost (dpMagnification percent).</summary>
    public static string GetDPValueWithArrow(int dp, RoutineCampaignElement campaign)
    {
        if (campaign == null)
        {
            return dp.ToString();
        }
        return dp + "→" + (dp * campaign.dpMagnification / 100);
    }

    /// <summary>Campaign line of an NPC's menu: the NPC's campaign message when a campaign runs for it, else empty.</summary>
    public static string GetCampaignNPCText(NPCElement npc)
    {
        if (npc == null || GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(npc.npcNo) == null)
        {
            return string.Empty;
        }
        return npc.message2 ?? string.Empty;
    }
}
