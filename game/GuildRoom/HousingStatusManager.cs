/*
 * Loads the housing level from the server and resolves it to a level-up table entry, kept in
 * status.
 */
namespace GuildRoom
{

    public class HousingStatusManager : IHousingStatusManager
    {
        private GuildRoomHouseLevelUpElement m_status;

        public HousingStatusManager()
        {
        }

        public GuildRoomHouseLevelUpElement status
        {
            get
            {
                return m_status;
            }
        }

        public UnityEngine.Coroutine UpdateHousingStatus(System.Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.GuildRoomHouseLevelGet((response) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                // When the table has no row for the level, a bare element holding just the level
                // is made, so status is never null once dst runs.
                m_status = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseLevelUpData.FindInLevel(response.level);
                if (m_status == null)
                {
                    m_status = new GuildRoomHouseLevelUpElement();
                    m_status.level = response.level;
                }
                dst();
            });
        }

    }

}
