/*
 * Build steps for an OccupationWindow: a rescue command manager, field infos, force status, simple
 * command and close commands, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WvWMenu
{
    public interface IOccupationWindowBuilder
    {
        void CreateWindow();
        void SetRescueCommandManager();
        void SetFieldInfos();
        void SetForceStatusButtonCommand();
        void SetSimpleCommandButtonCommand();
        void SetCloseButtonCommand();
        OccupationWindow GetWindow();
    }
}
