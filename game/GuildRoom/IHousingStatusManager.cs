/*
 * Exposes a GuildRoomHouseLevelUpElement status and an UpdateHousingStatus coroutine that takes a
 * callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IHousingStatusManager
    {
        GuildRoomHouseLevelUpElement status { get; }
        Coroutine UpdateHousingStatus(Action dst);
    }
}
