/*
 * Build steps for a RoomSelectWindow: a room enter manager, a room list acquisition, a back
 * command, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoomEnter
{
    public interface IRoomSelectWindowBuilder
    {
        void CreateWindow();
        void SetRoomEnterManager();
        void SetRoomListAcquisition();
        void SetBackButtonCommand();
        RoomSelectWindow GetWindow();
    }
}
