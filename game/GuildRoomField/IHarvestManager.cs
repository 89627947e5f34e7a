/*
 * Harvest operations around a selected frame. accept_items lists what can be taken,
 * accept_request_item and accept_request_amount describe a single request, and coroutines refresh
 * the list, accept one request, accept all, or destroy all. AcceptAll's callback receives two
 * CatalogItemInfo arrays.
 */
using System;
using UnityEngine;
namespace GuildRoomField
{
    public interface IHarvestManager
    {
        ISelectFrameManager select_frame_manager { get; set; }
        /// <summary>
        /// 全ての受け取り可能アイテム
        /// </summary>
        CatalogItemInfo[] accept_items { get; }
        CatalogItemInfo accept_request_item { get; set; }
        int accept_request_amount { get; set; }
        /// <summary>
        /// 受け取り可能アイテム一覧更新
        /// </summary>
        Coroutine UpdateAcceptItems(Action<ServerApiResult> dst);
        /// <summary>
        /// 受け取り可能アイテムを受け取る
        /// </summary>
        Coroutine Accept(Action<ServerApiResult> dst, bool to_garage);
        /// <summary>
        /// 受け取り可能なアイテムをすべて受け取る
        /// </summary>
        /// <param name="dst">受け取ったアイテム一覧</param>
        Coroutine AcceptAll(Action<CatalogItemInfo[], CatalogItemInfo[]> dst);
        Coroutine AllDestroy(Action dst);
    }
}
