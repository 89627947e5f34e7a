/*
 * The root of the guild mine's screens, opened by the mine's keeper (an NPC): the field's screens
 * over the mine's one plot. A dig that is ready gives the guild's materials, which go into the
 * guild's store (what it cannot keep is lost, and both are told), then its items are taken into the
 * bag in the harvest windows; a dig not ready yet is told. The screens end when the harvest windows
 * close.
 */
using System.Collections;
using UnityEngine;

namespace GuildRoomMining
{
    public class UIClient : GuildRoomField.UIClient
    {
        public new const string kResourcePath = "ui/GuildRoomMining/UIClient";

        /// <summary>The kind of the mine's plot.</summary>
        public const int kMineKind = 2;

        // texts of the mine's dialogs
        const int kTextNotReady = 70030;    // "Nothing to dig yet: ready in {0}"
        const int kTextGot = 70031;         // "Into the guild's store: {0}"
        const int kTextLost = 70032;        // "The store is full, lost: {0}"

        MiningManager m_mining_manager;

        /// <summary>Opens the mine's screens and waits until they are closed.</summary>
        public static new IEnumerator Run()
        {
            UIClient client = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<UIClient>();
            yield return new WaitWhile(() => client != null);
        }

        protected override void Awake()
        {
            base.Awake();
            m_status_manager.kind = kMineKind;
            m_harvest_manager = m_mining_manager = new MiningManager(m_status_manager);
            m_mining_manager.select_frame_manager = m_select_frame_manager;
            m_select_frame_manager.situation = new FrameSituation { index = 0 };
        }

        protected override void Start()
        {
            StartCoroutine(MineTask());
        }

        /// <summary>Whatever window a harvest window asks for next, the mining is over.</summary>
        public override void CreateWindow(int window_type)
        {
            Destroy(gameObject);
        }

        IEnumerator MineTask()
        {
            ServerApiResult result = ServerApiResult.ERROR;
            yield return m_mining_manager.UpdateAcceptItems(res => result = res);
            if (result != ServerApiResult.SUCCESS)
            {
                var mine = new GuildRoomField.FrameManager(m_status_manager, 1);
                yield return mine.UpdateStart(() => { });
                Ok(Text(kTextNotReady, CommonApi.GetRestTimeText(mine.situations[0].finish_time - System.DateTime.Now, false)));
                yield break;
            }
            if (m_mining_manager.materials.Length > 0)
            {
                yield return m_mining_manager.AcceptGuildRoomMaterial(() => { });
                yield return Tell(Text(kTextGot, Names(m_mining_manager.success_guild_room_materials)));
                if (m_mining_manager.failure_guild_room_materials.Length > 0)
                {
                    yield return Tell(Text(kTextLost, Names(m_mining_manager.failure_guild_room_materials)));
                }
            }
            CreateHarvestWindows();
        }

        IEnumerator Tell(string title)
        {
            bool done = false;
            OKWindowWithMultiMessage.Create(() => done = true, title, string.Empty);
            yield return new WaitUntil(() => done);
        }

        static string Names(HarvestInfo[] infos)
        {
            return string.Join(", ", System.Array.ConvertAll(infos, info =>
            {
                ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_id);
                return string.Format(StringTable.GetStringTable(StringTable.TableData.HARVEST_PLANT_ITEM), item != null ? item.jpName : string.Empty, info.amount);
            }));
        }
    }
}
