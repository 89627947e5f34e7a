/*
 * Adds only a settable period_type to IRankingListAcquisition, with no search type or job id.
 */
using UnityEngine;

namespace PvPRanking
{
    public interface IGvGRankingAcquisition : IRankingListAcquisition
    {
        PeriodType period_type{ get; set; }
    }
}
