/*
 * Exposes a GridWorld and a Grid3DConverter. MovementSrart takes a Furniture and its display
 * GameObject, CanPlacement answers a bool, and floor entries are added, removed by uid, or
 * cleared.
 */
using UnityEngine;
using GuildRoom;
namespace GuildRoomEdit {
    public interface IFurnitureMoveManager {
        IEditManager edit_manager { set; }
        GridWorld grid_world { get; }
        Grid3DConverter converter { get; }
        void AddFloorPlaceInfo(FloorPlaceInfo place_info);
        void MovementSrart(Furniture furniture, GameObject display_object);
        void Update();
        bool CanPlacement();
        void PlacementFurniture();
        void PlacementCancel();
        void Remove(long uid);
        void Clear();
    }
}
