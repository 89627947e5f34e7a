/*
 * Exposes read-only garage furniture data and an UpdateFurniture coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IGarageFurnitureManager
    {
        /// <summary>
        /// 倉庫家具最大数
        /// </summary>
        int garage_max { get; }
        Furniture[] furnitures { get; }
        Coroutine UpdateFurniture(Action dst);
    }
}
