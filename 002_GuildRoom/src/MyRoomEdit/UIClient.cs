using UnityEngine;

namespace MyRoomEdit
{
    /// <summary>
    /// The root of the own-room editing screens (MenuIconExec opens it from its prefab): the room
    /// being edited and the managers its WindowFactory works through.
    /// </summary>
    public class UIClient : MonoBehaviour
    {
        public const string kResourcePath = "ui/MyRoomEdit/UIClient";

        public int room_size_id;
        public MyRoom.IStatusPreviewInfoFactory furniture_status_preview_info_factory;
        public GuildRoom.IAllFurnitureManager all_furniture_manager;
        public GuildRoomEdit.IPublishManager publish_manager;
        public GuildRoomEdit.IGoGuildRoomManager go_guild_room_manager;
    }
}
