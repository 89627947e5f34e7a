/*
 * One row of the MobBook lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
using UnityEngine;

namespace MobBook
{
	public class RaceBar : HighlightBarBase
	{
		[SerializeField]
		UILabel m_name_label;

		public class BarMetaData
		{
			/// <summary>種族ID</summary>
			public byte race_id;
		}

		BarMetaData m_meta_data;

		public override object MetaData
		{
			get { return m_meta_data; }
			set
			{
				m_meta_data = ( BarMetaData )value;
				MonsterRaceElement race = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find( m_meta_data.race_id );
				m_name_label.text = race != null ? race.name : m_meta_data.race_id.ToString();
			}
		}
	}
}
