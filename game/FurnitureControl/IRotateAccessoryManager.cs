/*
 * RotateAccessory takes no arguments, and the edit manager, accessory and angle are supplied
 * beforehand through write-only setters.
 */
using UnityEngine;
namespace FurnitureControl
{
    public interface IRotateAccessoryManager
    {
        GuildRoomEdit.IEditManager edit_manager { set; }
        GuildRoom.Accessory accessory { set; }
        int angle { set; }
        void RotateAccessory();
    }
}
