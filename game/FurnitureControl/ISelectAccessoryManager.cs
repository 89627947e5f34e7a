/*
 * Holds an Accessory and a Transform, both readable and writable.
 */
using GuildRoom;
using UnityEngine;
namespace FurnitureControl {
    public interface ISelectAccessoryManager {
        Transform transform { get; set; }
        Accessory accessory { get; set; }
    }
}
