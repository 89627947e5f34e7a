/*
 * One row of the furniture lists, showing the furniture's name. MetaData holds the row's
 * BarMetaData; the list that builds the row hands it over, and the row's command reads it back
 * when the row is picked.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureBar : HighlightBarBase
	{
		public class BarMetaData
		{
			/// <summary>家具</summary>
			public Furniture furniture;
		}

		[SerializeField]
		private UILabel m_name_label;

		public override object MetaData
		{
			get { return base.MetaData; }
			set
			{
				base.MetaData = value;
				FurnitureElement element = ( ( BarMetaData )value ).furniture.furniture_element;
				m_name_label.text = element != null ? element.name : string.Empty;
			}
		}
	}
}
