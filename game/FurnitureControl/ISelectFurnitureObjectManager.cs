/*
 * Holds a single GuildRoomEdit.FurnitureObject that can be read and written.
 */
using UnityEngine;
using GuildRoom;
namespace FurnitureControl {
    public interface ISelectFurnitureObjectManager {
        GuildRoomEdit.FurnitureObject furniture_object { get; set; }
    }
}
