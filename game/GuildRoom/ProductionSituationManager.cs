/*
 * Builds the list of production slots to show from the server's slot info. Slots that are under
 * production or completed are added as open. Then, for a user with authority, the first locked
 * slot is added as closed. The list is replaced on every update, and situations returns a new
 * array each time.
 */
namespace GuildRoom
{

    public class ProductionSituationManager : IProductionSituationManager
    {
        private IAuthorityManager m_authority_manager;
        private System.Collections.Generic.List<ProductionSituation> m_situations = new System.Collections.Generic.List<ProductionSituation>();

        public ProductionSituationManager(IAuthorityManager authority_manager)
        {
            m_authority_manager = authority_manager;
        }

        public ProductionSituation[] situations
        {
            get
            {
                return m_situations.ToArray();
            }
        }

        /// <summary>
        /// Linear search by frame index; returns null when no entry matches, and the first match if
        /// there are several.
        /// </summary>
        public ProductionSituation GetSituation(int frame_index)
        {
            ProductionSituation situation = null;

            var index = m_situations.FindIndex((ProductionSituation info) =>
            {
                return info.frame_index == frame_index;
            });
            if (index >= 0)
            {
                situation = m_situations[index];
            }

            return situation;
        }

        public UnityEngine.Coroutine UpdateProductionSituation(System.Action dst)
        {
            return CommonApi.GuildRoomHouseSlotInfoGet((facility_entry) =>
            {
                m_situations.Clear();

                foreach (var info in facility_entry)
                {
                    if (info.state != GuildRoomHouseSloteState.UNDER_PRODUCTION && info.state != GuildRoomHouseSloteState.COMPLETED)
                    {
                        continue;
                    }

                    ProductionSituation situation = new ProductionSituation();
                    situation.frame_index = info.slot_index;
                    situation.recipe_id = info.recipe_no;
                    // left_time is in seconds and counts from the local clock when the reply
                    // arrives: 90 gives a finish time one and a half minutes from now.
                    situation.finish_time = System.DateTime.Now + new System.TimeSpan(0, 0, info.left_time);
                    situation.is_open = true;

                    m_situations.Add(situation);
                }

                // Runs after the open pass, so the locked entry always comes last in the list.
                foreach (var info in facility_entry)
                {
                    if (info.state != GuildRoomHouseSloteState.LOCKED)
                    {
                        continue;
                    }

                    // Without authority, no locked slot is added at all.
                    if (!m_authority_manager.authority)
                    {
                        continue;
                    }

                    ProductionSituation situation = new ProductionSituation();
                    situation.frame_index = info.slot_index;
                    situation.recipe_id = info.recipe_no;
                    situation.finish_time = System.DateTime.Now + new System.TimeSpan(0, 0, info.left_time);
                    situation.is_open = false;

                    m_situations.Add(situation);
                    // Only the first locked slot in server order is added; the rest stay out of
                    // the list.
                    break;
                }

                dst();
            });
        }

    }

}
