/*
 * Shared holder for the chosen facility and its frame index. GoFacilityManager reads both, so
 * select_facility must be set before GoFacility runs and reads its facility_element.
 */
namespace GuildRoom
{

    public class SelectFacilityManager : ISelectFacilityManager
    {
        private Facility m_select_facility;
        private int m_frame_index;

        public SelectFacilityManager()
        {
        }

        public Facility select_facility
        {
            get
            {
                return m_select_facility;
            }
            set
            {
                m_select_facility = value;
            }
        }

        public int frame_index
        {
            get
            {
                return m_frame_index;
            }
            set
            {
                m_frame_index = value;
            }
        }

    }

}
