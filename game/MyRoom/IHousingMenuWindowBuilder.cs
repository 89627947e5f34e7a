/*
 * Builder steps for the HousingMenuWindow, with one Set call per button command: permission, room
 * change, model room, close, furniture list, buy, create, sale and layout change. GetWindow
 * returns the built window.
 */
using UnityEngine;

namespace MyRoom
{
    public interface IHousingMenuWindowBuilder
    {
        void CreateWindow();
        void SetPermissionButtonCommand();
        void SetRoomChangeButtonCommand();
        void SetModelRoomButtonCommand();
        void SetCloseButtonCommand();
        void SetFurnitureListButtonCommand();
        void SetFurnitureBuyButtonCommand();
        void SetFurnitureCreateButtonCommand();
        void SetFurnitureSaleButtonCommand();
        void SetChangeLayoutButtonCommand();
        HousingMenuWindow GetWindow();
    }
}
