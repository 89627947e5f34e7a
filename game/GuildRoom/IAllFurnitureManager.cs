/*
 * Exposes furniture bar data and an UpdateFurniture coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IAllFurnitureManager
    {
        FurnitureBar.BarMetaData[] furnitures { get; }
        Coroutine UpdateFurniture(Action dst);
    }
}
