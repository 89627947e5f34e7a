/*
 * Build steps for a RacentLogWindow: logs, a close command, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WvWMenu
{
    public interface IRacentLogWindowBuilder
    {
        void CreateWindow();
        void SetLogs();
        void SetCloseButtonCommand();
        RacentLogWindow GetWindow();
    }
}
