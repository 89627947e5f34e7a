/*
 * Holds settable int arrays of approved and not-approved characters, and starts a
 * permission-setting coroutine whose callback receives a ServerApiResult.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MyRoom
{
    public interface IPermissionManager
    {
        int[] not_approved_characters { get; set; }
        int[] approved_characters { get; set; }
        Coroutine PermissionSettingStart(Action<ServerApiResult> dst);
    }
}
