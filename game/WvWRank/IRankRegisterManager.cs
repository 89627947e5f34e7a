/*
 * Holds a settable rank and starts a register coroutine whose callback receives a ServerApiResult.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace WvWRank
{
    public interface IRankRegisterManager
    {
        int rank { get; set; }
        Coroutine RegisterRankStart(Action<ServerApiResult> dst);
    }
}
