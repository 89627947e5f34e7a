/*
 * A single Clear call that returns void and takes a callback.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
    public interface IClearManager
    {
        /// <summary>
        /// インテリアの配置情報のクリア
        /// </summary>
		void Clear(Action dst);
    }
}
