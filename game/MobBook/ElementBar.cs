/*
 * One row of the MobBook lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
using UnityEngine;

namespace MobBook
{
	public class ElementBar : HighlightBarBase
	{
		[SerializeField]
		UILabel m_name_label;

		public class BarMetaData
		{
			/// <summary>属性</summary>
			public ElementType element_type;
		}

		BarMetaData m_meta_data;

		public override object MetaData
		{
			get { return m_meta_data; }
			set
			{
				m_meta_data = ( BarMetaData )value;
				m_name_label.text = CommonUtil.GetElementTypeName( m_meta_data.element_type, false );
			}
		}
	}
}
