/*
 * Takes a settable character_id and starts an EnterRoom coroutine whose callback receives a
 * ServerApiResult.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MyRoomEnter
{
    public interface IRoomEnterManager
    {
        int character_id { get; set; }
        Coroutine EnterRoom(Action<ServerApiResult> dst);
    }
}
