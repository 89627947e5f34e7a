/*
 * Exposes a read-only MyRankInfo and an UpdateStart coroutine taking a callback.
 */
using System;
using UnityEngine;

namespace WvWRank
{
    public interface IMyRankInfoAcquisition
    {
        MyRankInfo my_rank_info { get; }
        Coroutine UpdateStart(Action dst);
    }
}
