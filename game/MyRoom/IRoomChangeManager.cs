/*
 * Takes a settable room_id and starts a change coroutine that reports a ServerApiResult.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MyRoom
{
    public interface IRoomChangeManager
    {
        int room_id { get; set; }
        Coroutine ChangeStart(Action<ServerApiResult> dst);
    }
}
