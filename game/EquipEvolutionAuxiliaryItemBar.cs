/*
 * Shows one auxiliary item in a bar: setting MetaData fills the name label from the item table and
 * the count label from the use count.
 */
using UnityEngine;

public class EquipEvolutionAuxiliaryItemBar : BarBase
{
	#region Inspector variables..
	[SerializeField] private UILabel m_name_label;
	[SerializeField] private UILabel m_count_label;
	#endregion

	#region Member Fields..
	private BarMetaData	m_meta_data;
	#endregion

    #region Public Properties..
    public override object MetaData
	{
		get { return base.MetaData; }
		set
		{
			base.MetaData = value;
			m_meta_data = (BarMetaData)value;

			// Item id 0 shows a fixed string-table name and leaves the count label unchanged.
			if (m_meta_data.item_id == 0)
			{
				m_name_label.text = StringTable.GetStringTable(3032); // かみぶくろ
			}
			else
			{
				var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.item_id);
				// An id missing from the item table leaves the name label as it was.
				if (item != null)
				{
					m_name_label.text = item.jpName;
				}

				m_count_label.text = string.Format(StringTable.GetStringTable(3031), m_meta_data.use_count);
			}
		}
	}
    #endregion

    public class BarMetaData
	{
		public int item_id;
		public int use_count;

		public BarMetaData() { }
		public BarMetaData( int item_id, int use_count ) {
			this.item_id = item_id;
			this.use_count = use_count;
		}
	}
}
