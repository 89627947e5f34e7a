/*
 * Creates the WvW menu's acquisitions and managers. Simple command lists come back as an array, so
 * one call yields several lists.
 */
namespace WvWMenu
{
    public interface IOperationFactory
    {
        IForceInfoAcquisition CreateForceInfoAcquisition();
        IRacentLogListAcquisition CreateRacentLogListAcquisition();
        ISimpleCommandListAcquisition[] CreateSimpleCommandListAcquisitions();
        IFieldInfoAcquisition CreateFieldInfoAcquisition();
        ISimpleCommandManager CreateSimpleCommandManager();
        IRescueCommandManager CreateRescueCommandManager();
    }
}
