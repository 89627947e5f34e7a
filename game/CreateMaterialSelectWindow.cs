/*
 * Material select window of item creation. WeaponItemInfo and ArmorItemInfo are the material
 * candidates it lists: an owned weapon or armour piece with its own detail packet. The material
 * bag window hands back the item chosen for a material slot (MaterialSet: slot, unique id, kind),
 * which is kept per slot.
 */
using System.Collections.Generic;

public class CreateMaterialSelectWindow : UiPanelControl
{
	readonly Dictionary<int, long> m_Materials = new Dictionary<int, long>();
	readonly Dictionary<int, MaterialSelectItemBagWindow.SelectType> m_MaterialTypes = new Dictionary<int, MaterialSelectItemBagWindow.SelectType>();

	/// <summary>素材の枠ごとに選んだアイテム（ユニークID）</summary>
	public Dictionary<int, long> Materials { get { return m_Materials; } }

	public void MaterialSet(int index, long unique_id, MaterialSelectItemBagWindow.SelectType type)
	{
		m_Materials[index] = unique_id;
		m_MaterialTypes[index] = type;
	}

	public class WeaponItemInfo
	{
		public InventoryListResponsePacket.Bag bag;
		public ItemInfoWeaponResponsePacket effect;
	}

	public class ArmorItemInfo
	{
		public InventoryListResponsePacket.Bag bag;
		public ItemInfoClothingResponsePacket effect;
	}
}
