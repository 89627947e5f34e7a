/*
 * GoLayoutMap returns void rather than a Coroutine, but still takes a ServerApiResult callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IGoLayoutMapManager
    {
        void GoLayoutMap(Action<ServerApiResult> dst);
    }
}
