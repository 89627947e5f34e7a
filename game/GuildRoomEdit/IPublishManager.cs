/*
 * Publish runs as a coroutine, and its callback takes a ServerApiResult.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
    public interface IPublishManager
    {
        /// <summary>
        /// インテリアの配置をロビーに適用
        /// </summary>
        Coroutine Publish(Action<ServerApiResult> dst);
    }
}
