/*
 * Moves the player into a guild room facility or into the layout map. GoFacilityManager reads the
 * shared selection, picks a handler by the facility element's type and hands the call to it.
 * GoGuardianRoomManager asks the server to enter with the selected frame index, then enters the
 * returned room. The selection must be filled before GoFacility is called.
 */
namespace GuildRoom
{

    public class GoGuardianRoomManager : IGoFacilityManager
    {
        private ISelectFacilityManager m_select_facility;

        public GoGuardianRoomManager(ISelectFacilityManager select_facility)
        {
            m_select_facility = select_facility;
        }

        public void GoFacility()
        {
            // This PlusCount is balanced by the MinusCount inside the callback, so the two must
            // stay paired.
            ConnectCounter.GetInstance().PlusCount();

            CommonApi.GuildRoomFacilityEntry((result, room_uid, facility_infos, info) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                if (result != ServerApiResult.SUCCESS)
                {
                    return;
                }

                // Copied before PvpEnterMap, so it keeps the channel field number from before the
                // move.
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

                CommonApi.PvpEnterMap(room_uid);
            }, m_select_facility.frame_index);


        }

    }

    public class GoFacilityManager : IGoFacilityManager
    {
        private ISelectFacilityManager m_select_facility;

        public GoFacilityManager(ISelectFacilityManager select_facility)
        {
            m_select_facility = select_facility;
        }

        public void GoFacility()
        {
            IGoFacilityManager go_facility_manager = null;

            // Stays 0 when the selection has no facility element, which matches no case below, so
            // nothing happens.
            var facility_type = 0;

            var facility_element = m_select_facility.select_facility.facility_element;
            if (facility_element != null)
            {
                facility_type = facility_element.type;
            }

            // Type 1 goes to GoGuardianRoomManager and type 2 to GoFarmManager; any other type
            // leaves the handler null.
            switch (facility_type)
            {
                case 1:
                    go_facility_manager = new GoGuardianRoomManager(m_select_facility);
                    break;
                case 2:
                    go_facility_manager = new GoFarmManager(m_select_facility);
                    break;
            }

            if (go_facility_manager != null)
            {
                go_facility_manager.GoFacility();
            }
        }

    }

    public class GoLayoutMapManager : IGoLayoutMapManager
    {

        public GoLayoutMapManager()
        {
        }

        public void GoLayoutMap(System.Action<ServerApiResult> dst)
        {
            CommonApi.MapChangeInConstElement("LayoutMapNo", 0);
            // dst gets SUCCESS right after the map change call; nothing from that call is read.
            dst(ServerApiResult.SUCCESS);
        }

    }
}
