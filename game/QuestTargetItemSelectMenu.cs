/*
 * Choice of the item stacks handed in to finish a quest, when the quest's items lie in several
 * stacks. InitStart proposes the stacks that QuestUtil picks (unequipped, in bag order) and lists
 * them; the decide button ends with isDecide and FinishItemSelectUniqueID (up to three unique
 * ids, 0 for none), cancel or the back key end without. The caller waits for isEnd.
 */
using UnityEngine;

public class QuestTargetItemSelectMenu : UiPanelControl
{
	const int kSlotMax = 3;

	[SerializeField]
	UILabel m_ItemListLabel;
	[SerializeField]
	GameObject m_DecideButton;
	[SerializeField]
	GameObject m_CancelButton;

	public bool isEnd { get; private set; }
	public bool isDecide { get; private set; }
	public long[] FinishItemSelectUniqueID { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		FinishItemSelectUniqueID = new long[kSlotMax];
		AddRedirectComponentToChild(m_DecideButton);
		AddRedirectComponentToChild(m_CancelButton);
	}

	public void InitStart(QuestElement quest, InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equip)
	{
		long[] ids = QuestUtil.CreateFinishItemUniqueID(quest, bag, equip);
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		for (int i = 0; i < kSlotMax; ++i)
		{
			FinishItemSelectUniqueID[i] = i < ids.Length ? ids[i] : 0;
		}
		if (bag != null)
		{
			foreach (InventoryListResponsePacket.Bag item in bag)
			{
				if (System.Array.IndexOf(FinishItemSelectUniqueID, item.itemUniqueNo) < 0)
				{
					continue;
				}
				ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
				text.Append(element != null ? element.jpName : item.itemNo.ToString()).Append(" x").Append(item.itemCount).Append('\n');
			}
		}
		m_ItemListLabel.text = text.ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_DecideButton)
		{
			End(true);
		}
		else if (component == m_CancelButton)
		{
			End(false);
		}
	}

	public override void OnBackKey()
	{
		End(false);
	}

	void End(bool decide)
	{
		isDecide = decide;
		isEnd = true;
	}
}
