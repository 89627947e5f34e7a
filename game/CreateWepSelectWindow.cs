/*
 * First screen of the weapon type conversion: the weapons in the bag (from the creation window's
 * item lists). A tap on one opens its type choice; close or the back key end the conversion
 * (CreateWepTypeManager.Close, which reloads the creation data and shows the caller again).
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateWepSelectWindow : UiPanelControl
{
	[SerializeField]
	ScrollBarPanel_lambda m_ItemList;
	[SerializeField]
	GameObject m_CloseButton;

	List<InventoryListResponsePacket.Bag> m_Weapons = new List<InventoryListResponsePacket.Bag>();

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_CloseButton);
		m_ItemList.BarClickFunc = OnBarClick;
	}

	/// <summary>バッグの武器を並べ直す</summary>
	public void Init()
	{
		m_Weapons.Clear();
		foreach (InventoryListResponsePacket.Bag item in CreateWindowManager.m_inst.GetBagItems() ?? new InventoryListResponsePacket.Bag[0])
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if (element != null && element.itemKind == (int)ItemElement.ITEM_KIND.KIND_WEAPON)
			{
				m_Weapons.Add(item);
			}
		}
		m_ItemList.AllBarDestroy();
		m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) => bar.SetItem(m_Weapons[i]), null, m_Weapons.Count, ItemBarBase.ResPath, m_ItemList);
	}

	void OnBarClick(GameObject barObject)
	{
		ItemBarBase bar = barObject.GetComponent<ItemBarBase>();
		if (bar != null)
		{
			CreateWepTypeManager.inst.ChangeTypeSelect(bar.ItemInfo, false);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_CloseButton)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		CreateWepTypeManager.inst.StartCoroutine(CreateWepTypeManager.inst.Close());
	}
}
