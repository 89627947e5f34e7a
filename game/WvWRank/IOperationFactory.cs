/*
 * Creates the rank list, crystal and my-rank-info acquisitions, plus the rank register manager.
 */
namespace WvWRank
{
    public interface IOperationFactory
    {
        IRankListAcquisition CreateRankListAcquisition();
        ICrystalAcquisition CreateCrystalAcquisition();
        IMyRankInfoAcquisition CreateMyRankInfoAcquisition();
        IRankRegisterManager CreateRankRegisterManager();
    }
}
