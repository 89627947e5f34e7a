/*
 * Build steps for a RoomChangeWindow: a room change manager and a room enter manager, the room, a
 * cancel command, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IRoomChangeWindowBuilder
    {
        void CreateWindow();
        void SetRoomChangeManager();
        void SetRoomEnterManager();
        void SetRoom();
        void SetCancelButtonCommand();
        RoomChangeWindow GetWindow();
    }
}
