/*
 * Holds one FrameSituation, shared by the harvest, plant and shorten managers through
 * select_frame_manager.
 */
using UnityEngine;
namespace GuildRoomField
{
    public interface ISelectFrameManager
    {
        /// <summary>
        /// 選択した生産枠の状態
        /// </summary>
        FrameSituation situation { get; set; }
    }
}
