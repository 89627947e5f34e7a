/*
 * Exposes a read-only is_opened flag and an UpdateStart coroutine taking a callback.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    public interface IRoomOpenStatusAcquisition
    {
        bool is_opened { get; }
        Coroutine UpdateStart(Action dst);
    }
}
