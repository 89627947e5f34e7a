/*
 * The trade menu of the stall: back or the back key close it and answer false through the
 * callback. GetApplyingTradeInfo reads the player's own trades from the server and hands the first
 * one with a partner (a refused one is its own partner), else the first (null when there is none), to dst,
 * which is how the agreed-trade window refreshes the trade it shows.
 * The menu's hub: Item picks what goes into the offer (the bag's picker) and the gold input the gold
 * that goes with it, Exhibit puts it up
 * (TradeExhibitTypeSelectWindow, then the upload: a first offer, or the answer to the offer chosen
 * from the list; a premium offer adds an item that trades only so, chosen with the bag's premium
 * picker, and pays a premium ticket for it); List shows the player's own offer once a partner has answered it
 * (TradeEstablishedWindow), else the first offer open to the player (TradeReplyWindow), whose
 * Start makes the next offer an answer to it; both name the offer's owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TradeMenuWindow : UiPanelControl
{
	public const string kResourcePath = "ui/TradeWindow/TradeMenuWindow";

	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	GameObject m_ItemButton;
	[SerializeField]
	GameObject m_ExhibitButton;
	[SerializeField]
	GameObject m_ListButton;
	[SerializeField]
	UILabel m_ItemLabel;
	[SerializeField]
	UIInput m_MoneyInput;

	Action<bool> m_Result;

	// 出品するアイテム（バッグから選んだもの）と数
	InventoryListResponsePacket.Bag? m_Item;
	int m_ItemCount;
	// 一覧から応じることにした取引（無ければ初回の出品）
	TradeListResponse.TradeDisplayInfo? m_Target;

	public static TradeMenuWindow Create(Action<bool> result)
	{
		TradeMenuWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<TradeMenuWindow>();
		window.m_Result = result;
		return window;
	}

	/// <summary>自分の取引のうち相手の付いたものの先頭、無ければ先頭（無ければ null）</summary>
	public static IEnumerator GetApplyingTradeInfo(Action<TradeListResponse.TradeDisplayInfo?> dst)
	{
		TradeListResponse.TradeDisplayInfo? info = null;
		yield return CommonApi.TradeListStart((list, repeat) =>
		{
			if (list != null && list.Length > 0)
			{
				info = list.OrderBy(i => i.exchange_display_no == 0).First();
			}
		}, null, new long[0]);
		dst(info);
	}

	protected override void Awake()
	{
		base.Awake();
		SetBackButton(m_BackButton);
		AddRedirectComponentToChild(m_ItemButton);
		AddRedirectComponentToChild(m_ExhibitButton);
		AddRedirectComponentToChild(m_ListButton);
	}

	public override void OnChildClick(GameObject component)
	{
		base.OnChildClick(component);
		if (component == m_ItemButton)
		{
			CommonUtil.ChooseBagItem(gameObject, m_ItemLabel, m_Item, (item, count) => { m_Item = item; m_ItemCount = count; });
		}
		else if (component == m_ExhibitButton)
		{
			gameObject.SetActive(false);
			TradeExhibitTypeSelectWindow.Create((type) =>
			{
				if (type == TradeExhibitTypeSelectWindow.ClickEvent.Normal)
				{
					CommonUtilBase.StartCoroutine(Upload(null, 0, 0));
				}
				else if (type == TradeExhibitTypeSelectWindow.ClickEvent.Premium)
				{
					SelectPremiumItem();
				}
				else
				{
					gameObject.SetActive(true);
				}
			}, 0);
		}
		else if (component == m_ListButton)
		{
			gameObject.SetActive(false);
			CommonUtilBase.StartCoroutine(ShowList());
		}
	}

	// プレミアム出品: プレミアムの品を選び、使うチケットの数が分かってから出品する
	void SelectPremiumItem()
	{
		InventoryListResponsePacket.Bag? premium = null;
		int premiumCount = 0;
		AttachItemSelectBagWindow.Create((res, item, count) =>
		{
			premium = item;
			premiumCount = count;
			if (res != GameConstants.WindowResult.OK)
			{
				gameObject.SetActive(true);
			}
		}, (use) =>
		{
			if (premium.HasValue)
			{
				CommonUtilBase.StartCoroutine(Upload(premium, premiumCount, use));
			}
			else
			{
				gameObject.SetActive(true);
			}
		}, null, m_Item.HasValue ? new InventoryListResponsePacket.Bag[] { m_Item.Value } : null, true);
	}

	// 出品（応じる取引があればその返事として）。プレミアムの品にはチケットを tickets 枚使う
	IEnumerator Upload(InventoryListResponsePacket.Bag? premium, int premiumCount, int tickets)
	{
		List<MinimumItemInfo> items = new List<MinimumItemInfo>();
		if (m_Item.HasValue)
		{
			MinimumItemInfo item = new MinimumItemInfo(m_Item.Value.itemNo, m_ItemCount);
			item.item_uid = m_Item.Value.itemUniqueNo;
			items.Add(item);
		}
		if (premium.HasValue)
		{
			MinimumItemInfo item = new MinimumItemInfo(premium.Value.itemNo, premiumCount);
			item.item_uid = premium.Value.itemUniqueNo;
			items.Add(item);
		}
		long[] premiumUids = StreetStallManager.inst.PremiumTicketUids.Take(tickets).ToArray();
		int money;
		int.TryParse(m_MoneyInput.text, out money);
		ServerApiResult result = ServerApiResult.error;
		CommonUtilBase.CreateConnectDialog();
		if (m_Target.HasValue)
		{
			yield return CommonApi.TradeResponseUploadStart((res) => { result = res; }, m_Target.Value.display_no, false, money, items.ToArray(), premiumUids);
		}
		else
		{
			yield return CommonApi.TradeFirstUploadStart((res) => { result = res; }, 0, false, money, items.ToArray(), premiumUids);
		}
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.success)
		{
			m_Item = null;
			m_Target = null;
			m_ItemLabel.text = string.Empty;
			m_MoneyInput.text = string.Empty;
			yield return StreetStallManager.inst.UpdateHaveMoney();
			gameObject.SetActive(true);
			yield break;
		}
		OkWindowExec.Create((res) =>
		{
			gameObject.SetActive(true);
		}, StringTable.GetStringTable(StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT), StringTable.GetStringTable(result == ServerApiResult.not_enough_money
			? StringTable.TableData.TEXT_FAIL_MONEY_LOW : StringTable.TableData.TRADE_RESULT_FAILED_SUBTITLE_TEXT));
	}

	// 自分の取引に相手が付いていれば取引成立画面、無ければ応じられる取引の先頭
	IEnumerator ShowList()
	{
		TradeListResponse.TradeDisplayInfo? own = null;
		yield return GetApplyingTradeInfo((info) => { own = info; });
		TradeListResponse.TradeDisplayInfo[] found = null;
		yield return CommonApi.TradeListStart((list, repeat) => { found = list; }, null,
			own.HasValue && own.Value.exchange_display_no != 0 ? new long[] { own.Value.exchange_display_no } : null);
		if (found == null || found.Length == 0)
		{
			OkWindowExec.Create((res) =>
			{
				gameObject.SetActive(true);
			}, StringTable.GetStringTable(StringTable.TableData.TRADE_CONFIRM_TITLE), StringTable.GetStringTable(StringTable.TableData.TRADE_PARTNER_NOITEM));
		}
		else if (own.HasValue && own.Value.exchange_display_no != 0)
		{
			TradeEstablishedWindow.Create((res) =>
			{
				gameObject.SetActive(true);
			}, own.Value, found[0], found[0].owner_name, found[0].owner_player_no);
		}
		else
		{
			TradeListResponse.TradeDisplayInfo offer = found[0];
			TradeReplyWindow.Create((res) =>
			{
				if (res == GameConstants.WindowResult.FIRST_BUTTON)
				{
					m_Target = offer;
				}
				gameObject.SetActive(true);
			}, offer, offer.owner_name, offer.owner_player_no);
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(false);
		}
	}
}
