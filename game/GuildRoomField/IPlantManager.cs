/*
 * Holds the item id and uid plus write-only frame and status managers. Plant's callback takes a
 * ServerApiResult.
 */
using System;
using UnityEngine;
namespace GuildRoomField
{
    public interface IPlantManager
    {
        int item_id { get; set; }
        long item_uid { get; set; }
        ISelectFrameManager select_frame_manager { set; }
        IStatusManager status_manager { set; }
        Coroutine Plant(Action<ServerApiResult> dst);
    }
}
