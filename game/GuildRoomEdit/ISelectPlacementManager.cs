/*
 * Holds one int placement number that can be read and written.
 */
using UnityEngine;
namespace GuildRoomEdit
{
    public interface ISelectPlacementManager
    {
        /// <summary>
        /// 選択した配置場所
        /// </summary>
        int placement_no { get; set; }
    }
}
