/*
 * Build steps for a PermissionEditWindow: a permission manager, an approved-list source, a maximum
 * count, a back command, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IPermissionEditWindowBuilder
    {
        void CreateWindow();
        void SetPermissionManager();
        void SetApprovedListAcquisition();
        void SetMaxCount();
        void SetBackButtonCommand();
        PermissionEditWindow GetWindow();
    }
}
