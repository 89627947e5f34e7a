/*
 * Holds the parameters of a facility rental and sends them in one request. id, frame_index, day
 * and is_new_rental must be set first, or they go out as 0 and false.
 */
namespace GuildRoom
{

    public class RentalManager : IRentalManager
    {
        private int m_id;
        private int m_frame_index;
        private int m_day;
        private bool m_is_new_rental;

        public RentalManager()
        {
        }

        public int id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public int frame_index
        {
            set
            {
                m_frame_index = value;
            }
        }

        public int day
        {
            get
            {
                return m_day;
            }
            set
            {
                m_day = value;
            }
        }

        public bool is_new_rental
        {
            set
            {
                m_is_new_rental = value;
            }
        }

        public UnityEngine.Coroutine Rental(System.Action<ServerApiResult> dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            // The server result goes to dst unchanged, success or not; MinusCount runs first, so
            // the counter is lowered before the caller reacts.
            return CommonApi.GuildRoomFacilityRental((result) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                dst(result);
            }, m_frame_index, m_id, m_day, m_is_new_rental);
        }

    }

}
