/*
 * Exposes category bar data and an UpdateCategories coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IFurnitureCreateCategoryManager
    {
        CategoryBar.BarMetaData[] categories { get; }
        Coroutine UpdateCategories(Action dst);
    }
}
