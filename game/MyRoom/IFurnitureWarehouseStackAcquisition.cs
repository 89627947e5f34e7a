/*
 * Exposes a read-only max and furniture count, with an UpdateStart coroutine.
 */
using System;
using UnityEngine;
namespace MyRoom
{
    public interface IFurnitureWarehouseStackAcquisition
    {
        int max { get; }
        int furniture_count { get; }
        Coroutine UpdateStart(Action dst);
    }
}
