/*
 * Gathers the stone and wood counts and the bag and warehouse item lists into one shared
 * MaterialInfo. The constructor reads the stone and wood item ids from constant data.
 * UpdateMaterialInfoTask then runs three server requests one after another, each callback filling
 * its part, and calls dst only after all three have finished. The given MonoBehaviour hosts the
 * coroutine, so it has to stay active.
 */
namespace GuildRoom
{

    public class MaterialItemManager : IMaterialIteamManager
    {
        private MaterialInfo m_mateiral_info = new MaterialInfo();

        private int m_stone_item_id;
        private int m_wood_item_id;

        private UnityEngine.MonoBehaviour m_behaviour;

        public MaterialItemManager(UnityEngine.MonoBehaviour behaviour)
        {
            m_behaviour = behaviour;

            // If an entry is missing, the id stays 0; int.Parse throws when the value is not a
            // whole number.
            var stone_item_id = GlobalResources.GLOBAL_RESOURCES.constData.Find("StoneItemID");
            if (stone_item_id != null)
            {
                m_stone_item_id = int.Parse(stone_item_id.value[0]);
            }

            var wood_item_id = GlobalResources.GLOBAL_RESOURCES.constData.Find("WoodItemID");
            if (wood_item_id != null)
            {
                m_wood_item_id = int.Parse(wood_item_id.value[0]);
            }
        }

        public MaterialInfo material_info
        {
            get
            {
                return m_mateiral_info;
            }
        }

        public UnityEngine.Coroutine UpdateMaterialInfo(System.Action dst)
        {
            return m_behaviour.StartCoroutine(UpdateMaterialInfoTask(dst));
        }

        /// <summary>
        /// Public, so a caller can yield it directly; UpdateMaterialInfo only starts it on the
        /// stored behaviour.
        /// </summary>
        public System.Collections.IEnumerator UpdateMaterialInfoTask(System.Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            yield return CommonApi.GetInventoryItemListStart((packet) =>
            {
                // The array is rebuilt on every update, so earlier bag contents never linger; an
                // empty bag gives a zero-length array.
                m_mateiral_info.bag_items = new Key[packet.inBag.Length];

                // Filling backwards still writes each item to its own index, so the order matches
                // the packet.
                for (var i = packet.inBag.Length - 1; i >= 0; i--)
                {
                    var bag_info = packet.inBag[i];
                    m_mateiral_info.bag_items[i] = new Key
                    {
                        item_id = bag_info.itemNo,
                        amount = bag_info.itemCount
                    };
                }

            });

            yield return CommonApi.ListupGarageStart((items, capacity) =>
            {
                m_mateiral_info.warehouse_items = new Key[items.Length];

                for (var i = items.Length - 1; i >= 0; i--)
                {
                    var garage_info = items[i];
                    m_mateiral_info.warehouse_items[i] = new Key
                    {
                        item_id = garage_info.itemNo,
                        amount = garage_info.itemCount
                    };
                }

            });

            yield return CommonApi.GuildRoomMaterialInfoGet((infos) =>
            {
                var stone_info_index = System.Array.FindIndex(infos, (info) =>
                {
                    return info.item_id == m_stone_item_id;
                });
                // When no row matches, stone_amount keeps its previous value rather than going
                // back to 0.
                if (stone_info_index >= 0)
                {
                    m_mateiral_info.stone_amount = infos[stone_info_index].item_count;
                }

                var wood_info_index = System.Array.FindIndex(infos, (info) =>
                {
                    return info.item_id == m_wood_item_id;
                });
                if (wood_info_index >= 0)
                {
                    m_mateiral_info.wood_amount = infos[wood_info_index].item_count;
                }

            });

            // MinusCount comes after the last request, so the counter stays raised for the whole
            // sequence.
            ConnectCounter.GetInstance().MinusCount();

            dst();
        }
    }

}
