/*
 * Builder steps for a BulkPurchaseDialog, covering the room-enter manager, product id, close
 * command and help book, with GetWindow returning it.
 */
using UnityEngine;
namespace ModelRoom
{
    public interface IBulkPurchaseDialogBuilder
    {
        void CreateWindow();
        void SetRoomEnterManager();
        void SetProductID();
        void SetCloseButtonCommand();
        void SetHelpBookElement();
        BulkPurchaseDialog GetWindow();
    }
}
