/*
 * Speeds up a production slot with time items, making one server call per item. It first spends
 * the bag and warehouse items the caller set. If more uses are wanted, it claims the selected item
 * from mail, reloads the bag and uses that stack. The coroutine runs on the given MonoBehaviour,
 * and select_frame_manager must hold a situation before Shorten is called.
 */
namespace GuildRoom
{

    public class ShortenManager : IShortenManager
    {
        private int m_select_shortening_item;
        private long m_use_item_uid_bag;
        private long m_use_item_uid_garage;
        private int m_amount_bag;
        private int m_amount_garage;
        /// <summary>
        /// Starts at 1, so a fresh manager asks for a single use.
        /// </summary>
        private int m_use_amount = 1;
        private ISelectProductionSituationManager m_select_frame_manager;
        private UnityEngine.MonoBehaviour m_behaviour;

        public ShortenManager(UnityEngine.MonoBehaviour behaviour)
        {
            m_behaviour = behaviour;
        }

        public int select_shortening_item
        {
            get
            {
                return m_select_shortening_item;
            }
            set
            {
                m_select_shortening_item = value;
            }
        }

        public long use_item_uid_bag
        {
            get
            {
                return m_use_item_uid_bag;
            }
            set
            {
                m_use_item_uid_bag = value;
            }
        }

        public long use_item_uid_garage
        {
            get
            {
                return m_use_item_uid_garage;
            }
            set
            {
                m_use_item_uid_garage = value;
            }
        }

        public int amount_bag
        {
            get
            {
                return m_amount_bag;
            }
            set
            {
                m_amount_bag = value;
            }
        }

        public int amount_garage
        {
            get
            {
                return m_amount_garage;
            }
            set
            {
                m_amount_garage = value;
            }
        }

        public int shortage_amount
        {
            get
            {
                // Units still missing after bag and warehouse: a use amount of 5 with bag 2 and
                // warehouse 1 gives 2; bag 4 and warehouse 3 would give -2, which is clamped to 0.
                var shortage_amount = m_use_amount - (m_amount_bag + m_amount_garage);
                if (shortage_amount < 0)
                {
                    shortage_amount = 0;
                }
                return shortage_amount;
            }
        }

        public int use_amount
        {
            get
            {
                return m_use_amount;
            }
            set
            {
                m_use_amount = value;
            }
        }

        public ISelectProductionSituationManager select_frame_manager
        {
            set
            {
                m_select_frame_manager = value;
            }
        }

        public UnityEngine.Coroutine Shorten(System.Action<ServerApiResult> dst)
        {
            return m_behaviour.StartCoroutine(ShortenTask(dst));
        }

        private System.Collections.IEnumerator ShortenTask(System.Action<ServerApiResult> dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            var result = ServerApiResult.SUCCESS;

            int use_count = 0;
            // The loop stops at whichever is smaller, use_amount or this total.
            var item_amount = m_amount_bag + m_amount_garage;

            while (use_count < m_use_amount && use_count < item_amount)
            {
                var uid = m_use_item_uid_bag;

                // The first amount_bag calls use the bag uid and the rest use the warehouse uid:
                // with bag 2 and warehouse 1, calls 0 and 1 use the bag and call 2 uses the
                // warehouse.
                if (use_count >= m_amount_bag)
                {
                    uid = m_use_item_uid_garage;
                }

                // The callback writes result, which is read only after the yield, once the request
                // has finished.
                yield return CommonApi.GuildRoomHouseTimeItem((shorten_result) =>
                {
                    result = shorten_result;
                }, m_select_frame_manager.situation.frame_index, uid);

                // On failure use_count is not raised, and the mail step below is skipped because
                // result is no longer SUCCESS.
                if (result != ServerApiResult.SUCCESS)
                {
                    break;
                }
                ++use_count;
            }

            // Entered with a shortfall only after bag and warehouse run out: a use amount of 5
            // after 3 calls leaves 2 still to find.
            if (result == ServerApiResult.SUCCESS && use_count < m_use_amount)
            {
                MailInfo? mail_info = null;
                yield return CommonApi.MailLoadListStart((mail_infos) =>
                {
                    var index = System.Array.FindIndex(mail_infos, (info) =>
                    {
                        // Takes the first mail that carries at least one of the selected item.
                        return info.appended_item_count > 0 && info.appended_item_no == m_select_shortening_item;
                    });
                    if (index >= 0)
                    {
                        mail_info = mail_infos[index];
                    }
                }, MailGroup.Callable);

                if (mail_info != null)
                {
                    // Claims only what is still missing, capped by what the mail holds: 2 missing
                    // from a mail holding 1 claims 1.
                    var amount = m_use_amount - use_count;
                    if (amount > mail_info.Value.appended_item_count)
                    {
                        amount = mail_info.Value.appended_item_count;
                    }

                    yield return CommonApi.MailGainItemStart((res) =>
                    {
                    }, MailGroup.Callable, mail_info.Value.mail_no, amount);
                }

                // Reloads the bag to find the stack of the selected item and its unique number.
                var in_bag = false;
                InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
                yield return CommonApi.GetInventoryItemListStart((inventory) =>
                {
                    var index = System.Array.FindIndex(inventory.inBag, (bag) =>
                    {
                        return bag.itemNo == m_select_shortening_item;
                    });
                    if (index >= 0)
                    {
                        item = inventory.inBag[index];
                        in_bag = true;
                    }

                });

                if (in_bag)
                {
                    // Makes one call per unit in the found stack, up to the remaining shortfall,
                    // each with the stack's unique number; the first failure ends the loop and is
                    // the result reported.
                    for (int i = 0; i < item.itemCount && i < m_use_amount - use_count; i++)
                    {
                        yield return CommonApi.GuildRoomHouseTimeItem((shorten_result) =>
                        {
                            result = shorten_result;
                        }, m_select_frame_manager.situation.frame_index, item.itemUniqueNo);

                        if (result != ServerApiResult.SUCCESS)
                        {
                            break;
                        }
                    }
                }
            }

            // MinusCount runs on every path before dst, matching the PlusCount at the start.
            ConnectCounter.GetInstance().MinusCount();

            dst(result);
        }

    }

}
