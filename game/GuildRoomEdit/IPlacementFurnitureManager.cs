/*
 * A coroutine whose callback receives a PlacementData.
 */
using System;
using UnityEngine;
using GuildRoom;
namespace GuildRoomEdit {
    public interface IPlacementFurnitureManager {
        Coroutine GetPlacementFurniture(Action<PlacementData> dst);
    }
}
