/*
 * Builder steps for a FurnitureCreateMenuWindow, covering the accept manager, warehouse stack,
 * housing level, production situation, list and close commands, and separate material and gold
 * create buttons.
 */
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureCreateMenuWindowBuilder
    {
        void CreateWindow();
        void SetCreateFurnitureAcceptManager();
        void SetWarehouseStack();
        void SetHousingLevel();
        void SetFurnitureListButtonCommand();
        void SetProductionSituation();
        void SetCloseButtonCommand();
        void SetFurnitureCreateButton_Material_Command();
        void SetFurnitureCreateButton_Gold_Command();
        FurnitureCreateMenuWindow GetWindow();
    }
}
