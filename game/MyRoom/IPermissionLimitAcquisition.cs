/*
 * Exposes a read-only max_friend_count and an UpdateStart coroutine taking a no-argument callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace MyRoom
{
    public interface IPermissionLimitAcquisition
    {
        int max_friend_count { get; }
        Coroutine UpdateStart(Action dst);
    }
}
