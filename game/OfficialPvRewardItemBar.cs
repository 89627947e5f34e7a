/*
 * One reward row: the left label shows the rank range or battle point target, and the right label
 * shows the prize item's name and count, for example the name followed by "x3". An overload is
 * chosen for rank-based rewards or point-based rewards.
 */
using UnityEngine;

public class OfficialPvRewardItemBar : MonoBehaviour
{
    [SerializeField]
    private UILabel TargetRankLabel;

    [SerializeField]
    private UILabel ItemNameLabel;

    public void SetInfo(OfficialPvElement.RankingReward rank_reward)
    {
        // When the upper and lower limits are equal, the single-rank format is used with one
        // argument; otherwise the range format gets the upper limit and then the lower limit.
        if(rank_reward.lank_upper_limit == rank_reward.lank_lower_limit)
        {
            TargetRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_OFFICIAL_PV_REWARD_EXCEPT_HANI),rank_reward.lank_upper_limit);
        }else
        {
            TargetRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_OFFICIAL_PV_REWARD_HANI),rank_reward.lank_upper_limit,rank_reward.lank_lower_limit);
        }
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(rank_reward.reward_item_no);
        ItemNameLabel.text = item.jpName + "x" + rank_reward.reward_item_num;
    }

    public void SetInfo(OfficialPvElement.BattlePointReward point_reward)
    {
        // The target is the required battle points followed by "BP".
        TargetRankLabel.text = point_reward.need_battle_point + "BP";
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(point_reward.reward_item_no);
        ItemNameLabel.text = item.jpName + "x" + point_reward.reward_item_num;
    }
}
