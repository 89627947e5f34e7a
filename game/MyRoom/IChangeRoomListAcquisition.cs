/*
 * Exposes room bar data and an UpdateStart coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IChangeRoomListAcquisition
    {
        RoomBar.BarMetaData[] rooms { get; }
        Coroutine UpdateStart(Action dst);
    }
}
