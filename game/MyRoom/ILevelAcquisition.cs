/*
 * Exposes a read-only level and an UpdateStart coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface ILevelAcquisition
    {
        int level { get; }
        Coroutine UpdateStart(Action dst);
    }
}
