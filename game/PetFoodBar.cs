/*
 * One row of the pet food screen: a bag or warehouse item that can be fed to the pet. SetItemInfo
 * shows the item, SetWeaponInfo / SetArmorInfo add a weapon's or armour's own details, shown only
 * while EnableStatusInfo is on. DisableSelect greys it out with the reason it can't be chosen,
 * SetNotExist makes it the "nothing here" row.
 */
using UnityEngine;

public class PetFoodBar : ItemBarBase
{
	public const string resPath = "ui/PetWindow/PetFoodBar";

	[SerializeField]
	private GameObject m_StatusInfoRoot;
	[SerializeField]
	private UILabel m_DisableLabel;

	/// <summary>食べさせるペット</summary>
	public int PetId { get; private set; }

	public void SetItemInfo(InventoryListResponsePacket.Bag item, int pet_id)
	{
		PetId = pet_id;
		SetItem(item);
	}

	public void SetWeaponInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weapon)
	{
		SetWeaponUniqueInfo(item, weapon);
	}

	public void SetArmorInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket cloth)
	{
		SetClothUniqueInfo(item, cloth);
	}

	public void EnableStatusInfo(bool enable)
	{
		m_StatusInfoRoot.SetActive(enable);
	}

	public void SetNotExist(string text)
	{
		NoItemModeAndSetText(text);
	}

	public void DisableSelect(string reason)
	{
		ChangeDark();
		m_DisableLabel.enabled = true;
		m_DisableLabel.text = reason;
	}

	public void EnableSelect()
	{
		m_NameLabel.color = Color.white;
		m_ParamLabel.color = Color.white;
		m_DisableLabel.enabled = false;
	}
}
