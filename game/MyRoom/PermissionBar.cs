/*
 * One row of the room lists: whose room it is, by the owner's name. MetaData holds the row's
 * BarMetaData; the list that builds the row hands it over, and the row's command reads it back when
 * the row is picked.
 */
using UnityEngine;

namespace MyRoom
{
	public class PermissionBar : HighlightBarBase
	{
		public class BarMetaData
		{
			/// <summary>部屋の持ち主のキャラクター番号</summary>
			public int character_id;
			/// <summary>部屋の持ち主の名前</summary>
			public string name;
		}

		[SerializeField]
		private UILabel m_name_label;

		public override object MetaData
		{
			get { return base.MetaData; }
			set
			{
				base.MetaData = value;
				m_name_label.text = ( ( BarMetaData )value ).name;
			}
		}
	}
}
