/*
 * Names the windows of the room edit screen: the deploy, reset/clear and publish menus with their
 * confirmation, success and failure steps, the per-surface lists, the pattern and object
 * selectors, and removal.
 */
using UnityEngine;
namespace GuildRoomEdit
{
    public enum WindowType
    {
        /// <summary>
        /// Members take implicit values from 0 (kDeployFurnitureMenu) to 21 (kRemovalSuccess).
        /// </summary>
        kDeployFurnitureMenu,
        kResetClearMenu,
        kPublishMenu,
        kResetComfirmation,
        kResetSuccess,
        kClearComfirmation,
        kClearSuccess,
        kPublishComfirmation,
        kPublishSuccess,
        kPublishFailure,
        kFurnitureList,
        kCeilingList,
        kWallList,
        kFloorList,
        kSelectPatternCeiling,
        kSelectPatternWall,
        kSelectPatternFloor,
        kSelectObjectCeiling,
        kSelectObjectWall,
        kSelectObjectFloor,
        kRemovalComfirmation,
        kRemovalSuccess,
    }
}
