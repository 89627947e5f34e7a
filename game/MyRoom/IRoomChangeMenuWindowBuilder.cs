/*
 * Build steps for a RoomChangeMenuWindow: CreateWindow, SetRooms, command setters for housing,
 * permission, model room, close, room bar and room buy, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IRoomChangeMenuWindowBuilder
    {
        void CreateWindow();
        void SetHousingButtonCommand();
        void SetPermissionButtonCommand();
        void SetModelRoomButtonCommand();
        void SetCloseButtonCommand();
        void SetRooms();
        void SetRoomBarCommand();
        void SetRoomBuyButtonCommand();
        RoomChangeMenuWindow GetWindow();
    }

}
