/*
 * Extends the furniture category list with the housing level, material info, delivery recipe ids,
 * and a write-only category.
 */
using UnityEngine;
namespace MyRoom
{
    public interface ICreateCategoryListAcquisition : IFurnitureCategoryListAcquisition
    {
        int housing_level { get; }
        MyRoomRecipeElement.MaterialInfo[] items { get; }
        int[] delivery_recipes { get; }
        MyRoomRecipeCategoryElement.CATEGORY category { set; }
    }
}
