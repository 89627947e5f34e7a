using UnityEngine;
namespace GuildRoomField
{
    public enum WindowType
    {
        /// <summary>
        /// 生産枠メイン
        /// </summary>
        kMain,

        /// <summary>
        /// 入手結果
        /// </summary>
        kHarvestResult,

        /// <summary>
        /// 時短
        /// </summary>
        kShortening,

        /// <summary>
        /// アイテムを使用
        /// </summary>
        kShorteningItemUse,

        /// <summary>
        /// アイテムを購入
        /// </summary>
        kShorteningItemBuy,

        /// <summary>
        /// ACショップアイテムを購入
        /// </summary>
        kACShopShorteningItemBuy,

        /// <summary>
        /// アイテム購入後
        /// </summary>
        kShorteningItemBuyResult,

        /// <summary>
        /// アイテム使用後
        /// </summary>
        kShorteningItemUseResult,

        /// <summary>
        /// アイテムロック
        /// </summary>
        kShorteningItemLock,

        /// <summary>
        /// 失敗
        /// </summary>
        kShorteningFailure,

        /// <summary>
        /// モス購入
        /// </summary>
        kSeedBuy,

        /// <summary>
        /// モス購入確認
        /// </summary>
        kSeedBuyConfirmation,

        /// <summary>
        /// モス植え付け
        /// </summary>
        kPlantConfirmation,

        /// <summary>
        /// モス植え付け完了
        /// </summary>
        kPlantSuccess,

        /// <summary>
        /// モス植え付け失敗
        /// </summary>
        kPlantFailure,
    }
}
