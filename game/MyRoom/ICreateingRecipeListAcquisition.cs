/*
 * Exposes a read-only max and the creating-recipe bars, with an UpdateStart coroutine.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface ICreateingRecipeListAcquisition
    {
        int max { get; }
        FurnitureCreatingBar.BarMetaData[] creating_recipes { get; }
        Coroutine UpdateStart(Action dst);
    }
}
