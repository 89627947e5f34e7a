/*
 * Build steps for a ModelRoomMenuWindow: CreateWindow, setters for the go-model-room manager, four
 * button commands and the model rooms, and GetWindow, which returns the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IModelRoomMenuWindowBuilder
    {
        void CreateWindow();
        void SetGoModelRoomManager();
        void SetHousingButtonCommand();
        void SetPermissionButtonCommand();
        void SetRoomChangeButtonCommand();
        void SetCloseButtonCommand();
        void SetModelRooms();
        ModelRoomMenuWindow GetWindow();
    }
}
