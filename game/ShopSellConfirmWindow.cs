/*
 * Confirmation of a sale at the shop: Boot shows it with the queued items (the manager's
 * SellItemInfoList) and their total. OK sells them all in one request and ends with Ok; cancel
 * or the back key end with Cancel (in the guild point mode the items are handed to the guild). After a sale the manager reads the bag and the money again. The sell window waits for IsEnd, reads SelectKind, and hides
 * it again with End.
 */
using System.Collections;
using UnityEngine;

public class ShopSellConfirmWindow : UiPanelControl
{
	public enum eSelect
	{
		None,
		Ok,
		Cancel,
	}

	[SerializeField]
	UILabel m_ItemListLabel;
	[SerializeField]
	UILabel m_TotalLabel;
	[SerializeField]
	GameObject m_OkButton;
	[SerializeField]
	GameObject m_CancelButton;

	ShopWindowManager m_Manager;
	bool m_IsTask;

	public bool IsEnd { get; private set; }
	public eSelect SelectKind { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
		AddRedirectComponentToChild(m_CancelButton);
	}

	public void SetManager(ShopWindowManager manager)
	{
		m_Manager = manager;
	}

	/// <summary>売る物を並べて表示する</summary>
	public void Boot()
	{
		IsEnd = false;
		SelectKind = eSelect.None;
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		long total = 0;
		foreach (ShopWindowManager.SellItemInfo info in m_Manager.SellItemInfoList)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.itemNo);
			if (element == null)
			{
				continue;
			}
			text.Append(element.jpName).Append(" x").Append(info.count).Append('\n');
			int price = m_Manager.IsGuildPointGet ? element.paymentValue : element.sellPrice;
			if (!m_Manager.IsGuildPointGet && m_Manager.IsUsingGuildStyleMerchant)
			{
				price = price * (100 + m_Manager.UseGuildStyleEffect1) / 100;
			}
			total += (long)price * info.count;
		}
		m_ItemListLabel.text = text.ToString();
		m_TotalLabel.text = total.ToString();
	}

	/// <summary>隠す</summary>
	public void End()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		if (component == m_OkButton)
		{
			StartCoroutine(SellTask());
		}
		else if (component == m_CancelButton)
		{
			Finish(eSelect.Cancel);
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask && !IsEnd)
		{
			Finish(eSelect.Cancel);
		}
	}

	IEnumerator SellTask()
	{
		m_IsTask = true;
		int count = m_Manager.SellItemInfoList.Count;
		long[] uids = new long[count];
		int[] amounts = new int[count];
		for (int i = 0; i < count; ++i)
		{
			uids[i] = m_Manager.SellItemInfoList[i].uniqueNo;
			amounts[i] = m_Manager.SellItemInfoList[i].count;
		}
		CommonUtilBase.CreateConnectDialog();
		if (m_Manager.IsGuildPointGet)
		{
			// handed to the guild for its points, not sold
			GuildPaymentListRequest.ListInfo[] infos = new GuildPaymentListRequest.ListInfo[count];
			for (int i = 0; i < count; ++i)
			{
				infos[i] = new GuildPaymentListRequest.ListInfo { item_uid = uids[i], amount = amounts[i] };
			}
			yield return CommonApi.PaymentListGuildStart(res => { }, infos);
		}
		else
		{
			yield return CommonApi.SelSomeItemsStart(res => { }, uids, amounts);
		}
		// the sell window lists the bag and the money again from the manager
		yield return m_Manager.LoadItemsTask();
		CommonUtilBase.DeleteConnectDialog();
		m_Manager.SellItemInfoList.Clear();
		m_IsTask = false;
		Finish(eSelect.Ok);
	}

	void Finish(eSelect select)
	{
		SelectKind = select;
		IsEnd = true;
	}
}
