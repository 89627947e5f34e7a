/*
 * Build steps for a PermissionMenuWindow: CreateWindow, command setters for housing, room change,
 * model room, close, edit and publish setting, the permission characters, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IPermissionMenuWindowBuilder
    {
        void CreateWindow();
        void SetHousingButtonCommand();
        void SetRoomChangeButtonCommand();
        void SetModelRoomButtonCommand();
        void SetCloseButtonCommand();
        void SetPermissionCharacters();
        void SetEditButtonCommand();
        void SetPublishSettingButtonCommand();
        PermissionMenuWindow GetWindow();
    }

}
