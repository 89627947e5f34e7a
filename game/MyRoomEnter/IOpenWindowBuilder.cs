/*
 * Build steps for an OpenWindow: a room buy manager, possession money and level, the room-buy OK,
 * cancel and sample-room button setup, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoomEnter
{
    public interface IOpenWindowBuilder
    {
        void CreateWindow();
        void SetRoomBuyManager();
        void SetPossessionMoney();
        void SetLevel();
        void SetRoomBuyDialogOKCommand();
        void SetCancelButtonCommand();
        void SetSampleRoomButtonState();
        void SetSampleRoomButtonCommand();
        OpenWindow GetWindow();
    }
}
