/*
 * One slotted item (a jewel in a weapon's or armour's slot) on the slot item choice. SetItem shows
 * the item, SetSlotSelectExec tells it its window and index (GetBarIndex), ChangeSelected marks
 * it, GetItemInfo gives the item for the window's detail.
 */
using UnityEngine;

public class SlotItemBar : MonoBehaviour
{
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 255);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISprite m_Background;

	SlotItemSelectExec m_Exec;
	int m_BarIndex;
	int m_ItemNo;

	public void SetSlotSelectExec(SlotItemSelectExec exec, int bar_index)
	{
		m_Exec = exec;
		m_BarIndex = bar_index;
	}

	public int GetBarIndex()
	{
		return m_BarIndex;
	}

	public void SetItem(int item_no)
	{
		m_ItemNo = item_no;
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
		m_NameLabel.text = element != null ? element.jpName : string.Empty;
	}

	public ItemInfo GetItemInfo()
	{
		return new ItemInfo(0, m_ItemNo, 1);
	}

	public void ChangeSelected(bool selected)
	{
		m_Background.color = selected ? SELECT_COLOR : Color.white;
	}
}
