/*
 * Window kinds of the mining screen: mining, harvest result, material gain and destruction, item
 * accept states, and the shortening flow.
 */
using UnityEngine;
namespace GuildRoomMining
{
    public enum WindowType
    {
        /// <summary>
        /// Implicit values run from 0 (kMining) to 12 (kShorteningFailure).
        /// </summary>
        kMining,
        kHarvestResult,
        /// <summary>
        /// ギルドルーム素材獲得
        /// </summary>
        kGetGuildRoomMaterials,
        /// <summary>
        /// ギルドルーム素材破壊
        /// </summary>
        kDestoryGuildRoomMaterials,
        /// <summary>
        /// アイテムを受け取る
        /// </summary>
        kAcceptItem,
        /// <summary>
        /// アイテムを受け取れない
        /// </summary>
        kNotGetItem,

        kShortening,
        kShorteningItemUse,
        kShorteningItemBuy,
        kACShopShorteningItemBuy,
        kShorteningItemUseResult,
        kShorteningItemLock,
        kShorteningFailure,
    }
}
