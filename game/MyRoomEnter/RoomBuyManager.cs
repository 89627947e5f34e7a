using System;
using UnityEngine;

namespace MyRoomEnter
{
    /// <summary>Buys (opens) the own room of type room_id; dst gets the server's answer.</summary>
    public class RoomBuyManager : MyRoom.IRoomBuyManager
    {
        public int room_id { get; set; }

        public Coroutine BuyStart(Action<ServerApiResult> dst)
        {
            return CommonApi.OpenMyRoom(dst, room_id);
        }
    }
}
