/*
 * The slot (jewel) row that item bars and item dialogs share. It is a value held in a field of
 * its owner: GetRankIcon takes the row's grid, whose child sprites are the slot icons, and the
 * "/" label beside it. The SetInfo* calls show as many icons as the item has slots, filled ones
 * first; an item with no slots, Reset and SetDescription (no slot data) hide the row.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ItemBarCommonParts
{
	public const string FILL_SLOT_ICON = "Jewel_yellow";
	public const string EMPTY_SLOT_ICON = "Jewel_space";

	UIGrid m_RankRoot;
	UILabel m_SlashLabel;
	UISprite[] m_SlotIcons;

	/// <summary>表示中の埋まっている数</summary>
	public int ItemRank { get; private set; }

	/// <summary>スロット表示の部品を取得する</summary>
	public void GetRankIcon(UIGrid rank_root, UILabel slash_label = null)
	{
		m_RankRoot = rank_root;
		m_SlashLabel = slash_label;
		List<UISprite> icons = new List<UISprite>();
		if (rank_root != null)
		{
			for (int i = 0; i < rank_root.transform.childCount; ++i)
			{
				UISprite icon = rank_root.transform.GetChild(i).GetComponent<UISprite>();
				if (icon != null)
				{
					icons.Add(icon);
				}
			}
		}
		m_SlotIcons = icons.ToArray();
	}

	/// <summary>スロット数 slot_cap のうち slot_cnt 個を埋めて表示する</summary>
	public void SetSlotIcon(int slot_cap, int slot_cnt)
	{
		ItemRank = slot_cnt;
		if (m_SlotIcons == null)
		{
			return;
		}
		for (int i = 0; i < m_SlotIcons.Length; ++i)
		{
			m_SlotIcons[i].gameObject.SetActive(i < slot_cap);
			m_SlotIcons[i].spriteName = i < slot_cnt ? FILL_SLOT_ICON : EMPTY_SLOT_ICON;
		}
		if (m_SlashLabel != null)
		{
			m_SlashLabel.enabled = slot_cap > 0;
		}
		if (m_RankRoot != null)
		{
			m_RankRoot.repositionNow = true;
		}
	}

	public void SetSlotIcon(CommonUtilBase.WeaponUniqueInfos weapon)
	{
		SetInfoEx(weapon);
	}

	public void SetSlotIcon(CommonUtilBase.ClothUniqueInfos cloth)
	{
		SetInfoEx(cloth);
	}

	public void Reset()
	{
		SetSlotIcon(0, 0);
	}

	public void SetInfoEx(InventoryListResponsePacket.Bag bag)
	{
		SetSlotIcon(bag.slot_cap, bag.slot_cnt);
	}

	public void SetInfoEx(CommonUtilBase.WeaponUniqueInfos weapon)
	{
		if (weapon.wepPacket != null)
		{
			SetSlotIcon(weapon.wepPacket.slot_cap, weapon.wepPacket.slot_cnt);
		}
		else
		{
			Reset();
		}
	}

	public void SetInfoEx(CommonUtilBase.ClothUniqueInfos cloth)
	{
		if (cloth.clothPacket != null)
		{
			SetSlotIcon(cloth.clothPacket.slot_cap, cloth.clothPacket.slot_cnt);
		}
		else
		{
			Reset();
		}
	}

	public void SetInfoEx(InventoryListResponsePacket.Bag bag, int slot_cap, int slot_cnt, int[] slot_item_no)
	{
		SetSlotIcon(slot_cap, slot_cnt);
	}

	public void SetInfoEx(FullItemInfo info, int slot_item_no)
	{
		SetSlotIcon(info.slot_capcity, info.slot_amount);
	}

	public void SetInfoEx(EquipEvolutionMenu.EvolutionRecipeInfo info)
	{
		SetSlotIcon(info.slotCap, info.slotCnt);
	}

	/// <summary>アイテムのスロット数だけ空きで表示する</summary>
	public void SetInfo(ItemElement element)
	{
		SetSlotIcon(element != null ? element.slot_cap : 0, 0);
	}

	/// <summary>show_slot が false なら隠す</summary>
	public void SetInfo(ItemElement element, bool show_slot)
	{
		if (show_slot)
		{
			SetInfo(element);
		}
		else
		{
			Reset();
		}
	}

	/// <summary>スロット数を total_slot として表示する</summary>
	public void SetInfo(ItemElement element, int total_slot)
	{
		SetSlotIcon(total_slot, 0);
	}

	/// <summary>説明表示にはスロット情報が無いので隠す</summary>
	public void SetDescription(ItemDescription.ItemDescInfo desc)
	{
		Reset();
	}

	public void ChangeColor(Color color)
	{
		if (m_SlotIcons == null)
		{
			return;
		}
		foreach (UISprite icon in m_SlotIcons)
		{
			icon.color = color;
		}
		if (m_SlashLabel != null)
		{
			m_SlashLabel.color = color;
		}
	}
}
