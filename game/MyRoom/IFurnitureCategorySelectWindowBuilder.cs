/*
 * Builder steps for a FurnitureCategorySelectWindow; ICreateCategorySelectWindowBuilder extends it
 * with a create kind.
 */
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureCategorySelectWindowBuilder
    {
        void CreateWindow();
        void SetFurnitureCategories();
        void SetOKButtonCommand();
        void SetCancelButtonCommand();
        FurnitureCategorySelectWindow GetWindow();
    }
}
