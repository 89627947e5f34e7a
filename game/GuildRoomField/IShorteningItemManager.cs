/*
 * An Update coroutine with a callback, exposing an item list, their ids, and a single item.
 */
using System;
using UnityEngine;
namespace GuildRoomField
{
    public interface IShorteningItemManager
    {
        Coroutine Update(Action dst);
        ShorteningBar.BarMetaData[] items { get; }
        int[] item_ids { get; }
        ShorteningBar.BarMetaData item { get; }
    }
}
