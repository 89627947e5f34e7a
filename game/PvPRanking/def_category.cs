/*
 * Ranking options: search scope, ranking type, and a period of this week or last week.
 */
namespace PvPRanking
{
    public enum SearchType
    {
        All = 0,
        Feature = 1,
    }

    public enum RankingType
    {
        PvP = 0,
        GvG = 1,
        League = 2
    }

    public enum PeriodType
    {
        ThisWeek = 0,
        LastWeek = 1,
    }
}
