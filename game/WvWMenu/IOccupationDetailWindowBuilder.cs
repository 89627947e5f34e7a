/*
 * Build steps for an OccupationDetailWindow: a rescue command manager, field info, a close
 * command, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WvWMenu
{
    public interface IOccupationDetailWindowBuilder
    {
        void CreateWindow();
        void SetRescueCommandManager();
        void SetFieldInfo();
        void SetCloseButtonCommand();
        OccupationDetailWindow GetWindow();
    }
}
