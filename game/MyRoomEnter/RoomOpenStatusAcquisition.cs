using System;
using UnityEngine;

namespace MyRoomEnter
{
    /// <summary>Whether the own character has a room yet (one with room for visitors).</summary>
    public class RoomOpenStatusAcquisition : IRoomOpenStatusAcquisition
    {
        public bool is_opened { get; private set; }

        public Coroutine UpdateStart(Action dst)
        {
            return CommonApi.GetMyRoomBaseInfo((result, info) =>
            {
                is_opened = result == ServerApiResult.SUCCESS && info != null && info.Capacity > 0;
                dst();
            }, ShortCutManager.m_inst.loginCharaNo);
        }
    }
}
