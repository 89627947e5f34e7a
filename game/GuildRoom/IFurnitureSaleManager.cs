/*
 * Holds a settable Furniture array, and Sell is a coroutine whose callback takes a
 * ServerApiResult.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IFurnitureSaleManager
    {
        Furniture[] furnitures { get; set; }
        Coroutine Sell(Action<ServerApiResult> dst);
    }
}
