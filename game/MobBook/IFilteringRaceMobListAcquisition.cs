/*
 * Filters the mob list, supplied through a write-only setter, by a byte race id.
 */
using UnityEngine;
namespace MobBook
{
    public interface IFilteringRaceMobListAcquisition
    {
        IMobListAcquisiton all_mob_list_acquisition { set; }
        MobBar.BarMetaData[] mobs { get; }
        void FilteringRace(byte race_id);
    }
}
