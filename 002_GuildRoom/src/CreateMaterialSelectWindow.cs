/*
 * Material select window of item creation. WeaponItemInfo and ArmorItemInfo are the material
 * candidates it lists: an owned weapon or armour piece with its own detail packet.
 */
public class CreateMaterialSelectWindow : UiPanelControl
{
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
