/*
 * Build steps for a SimpleCommandWindow: commands, force status, occupation and close commands,
 * and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WvWMenu
{
    public interface ISimpleCommandWindowBuilder
    {
        void CreateWindow();
        void SetCommands();
        void SetForceStatusButtonCommand();
        void SetOccupationButtonCommand();
        void SetCloseButtonCommand();
        SimpleCommandWindow GetWindow();
    }
}
