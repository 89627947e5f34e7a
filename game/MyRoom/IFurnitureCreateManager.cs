/*
 * Holds a recipe id, and CreateStart's callback takes a ServerApiResult and a bool.
 */
using System;
using UnityEngine;

namespace MyRoom
{
    public interface IFurnitureCreateManager
    {
        /// <summary>
        /// 選択した家具のid
        /// </summary>
        int recipe_id { get; set; }
        Coroutine CreateStart(Action<ServerApiResult, bool> dst);
    }
}
