/*
 * Exposes mob bar data and an UpdateStart coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace MobBook
{
    public interface IMobListAcquisiton
    {
        MobBar.BarMetaData[] mobs { get; }
        Coroutine UpdateStart(Action dst);
    }
}
