/*
 * Offers a read-only ProductionSituation array and a lookup by index, both refreshed through
 * UpdateProductionSituation, a coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IProductionSituationManager
    {
        /// <summary>
        /// すべての生産枠の状態
        /// </summary>
        ProductionSituation[] situations { get; }
        Coroutine UpdateProductionSituation(Action dst);
        /// <summary>
        /// 指定したインデックスの生産枠状態を取得
        /// </summary>
        ProductionSituation GetSituation(int frame_index);
    }
}
