/*
 * Exposes a read-only crystal count and an UpdateStart coroutine taking a callback.
 */
using System;
using UnityEngine;

namespace WvWRank
{
    public interface ICrystalAcquisition
    {
        int crystal { get; }
        Coroutine UpdateStart(Action dst);
    }
}
