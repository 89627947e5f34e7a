/*
 * Carries shortening inputs, keeping bag and garage uids and amounts separate. It also has a
 * read-only shortage_amount and a write-only production selection, and Shorten's callback takes a
 * ServerApiResult.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IShortenManager
    {
        /// <summary>
        /// 選択した時短アイテム
        /// item_id==0なら客船から補完(アイテムを使わない時短を行う)
        /// </summary>
        int select_shortening_item { get; set; }
        long use_item_uid_bag { get; set; }
        long use_item_uid_garage { get; set; }
        int amount_bag { get; set; }
        int amount_garage { get; set; }
        int shortage_amount { get; }
        int use_amount { get; set; }
        ISelectProductionSituationManager select_frame_manager { set; }
        Coroutine Shorten(Action<ServerApiResult> dst);
    }
}
