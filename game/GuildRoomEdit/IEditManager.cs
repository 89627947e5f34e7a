/*
 * Tracks furniture per surface: ceiling and wall items by placement number, and floor items by uid
 * or GameObject through FloorPlaceInfo. Each surface also has a pattern Furniture. Placement comes
 * in callback forms and in PlacementStart…AndAccessory forms without a callback, and removal works
 * per surface, per accessory uid, or by GameObject or uid alone. The Grid3DConverter can only be
 * set, never read.
 */
using System;
using UnityEngine;
using GuildRoom;
namespace GuildRoomEdit {
    public interface IEditManager {
        Grid3DConverter converter { set; }
        int placement_floor_count { get; }
        Furniture ceiling_pattern { get; set; }
        Furniture wall_pattern { get; set; }
        Furniture floor_pattern { get; set; }
        CeilingWallPlaceInfo[] ceiling_furnitures { get; }
        CeilingWallPlaceInfo[] wall_furnitures { get; }
        FloorPlaceInfo[] floor_furnitures { get; }
        Furniture GetCeilingFurniture(int placement_no);
        Furniture GetWallFurniture(int placement_no);
        /// <summary>
        /// Floor lookups accept either the stored uid or the scene GameObject, and both return a
        /// FloorPlaceInfo.
        /// </summary>
        FloorPlaceInfo GetFloorFurniture(long uid);
        FloorPlaceInfo GetFloorFurniture(GameObject game_object);
        GameObject GetFloorFurnitureObject(long uid);
        FurnitureObject GetFurnitureObject(long uid);
        void PlacementCeilingFurniture(Action dst, int placement_no, Furniture furniture);
        void PlacementStartCeilingAndAccessoryFurniture(int placement_no, Furniture furniture);
        void PlacementWallFurniture(Action dst, int placement_no, Furniture furniture);
        void PlacementStartWallAndAccessoryFurniture(int placement_no, Furniture furniture);
        void PlacementFloorFurniture(Action dst, FloorPlaceInfo info);
        /// <summary>
        /// This overload takes an existing GameObject for the item and no callback.
        /// </summary>
        void PlacementFloorFurniture(FloorPlaceInfo info, GameObject furniture_object);
        void PlacementStartFloorAndAccessoryFurniture(FloorPlaceInfo info);
        void PlacementAccessory(Action dst, Transform location, Accessory accessory);
        void RemovalCeilingFurniture(int placement_no);
        void RemovalWallFurniture(int placement_no);
        void RemovalFloorFurniture(long uid);
        void RemovalAccessoryFurniture(long uid);
        void RemovalFurniture(GameObject furniture_object);
        void RemovalFurniture(long uid);
        void ClearCeilingFurniture();
        void ClearWallFurniture();
        void ClearFloorFurniture();
        /// <summary>
        /// Takes the floor limit as an argument, so different limits can be checked with one
        /// manager.
        /// </summary>
        int GetRestFloorFurniturePlacementCount(int floor_furniture_max);
    }
}
