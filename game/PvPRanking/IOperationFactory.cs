/*
 * Creates one ranking acquisition for each RankingType: PvP, GvG and League.
 */
namespace PvPRanking
{
    public interface IOperationFactory
    {
        IPvPRankingAcquisition CreatePvPRankingAcquisition();
        IGvGRankingAcquisition CreateGvGRankingAcquisition();
        ILeagueRankingAcquisition CreateLeagueRankingAcquisition();
    }
}
