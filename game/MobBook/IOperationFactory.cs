/*
 * Factory for the mob book's list objects: the field, race and element lists, the full mob list,
 * and three filters that receive the full list through write-only setters.
 */
using UnityEngine;
namespace MobBook
{
    public interface IOperationFactory
    {
        IFieldListAcquisition CreateFieldListAcquisition();
        IRaceListAcquisition CreateRaceListAcquisition();
        IElementListAcquisition CreateElementListAcquisition();
        IMobListAcquisiton CreateMobListAcquisition();
        IFilteringFieldMobListAcquisition CreateFilteringFieldMobListAcquisition();
        IFilteringRaceMobListAcquisition CreateFilteringRaceMobListAcquisiton();
        IFilteringElementMobListAcquisition CreateFilteringElementMobListAcquisition();
    }
}
