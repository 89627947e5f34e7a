/*
 * The web item purchase offered inside a menu (dungeon points, defense stamina): the item, a
 * title, and the situation it is bought for. It buys through IndividualWebItemBuyDialog; when the
 * product has been bought, the item is looked up in the bag and the callback gets true with it.
 * Closing without a purchase gives false. The menu destroys itself; callers wait until it is gone.
 */
using System;
using System.Collections;
using UnityEngine;

public class AcShopItemBuyMenu : IndividualWebItemBuyDialog
{
	public const string kResourcePath = "ui/Common/AcShopItemBuyMenu";

	[SerializeField]
	UILabel m_TitleLabel;

	InventoryListResponsePacket.Bag m_BoughtItem;

	public static AcShopItemBuyMenu Create(Action<bool, InventoryListResponsePacket.Bag> result, int item_no, ProductSituationCodeType situation, string title)
	{
		AcShopItemBuyMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<AcShopItemBuyMenu>();
		menu.m_TitleLabel.text = title;
		menu.m_ItemNo = item_no;
		menu.m_Result = res => result(res == GameConstants.WindowResult.OK, menu.m_BoughtItem);
		menu.SetStuetion(situation);
		menu.StartCoroutine(menu.InfoUpdate());
		return menu;
	}

	protected override void ItemBuyEnterExec()
	{
		StartCoroutine(FindBoughtItemTask());
	}

	// 買ったアイテムをバッグから探して渡す
	IEnumerator FindBoughtItemTask()
	{
		InventoryListResponsePacket.Bag[] bag = null;
		yield return CommonApi.GetInventoryItemListStart(res => bag = res != null ? res.inBag : null);
		bool found = false;
		if (bag != null)
		{
			foreach (InventoryListResponsePacket.Bag item in bag)
			{
				if (item.itemNo == m_ItemNo)
				{
					m_BoughtItem = item;
					found = true;
					break;
				}
			}
		}
		m_Result(found ? GameConstants.WindowResult.OK : GameConstants.WindowResult.Cancel);
		Destroy(gameObject);
	}
}
