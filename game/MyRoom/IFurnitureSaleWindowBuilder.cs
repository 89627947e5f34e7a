/*
 * Builder steps for a FurnitureSaleWindow: sale manager, preview factory, furnitures, back command
 * and possessed money, with GetWindow returning it.
 */
using UnityEngine;

namespace MyRoom
{
    public interface IFurnitureSaleWindowBuilder
    {
        void CreateWindow();
        void SetSaleManager();
        void SetFurnitureStatusPreviewInfoFactory();
        void SetFurnitures();
        void SetBackButtonCommand();
        void SetPossessionMoney();
        FurnitureSaleWindow GetWindow();
    }
}
