/*
 * Exposes model room bars and an UpdateStart coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IModelRoomListAcquisition
    {
        ModelRoomBar.BarMetaData[] model_rooms { get; }
        Coroutine UpdateStart(Action dst);
    }
}
