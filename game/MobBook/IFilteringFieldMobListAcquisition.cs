/*
 * Has the same filtering shape as the element and race variants, but is keyed by field number and
 * adds a read-only register_count.
 */
using UnityEngine;
namespace MobBook
{
    public interface IFilteringFieldMobListAcquisition
    {
        IMobListAcquisiton all_mob_list_acquisition { set; }
        /// <summary>
        /// フィルタリングしたモブの一覧
        /// </summary>
        MobBar.BarMetaData[] mobs { get; }
        /// <summary>
        /// フィルタリング結果としてモブの登録数を返す
        /// </summary>
        int register_count { get; }
        /// <summary>
        /// フィールドでフィルタリング
        /// </summary>
        void FilteringField(int field_no);
    }
}
