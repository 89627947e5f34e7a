/*
 * Filters a mob list, supplied through a write-only setter, by ElementType and exposes the result
 * as mobs.
 */
using UnityEngine;
namespace MobBook
{
    public interface IFilteringElementMobListAcquisition
    {
        IMobListAcquisiton all_mob_list_acquisition { set; }
        MobBar.BarMetaData[] mobs { get; }
        void FilteringElement(ElementType element_type);
    }
}
