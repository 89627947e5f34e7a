/*
 * Shared base for the ranking acquisitions: a ranking_list array, a single my_ranking entry, an
 * update coroutine, and a display name.
 */
using System;
using UnityEngine;

namespace PvPRanking
{
    public interface IRankingListAcquisition
    {
        RankingBar.BarMetaData[] ranking_list { get; }

        RankingBar.BarMetaData my_ranking { get; }

        Coroutine UpdateRankingListStart(Action dst);

        string GetDisplayName();
    }
}
