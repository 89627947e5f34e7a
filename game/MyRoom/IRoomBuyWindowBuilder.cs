/*
 * Build steps for a RoomBuyWindow: CreateWindow, setters for the room buy manager, purchase rooms
 * and possession money, six button commands, and GetWindow, which returns the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IRoomBuyWindowBuilder
    {
        void CreateWindow();
        void SetRoomBuyManager();
        void SetHousingButtonCommand();
        void SetPermissionButtonCommand();
        void SetRoomChangeButtonCommand();
        void SetModelRoomButtonCommand();
        void SetCloseButtonCommand();
        void SetPurchaseRooms();
        void SetPossessionMoney();
        void SetCancelButtonCommand();
        RoomBuyWindow GetWindow();
    }
}
