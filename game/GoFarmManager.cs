/*
 * Takes the player into the guild farm facility selected in the guild room: asks the server to
 * enter the facility at the selected frame, then enters the room the server returns.
 */
public class GoFarmManager : GuildRoom.IGoFacilityManager
{
    private GuildRoom.ISelectFacilityManager m_select_facility;

    public GoFarmManager(GuildRoom.ISelectFacilityManager select_facility)
    {
        m_select_facility = select_facility;
    }

    public void GoFacility()
    {
        ConnectCounter.GetInstance().PlusCount();

        CommonApi.GuildRoomFacilityEntry((result, room_uid, facility_infos, info) =>
        {
            ConnectCounter.GetInstance().MinusCount();
            if (result != ServerApiResult.SUCCESS)
            {
                return;
            }
            NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
            CommonApi.PvpEnterMap(room_uid);
        }, m_select_facility.frame_index);
    }
}
