/*
 * One row of the equipment selection list. Assigning MetaData fills the row from a BarMetaData
 * whose level comes from its weapon or clothing details, and a level of zero shows the no-item
 * text instead.
 */
using UnityEngine;

public class EquipEvolutionEquipSelectBar : HighlightBarBase
{
	[SerializeField]
	private ItemBarBase m_item_bar = null;

	private EquipEvolutionEquipSelectBar.BarMetaData m_meta_data = null;

	public override object MetaData
	{
		get
		{
			return m_meta_data;
		}
		set
		{
			// Assigning any type other than BarMetaData throws an InvalidCastException.
			m_meta_data = (EquipEvolutionEquipSelectBar.BarMetaData)value;

			//レベルが１以上ならば
			if (m_meta_data.item_level > 0)
			{
				m_item_bar.SetItem(m_meta_data.item_info);
				if (m_meta_data.weapon_info != null)
				{
					m_item_bar.SetWeaponUniqueInfo(m_meta_data.item_info, m_meta_data.weapon_info);
				}
				if (m_meta_data.clothing_info != null)
				{
					m_item_bar.SetClothUniqueInfo(m_meta_data.item_info, m_meta_data.clothing_info);
				}
				// Locked items show the key sprite and are darkened. Equipped items show the E
				// mark, and items from a case get the "crysta" icon path.
				m_item_bar.KeySprite.enabled = m_meta_data.item_info.locked;
				m_item_bar.Emark.enabled = m_meta_data.is_equipped;
				if (m_meta_data.item_info.locked)
				{
					m_item_bar.ChangeDark();
				}
				if(m_meta_data.is_InCase)
				{
					m_item_bar.SetItemIconPath("crysta");
				}
			}
			else
			{
				m_item_bar.NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.AVATOR_1870));
			}
		}
	}

	//--------------------------------------------
	public class BarMetaData
	{
		public InventoryListResponsePacket.Bag item_info;
		public ItemInfoWeaponResponsePacket weapon_info = null;
		public ItemInfoClothingResponsePacket clothing_info = null;
		public bool is_equipped = false;
		public bool is_InCase = false;
		/// <summary>
		/// Returns the weapon's inUpgradeCount if one is present, otherwise the clothing's,
		/// otherwise 0. A freshly constructed BarMetaData therefore gives 0 and displays as the
		/// no-item row.
		/// </summary>
		public int item_level {
			get
			{
				if (weapon_info != null)
				{
					return weapon_info.inUpgradeCount;
				}
				else if (clothing_info != null)
				{
					return clothing_info.inUpgradeCount;
				}
				return 0;
			}
		}
	}
}
