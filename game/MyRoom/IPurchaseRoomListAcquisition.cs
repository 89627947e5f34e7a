/*
 * Exposes rooms as PurchaseRoomBar.BarMetaData entries and an UpdateStart coroutine taking a
 * callback.
 */
using System;
using UnityEngine;

namespace MyRoom
{
    public interface IPurchaseRoomListAcquisition
    {
        PurchaseRoomBar.BarMetaData[] rooms { get; }
        Coroutine UpdateStart(Action dst);
    }
}
