/*
 * The root of the guild room editing screens (MenuIconExec opens it from its prefab in the layout
 * map): the managers its WindowFactory works through. Start makes them and the factory and opens the
 * placement window; publishing the layout ends the editing and goes back to the guild room.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
    public class UIClient : MonoBehaviour
    {
        public const string kResourcePath = "ui/GuildRoomEdit/UIClient";

        public IPublishManager publish_manager;
        public IGoGuildRoomManager go_guild_room_manager;
        public GuildRoom.IGarageFurnitureManager garage_furniture_manager;

        void Start()
        {
            publish_manager = new PublishManager();
            go_guild_room_manager = new GoGuildRoomManager(gameObject);
            garage_furniture_manager = new GuildRoom.GarageFurnitureManager();
            WindowFactory factory = gameObject.AddComponent<WindowFactory>();
            factory.ui_client = this;
            factory.CreateWindow((int)WindowFactory.WindowType.FURNITURE_PLACEMENT_WINDOW);
            factory.ShowLayout();
        }

        /// <summary>Applies the layout to the guild room: the layout editing ends on the server.</summary>
        class PublishManager : IPublishManager
        {
            public Coroutine Publish(Action<ServerApiResult> dst)
            {
                return CommonApi.GuildRoomHouseLayoutStart(dst, false);
            }
        }

        /// <summary>Leaves the editing screens and the layout map for the guild room.</summary>
        class GoGuildRoomManager : IGoGuildRoomManager
        {
            readonly GameObject m_client;

            public GoGuildRoomManager(GameObject client)
            {
                m_client = client;
            }

            public void GoGuildRoom()
            {
                EndEditing(m_client);
                CommonApi.GuildRoomEntry();
            }
        }

        /// <summary>Closes the editing screens of a room (their client) and gives the player the field again.</summary>
        public static void EndEditing(GameObject client)
        {
            Destroy(client);
            UIManager.MainUIVisible = true;
            SceneManager.invalidGamePlay = false;
        }
    }
}
