/*
 * Builder steps for a FurnitureBuyWindow: buy manager, preview factory, warehouse stack, back
 * command, products and possessed G, with GetWindow returning it.
 */
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureBuyWindowBuilder
    {
        void CreateWindow();
        void SetFurnitureBuyManager();
        void SetFurnitureStatusPreviewInfoFactory();
        void SetWarehouseStack();
        void SetBackButtonCommand();
        void SetProducts();
        void SetPossessionG();
        FurnitureBuyWindow GetWindow();
    }
}
