/*
 * One row of the MobBook lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 * A mob not registered yet shows no name.
 */
using UnityEngine;

namespace MobBook
{
	public class MobBar : HighlightBarBase
	{
		[SerializeField]
		UILabel m_name_label;

		public class BarMetaData
		{
			public int monster_id;
			public int field_id;
			public byte race_id;
			public ElementType element_type;
			public bool is_register;
		}

		BarMetaData m_meta_data;

		public override object MetaData
		{
			get { return m_meta_data; }
			set
			{
				m_meta_data = ( BarMetaData )value;
				Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find( m_meta_data.monster_id );
				m_name_label.text = m_meta_data.is_register && monster != null ? monster.monster_jname : "???";
			}
		}
	}
}
