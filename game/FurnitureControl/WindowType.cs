/*
 * Lists the window kinds of the furniture control screen. It also declares builder steps for a
 * UIClient: a create call, one setter per manager, and GetUIClient, which returns the built
 * client.
 */
using UnityEngine;
namespace FurnitureControl
{
    public enum WindowType
    {
        /// <summary>
        /// Members take implicit values from 0 (kFurnitureEdit) to 6 (kFailureAddAccessory).
        /// </summary>
        kFurnitureEdit,
        kMove,
        kRemovalConfirmation,
        kRemovalSuccess,
        kLocation,
        kAddAccessory,
        kFailureAddAccessory,
    }
    public interface UIClientBuilder
    {
        void CreateUIClient();
        void SetSelectFurnitureManager();
        void SetRemovalManager();
        void SetEditManager();
        void SetMoveManager();
        void SetWarehouseManager();
        void SetPlacementAccessoryManager();
        void SetStatusManager();
        void SetRotateAccessoryManager();
        UIClient GetUIClient();
    }
}
