/*
 * Builder steps for a StatusPreviewWindow: create it, set the button texts, item and commands, and
 * fetch it with GetWindow.
 */
using UnityEngine;
namespace ItemExchange
{
    public interface IStatusPreviewWindowBuilder
    {
        void CreateWindow();
        void SetOKButtonText();
        void SetCloseButtonText();
        void SetItem();
        void SetOKButtonCommand();
        void SetCloseButtonCommand();
        StatusPreviewWindow GetWindow();
    }
}
