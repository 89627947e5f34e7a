/*
 * Receives frame, item and status managers through write-only setters. Shorten is a coroutine
 * whose callback takes a ServerApiResult.
 */
using System;
using UnityEngine;
namespace GuildRoomField
{
    public interface IShortenManager
    {
        ISelectFrameManager select_frame_manager { set; }
        ISelectShorteningItemManager select_shortening_item_manager { set; }
        IStatusManager status_manager { set; }
        Coroutine Shorten(Action<ServerApiResult> dst);
    }
}
