/*
 * Exposes field bar data and takes a filtering mob list through a write-only setter.
 */
using UnityEngine;
namespace MobBook
{
    public interface IFieldListAcquisition
    {
        FieldBar.BarMetaData[] fields { get; }
        IFilteringFieldMobListAcquisition field_mob_list { set; }
        void Update();
    }
}
