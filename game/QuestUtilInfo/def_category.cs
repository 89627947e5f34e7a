/*
 * Quest order states numbered 0 to 6, and a shop-number enum whose only member is 0.
 */
using UnityEngine;

namespace QuestUtilInfo
{
    public enum OrderCategory
    {
        NO_ORDER = 0,
        NPC_ACCEPT_ORDER = 1,
        PC_ACCEPT_ORDER = 2,
        CLEAR_ORDER = 3,
        MAP_QUEST_JOIN = 4,
        NPC_REPORT_ORDER = 5,
        PC_REPORT_OREDR = 6,
    }

    public enum SplShopNo
    {
        ALL_QUEST = 0,		//!< [SplShopNo.ALL_QUEST] 任意受注の受付店舗
    }
}
