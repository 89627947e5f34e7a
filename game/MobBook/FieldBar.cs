/*
 * One row of the MobBook lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
using UnityEngine;

namespace MobBook
{
	public class FieldBar : HighlightBarBase
	{
		[SerializeField]
		UILabel m_name_label;

		public class BarMetaData
		{
			/// <summary>フィールド番号</summary>
			public int id;
			/// <summary>The field's book entries and how many of them are registered.</summary>
			public int mob_count;
			public int register_count;
		}

		BarMetaData m_meta_data;

		public override object MetaData
		{
			get { return m_meta_data; }
			set
			{
				m_meta_data = ( BarMetaData )value;
				FieldElement field_element = GlobalResources.GLOBAL_RESOURCES.fieldData.find( m_meta_data.id );
				m_name_label.text = ( field_element != null ? field_element.field_jname : m_meta_data.id.ToString() ) + " " + m_meta_data.register_count + "/" + m_meta_data.mob_count;
			}
		}
	}
}
