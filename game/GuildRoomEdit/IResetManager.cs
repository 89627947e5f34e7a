using System;
using UnityEngine;

namespace GuildRoomEdit
{
    public interface IResetManager
    {
        /// <summary>
        /// 最後に公開したインテリアに戻す
        /// </summary>
        /// <param name="dst">戻った後のコールバック</param>
        void Reset(Action dst);
    }
}
