/*
 * Build steps for a ForceStatusWindow: force points, five button commands for occupation, simple
 * command, recent log, rank info and close, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WvWMenu
{
    public interface IForceStatusWindowBuilder
    {
        void CreateWindow();
        void SetForcePoint();
        void SetOccupationButtonCommand();
        void SetSimpleCommandButtonCommand();
        void SetRecentLogButtonCommand();
        void SetRankInfoButtonCommand();
        void SetCloseButtonCommand();
        ForceStatusWindow GetWindow();
    }
}
