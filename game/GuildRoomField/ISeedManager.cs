/*
 * Two coroutines: one yields possessed seed info, the other yields ids of seeds not possessed.
 */
using System;
using UnityEngine;
namespace GuildRoomField
{
    public interface ISeedManager
    {
        Coroutine GetSeeds(Action<PossessionSeedInfo[]> dst);
        Coroutine GetNotPossessionSeeds(Action<int[]> dst);
    }
}
