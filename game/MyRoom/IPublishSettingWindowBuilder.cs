/*
 * Build steps for a PublishSettingWindow: CreateWindow, a setter for the publish-setting manager,
 * six button-command setters covering navigation, close and back, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IPublishSettingWindowBuilder
    {
        void CreateWindow();
        void SetPublishSettingManager();
        void SetHousingButtonCommand();
        void SetPermissionButtonCommand();
        void SetRoomChangeButtonCommand();
        void SetModelRoomButtonCommand();
        void SetCloseButtonCommand();
        void SetBackButtonCommand();
        PublishSettingWindow GetWindow();
    }
}
