/*
 * Combines accessory and furniture selection with a write-only pedestal and a PlacementAccessory
 * call that takes a callback.
 */
using System;
using UnityEngine;
namespace FurnitureControl
{
    public interface IPlacementAccessoryManager : ISelectAccessoryManager, ISelectFurnitureManager
    {
        GuildRoom.Furniture pedestal { set; }
        void PlacementAccessory(Action dst);
    }
}
