/*
 * Lock and release coroutines. LockStart's callback takes a bool, while LockRelease's callback
 * takes nothing.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface ISlotLockManager
    {
        ISelectProductionSituationManager select_frame_manager { set; }
        Coroutine LockRelease(Action dst);
        Coroutine LockStart(Action<bool> dst);
    }
}
