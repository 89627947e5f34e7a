/*
 * Base of the dialogs that offer one item of the web shop where it is needed (revival, dungeon
 * repair, make-up stone, character slot, advanced job unlock, furniture). The subclass sets the
 * result callback (m_Result), the item (m_ItemNo) and the situation (SetStuetion), then starts
 * InfoUpdate, which shows the item and runs ItemAvailableCheck. The buy button runs ItemBuyTask:
 * the web shop opens on the item for this situation, and once it is closed a product that was
 * bought (m_ProductItem) is taken on by the subclass's ItemBuyEnterExec. The close button and the
 * back key end the dialog with Cancel.
 */
using System;
using System.Collections;
using UnityEngine;

public class IndividualWebItemBuyDialog : UiPanelControl
{
	/// <summary>購入する場面</summary>
	public enum ProductSituationCodeType
	{
		dp_repair,
		furniture_create,
		hair_salon,
		second_job_change,
	}

	[SerializeField]
	protected UILabel m_ItemNameLabel;

	protected Action<GameConstants.WindowResult> m_Result;
	protected int m_ItemNo;
	/// <summary>購入した商品（購入するまで null）</summary>
	protected ACShopProductData m_ProductItem;
	protected ProductSituationCodeType m_Situation;

	protected override void Awake()
	{
		base.Awake();
		inputEvent = CloseExec;
	}

	protected void SetStuetion(ProductSituationCodeType situation)
	{
		m_Situation = situation;
	}

	/// <summary>表示を更新して購入済みかを確かめる</summary>
	protected IEnumerator InfoUpdate()
	{
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);
		if (element != null && m_ItemNameLabel != null)
		{
			m_ItemNameLabel.text = element.jpName;
		}
		yield return ItemAvailableCheck();
	}

	/// <summary>購入できるかの確認（既定は何もしない）</summary>
	protected virtual IEnumerator ItemAvailableCheck()
	{
		yield break;
	}

	/// <summary>Web ショップで購入し、購入できていれば ItemBuyEnterExec へ</summary>
	protected IEnumerator ItemBuyTask()
	{
		PaidShop.PaidShopWebViewWindow shop = PaidShop.PaidShopWebViewWindow.LoginWebShop("/shop/?situation=" + m_Situation + "&item_no=" + m_ItemNo, UGUI.CanvasManager.Layer.WebView);
		while (shop != null && shop.IsOpenWebView)
		{
			yield return null;
		}
		if (m_ProductItem != null)
		{
			ItemBuyEnterExec();
		}
	}

	/// <summary>購入した商品を受け取った後の処理</summary>
	protected virtual void ItemBuyEnterExec()
	{
		m_Result(GameConstants.WindowResult.OK);
		Destroy(gameObject);
	}

	void CloseExec()
	{
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Cancel);
		}
		Destroy(gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "BuyButton":
				StartCoroutine(ItemBuyTask());
				break;
			case "CloseButton":
				CloseExec();
				break;
		}
	}
}
