/*
 * The root of the own-room editing screens (MenuIconExec opens it from its prefab): the room being
 * edited and the managers its WindowFactory works through. Start makes them and the factory, and
 * opens the placement window; the editing ends when the layout is published.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoomEdit
{
    public class UIClient : MonoBehaviour
    {
        public const string kResourcePath = "ui/MyRoomEdit/UIClient";

        public int room_size_id;
        public MyRoom.IStatusPreviewInfoFactory furniture_status_preview_info_factory;
        public GuildRoom.IAllFurnitureManager all_furniture_manager;
        public GuildRoomEdit.IPublishManager publish_manager;
        public GuildRoomEdit.IGoGuildRoomManager go_guild_room_manager;

        void Start()
        {
            all_furniture_manager = new FurnitureManager();
            publish_manager = new PublishManager();
            go_guild_room_manager = new EndEditManager(gameObject);
            WindowFactory factory = gameObject.AddComponent<WindowFactory>();
            factory.my_room_ui_client = this;
            factory.CreateWindow((int)WindowFactory.WindowType.FURNITURE_PLACEMENT_WINDOW);
            factory.ShowLayout();
        }

        /// <summary>The furniture the player has: the furniture items in the bag.</summary>
        class FurnitureManager : GuildRoom.IAllFurnitureManager
        {
            public GuildRoom.FurnitureBar.BarMetaData[] furnitures { get; private set; } = new GuildRoom.FurnitureBar.BarMetaData[0];

            public Coroutine UpdateFurniture(Action dst)
            {
                return CommonApi.GetInventoryItemListStart(packet =>
                {
                    var list = new List<GuildRoom.FurnitureBar.BarMetaData>();
                    foreach (InventoryListResponsePacket.Bag bag in packet.inBag)
                    {
                        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
                        if (item != null && item.isFurniture)
                        {
                            list.Add(new GuildRoom.FurnitureBar.BarMetaData { furniture = new GuildRoom.Furniture { id = bag.itemNo, uid = bag.itemUniqueNo } });
                        }
                    }
                    furnitures = list.ToArray();
                    dst();
                });
            }
        }

        /// <summary>Publishes the room's layout: the editing of the room ends on the server.</summary>
        class PublishManager : GuildRoomEdit.IPublishManager
        {
            public Coroutine Publish(Action<ServerApiResult> dst)
            {
                return CommonApi.FinishMyRoomLayoutChange(dst);
            }
        }

        /// <summary>Leaves the editing screens for the room, where the player stands again.</summary>
        class EndEditManager : GuildRoomEdit.IGoGuildRoomManager
        {
            readonly GameObject m_client;

            public EndEditManager(GameObject client)
            {
                m_client = client;
            }

            public void GoGuildRoom()
            {
                GuildRoomEdit.UIClient.EndEditing(m_client);
            }
        }
    }
}
