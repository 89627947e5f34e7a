/*
 * Holds a Facility and an int frame_index, both readable and writable.
 */
using UnityEngine;
namespace GuildRoom
{
    public interface ISelectFacilityManager
    {
        /// <summary>
        /// 選択された施設
        /// </summary>
        Facility select_facility { get; set; }
        int frame_index { get; set; }
    }
}
