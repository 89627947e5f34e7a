/*
 * Exposes read-only logs as RacentLogBar.BarMetaData entries and an UpdateStart coroutine taking a
 * callback.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
    public interface IRacentLogListAcquisition
    {
        RacentLogBar.BarMetaData[] logs
        {
            get;
        }

        Coroutine UpdateStart(Action dst);
    }
}
