/*
 * Keeps a Furniture array, and UpdateFurnitures' callback takes a Furniture array. It supports Add
 * and Remove and searches with predicates; FindAll filters on FurnitureElement yet returns
 * Furniture.
 */
using System;
using UnityEngine;
using GuildRoom;
namespace GuildRoomEdit {
    /// <summary>
    /// 家具一覧
    /// </summary>
    public interface IFurnitureWarehouseManager {
        Furniture[] furnitures { get; }
        Coroutine UpdateFurnitures(Action<Furniture[]> dst);
        void Add(Furniture furniture);
        void Remove(Furniture furniture);
        Furniture Find(Predicate<Furniture> dst);
        Furniture[] FindAll(Predicate<FurnitureElement> dst);
    }
}
