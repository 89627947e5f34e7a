/*
 * Has a settable category id with product bars, and an UpdateStart coroutine that takes a
 * callback.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureProductListAcquisition
    {
        int category_id { get; set; }
        FurnitureBuyBar.BarMetaData[] prducts { get; }
        Coroutine UpdateStart(Action dst);
    }
}
