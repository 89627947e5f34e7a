/*
 * Takes a settable room_id and starts a buy coroutine that reports a ServerApiResult.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MyRoom
{
    public interface IRoomBuyManager
    {
        int room_id { get; set; }
        Coroutine BuyStart(Action<ServerApiResult> dst);
    }
}
