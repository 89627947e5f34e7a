/*
 * The stall's sell window, which StreetStallManager opens after the stall menu's Sell has taken back what
 * stayed unsold: Item picks a stack of the bag (the bag's picker) and its count, the price input takes the
 * price of one, the pass input an optional password, and Sell puts it up (CommonApi.AuctionUploadStart)
 * and tells how that went. Back or the back key return to the stall menu.
 */
using UnityEngine;

public class StStallSellCheckItemWindow : UiPanelControl
{
	[SerializeField]
	GameObject m_ItemButton;
	[SerializeField]
	GameObject m_SellButton;
	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	UILabel m_ItemLabel;
	[SerializeField]
	UIInput m_PriceInput;
	[SerializeField]
	UIInput m_PassInput;

	InventoryListResponsePacket.Bag? m_Item;
	int m_ItemCount;

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_ItemButton);
		AddRedirectComponentToChild(m_SellButton);
		SetBackButton(m_BackButton);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ItemButton)
		{
			CommonUtil.ChooseBagItem(gameObject, m_ItemLabel, m_Item, (item, count) => { m_Item = item; m_ItemCount = count; });
		}
		else if (component == m_SellButton)
		{
			int price;
			if (!m_Item.HasValue || !int.TryParse(m_PriceInput.text, out price) || price <= 0)
			{
				Tell("STALL_SELL_CHOOSE");
				return;
			}
			gameObject.SetActive(false);
			CommonUtilBase.CreateConnectDialog();
			CommonApi.AuctionUploadStart((res) =>
			{
				CommonUtilBase.DeleteConnectDialog();
				if (res == ServerApiResult.SUCCESS)
				{
					m_Item = null;
					m_ItemLabel.text = string.Empty;
				}
				Tell(res == ServerApiResult.SUCCESS ? "STALL_SELL_DONE" : "STALL_SELL_FAILED");
			}, false, m_Item.Value.itemUniqueNo, m_ItemCount, price, null, null, m_PassInput.text, null);
		}
		base.OnChildClick(component);
	}

	// 結果などを知らせてから戻る
	void Tell(string key)
	{
		gameObject.SetActive(false);
		OkWindowExec.Create((res) =>
		{
			gameObject.SetActive(true);
		}, StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SELECT_SELL), StringTable.StringTableGetValue(key));
	}

	public override void OnBackKey()
	{
		StreetStallManager.inst.ChangeSelect();
	}
}
