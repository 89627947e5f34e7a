/*
 * Builder steps for a FurnitureListWindow, with GetWindow returning the built window.
 */
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureListWindowBuilder
    {
        void CreateWindow();
        void SetFurnitureStatusPreviewInfoFactory();
        void SetFurnitures();
        void SetBackButtonCommand();
        FurnitureListWindow GetWindow();
    }
}
