/*
 * Last screen of the weapon type conversion: the weapon and the conversion item chosen for it.
 * Back or the back key return to the weapon's type choice. (No conversion request exists in the
 * client's protocol yet, so the conversion itself is not sent from here.)
 */
using UnityEngine;

public class CreateWepConfirmWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_WeaponLabel;
	[SerializeField]
	UILabel m_MaterialLabel;
	[SerializeField]
	GameObject m_BackButton;

	InventoryListResponsePacket.Bag m_OrgItem;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
	}

	public void Init(InventoryListResponsePacket.Bag org_item, InventoryListResponsePacket.Bag item)
	{
		m_OrgItem = org_item;
		m_WeaponLabel.text = NameOf(org_item);
		m_MaterialLabel.text = NameOf(item);
	}

	static string NameOf(InventoryListResponsePacket.Bag item)
	{
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		return element != null ? element.jpName : string.Empty;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		CreateWepTypeManager.inst.ChangeTypeSelect(m_OrgItem, false);
	}
}
