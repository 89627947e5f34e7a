/*
 * Exposes category bar data and an UpdateStart coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureCategoryListAcquisition
    {
        FurnitureCategoryBar.BarMetaData[] categories { get; }
        Coroutine UpdateStart(Action dst);
    }
}
