/*
 * Lists rooms as MyRoom.PermissionBar.BarMetaData entries, alongside an UpdateStart coroutine
 * taking a callback.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    public interface IEnterRoomListAcquisition
    {
        MyRoom.PermissionBar.BarMetaData[] rooms { get; }
        Coroutine UpdateStart(Action dst);
    }
}
