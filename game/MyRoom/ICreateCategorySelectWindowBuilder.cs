/*
 * Extends the category window builder with a create-kind step and a getter that returns a
 * CreateCategorySelectWindow.
 */
using UnityEngine;
namespace MyRoom
{
    public interface ICreateCategorySelectWindowBuilder : IFurnitureCategorySelectWindowBuilder
    {
        void SetCreateKind(MyRoomRecipeCategoryElement.CATEGORY category);
        CreateCategorySelectWindow GetCreateCategoryWindow();
    }
}
