/*
 * A settable category sits beside a read-only recipes array of RecipeBar.BarMetaData and an
 * UpdateStart coroutine.
 */
using System;
using UnityEngine;

namespace MyRoom
{
    public interface IRecipeListAcquisition
    {
        int category { get; set; }
        RecipeBar.BarMetaData[] recipes { get; }
        Coroutine UpdateStart(Action dst);
    }
}
