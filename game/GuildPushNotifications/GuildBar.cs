/*
 * A friend bar whose metadata can mark a guild as a forced selection. Such a bar reads as selected
 * whatever its stored state, and setting the selection also switches its indent to match the
 * effective value.
 */
using UnityEngine;

namespace GuildPushNotifications
{
    public class GuildBar : FriendPushNotifications.FriendBar
    {
        public class BarMetaData : FriendPushNotifications.FriendBar.BarMetaData
		{
			public bool is_must_select = false;
		}

        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                base.MetaData = value;
                // The cast throws if value is a different metadata type.
                m_meta_data = (BarMetaData)value;
            }
        }

        public override bool IsSelected
        {
            get
            {
                return m_meta_data.is_must_select || base.IsSelected;
            }
            set
            {
				bool b = m_meta_data.is_must_select || value;
                base.IsSelected = b;
				indent.SetIndentEnabled(b);
            }
        }
    }
}
