/*
 * Adds settable search_type, job_id and period_type to IRankingListAcquisition, the same members
 * IPvPRankingAcquisition adds.
 */
using UnityEngine;

namespace PvPRanking
{
    public interface ILeagueRankingAcquisition : IRankingListAcquisition
    {
        SearchType search_type { get; set; }
        int job_id { get; set; }
        PeriodType period_type { get; set; }
    }
}
