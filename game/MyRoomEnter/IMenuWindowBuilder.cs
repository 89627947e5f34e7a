/*
 * Build steps for the MyRoomEnter MenuWindow: a room enter manager, go-other-room and close
 * commands, a help book element, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoomEnter
{
    public interface IMenuWindowBuilder
    {
        void CreateWindow();
        void SetRoomEnterManager();
        void SetGoOtherRoomButtonCommand();
        void SetCloseButtonCommand();
        void SetHelpBookElement();
        MenuWindow GetWindow();
    }
}
