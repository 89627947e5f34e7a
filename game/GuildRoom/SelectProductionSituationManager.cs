/*
 * Shared holder for the chosen production slot. ShortenManager and SlotLockManager read its
 * frame_index, so it must be set before their requests.
 */
namespace GuildRoom
{

    public class SelectProductionSituationManager : ISelectProductionSituationManager
    {
        private ProductionSituation m_situation;

        public SelectProductionSituationManager()
        {
        }

        public ProductionSituation situation
        {
            get
            {
                return m_situation;
            }
            set
            {
                m_situation = value;
            }
        }

    }

}
