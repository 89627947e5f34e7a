/*
 * Exposes GuildRoom furniture bar data and an UpdaetStart coroutine that takes a callback.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureListAcquisition
    {
        GuildRoom.FurnitureBar.BarMetaData[] furnitures { get; }
        Coroutine UpdaetStart(Action dst);
    }
}
