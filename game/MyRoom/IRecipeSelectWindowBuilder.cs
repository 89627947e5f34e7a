/*
 * Build steps for a RecipeSelectWindow: CreateWindow, setters for the furniture create manager,
 * the status preview info factory, recipes and SetPossessionG, three commands, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IRecipeSelectWindowBuilder
    {
        void CreateWindow();
        void SetFurnitureCreateManager();
        void SetFurnitureStatusPreviewInfoFactory();
        void SetRecipes();
        void SetPossessionG();
        void SetCloseButtonCommand();
        void SetDeliverButtonCommand();
        void SetShopReturnCommand();
        RecipeSelectWindow GetWindow();
    }
}
