using System;
using UnityEngine;

namespace GuildRoomField
{
    public interface IMyDataManager
    {
        /// <summary>
        /// 自分の所持G数を取得する
        /// </summary>
        /// <param name="dst">通信成功時に呼ばれる</param>
		Coroutine GetMoney(Action<int> dst);
    }
}
