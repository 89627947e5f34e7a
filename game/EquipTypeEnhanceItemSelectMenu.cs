/*
 * First step of the equipment type enhancement: one button per equip slot with what is equipped
 * there (the manager's EquipItemList). A tap on a slot whose item can be enhanced reports its
 * slot through the callback given to Create and moves to the type choice; close or the back key
 * end the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipTypeEnhanceItemSelectMenu : UiPanelControl
{
	[SerializeField]
	UIGrid m_SlotGrid;

	Action<EquipListResponsePacket.EquipParts> m_Result;
	readonly Dictionary<GameObject, EquipTypeEnhanceManager.EquipItemInfo> m_Slots = new Dictionary<GameObject, EquipTypeEnhanceManager.EquipItemInfo>();

	public static EquipTypeEnhanceItemSelectMenu Create(Action<EquipListResponsePacket.EquipParts> result)
	{
		EquipTypeEnhanceItemSelectMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipTypeEnhanceMenu/EquipTypeEnhanceItemSelectMenu").GetComponent<EquipTypeEnhanceItemSelectMenu>();
		menu.m_Result = result;
		return menu;
	}

	/// <summary>装備中のアイテムを並べ直す</summary>
	public IEnumerator InitInfo()
	{
		foreach (GameObject slot in m_Slots.Keys)
		{
			Destroy(slot);
		}
		m_Slots.Clear();
		EquipTypeEnhanceManager.EquipItemInfo[] items = EquipTypeEnhanceManager.inst.EquipItemList;
		for (int i = 0; items != null && i < items.Length; ++i)
		{
			EquipTypeEnhanceManager.EquipItemInfo info = items[i];
			GameObject slot = new GameObject("Slot" + i);
			slot.transform.parent = m_SlotGrid.transform;
			slot.transform.localScale = Vector3.one;
			ItemElement element = (info != null && !info.isEmpty) ? GlobalResources.GLOBAL_RESOURCES.itemData.find(info.Bag.Value.itemNo) : null;
			UILabel label = slot.AddComponent<UILabel>();
			label.text = element != null ? element.jpName : string.Empty;
			label.color = (info != null && info.isTypeEnhanceEnable) ? Color.white : Color.gray;
			slot.AddComponent<BoxCollider>();
			AddRedirectComponentToChild(slot);
			m_Slots.Add(slot, info);
		}
		m_SlotGrid.repositionNow = true;
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		EquipTypeEnhanceManager.EquipItemInfo info;
		if (m_Slots.TryGetValue(component, out info))
		{
			if (info != null && !info.isEmpty && info.isTypeEnhanceEnable)
			{
				m_Result(info.EquipParts);
				EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EnhanceTypeSelect);
			}
		}
		else if (component.name == "CloseButton")
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.Close);
	}
}
