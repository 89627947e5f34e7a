/*
 * The recycle point menus opened from the recycle point top menu: converting items into points
 * (ConvertMenuExec) and trading points for items (TradeMenuExec). Each opens its window, waits
 * until it is closed (back or the back key) and then runs onEnd. Both show the points held.
 * The convert menu lists the bag's items that are not worn (upgraded ones only when
 * RecyclePointManager.checkDispUpgradeItem); taps choose whole stacks, and its button converts
 * them. The trade menu lists RecycleShopData's rows with their points; its button trades one of
 * the chosen row, and a refusal (too few points) is said.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecyclePointExec : UiPanelControl
{
	public const string kConvertResourcePath = "ui/RecyclePoint/RecyclePointConvertMenu";
	public const string kTradeResourcePath = "ui/RecyclePoint/RecyclePointTradeMenu";

	[SerializeField]
	GameObject m_BackButton;
	[SerializeField]
	ScrollBarPanel_lambda m_ItemList;
	[SerializeField]
	UILabel m_PointLabel;
	[SerializeField]
	GameObject m_ExecButton;

	bool m_IsTrade;
	List<ItemBarBase> m_Bars = new List<ItemBarBase>();
	readonly List<ItemBarBase> m_Chosen = new List<ItemBarBase>();
	RecycleShopElement[] m_ShopItems = new RecycleShopElement[0];

	public static IEnumerator ConvertMenuExec(Action onEnd)
	{
		return MenuExec(kConvertResourcePath, onEnd);
	}

	public static IEnumerator TradeMenuExec(Action onEnd)
	{
		return MenuExec(kTradeResourcePath, onEnd);
	}

	static IEnumerator MenuExec(string path, Action onEnd)
	{
		RecyclePointExec menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path).GetComponent<RecyclePointExec>();
		menu.m_IsTrade = path == kTradeResourcePath;
		menu.StartCoroutine(menu.Init());
		while (menu != null)
		{
			yield return null;
		}
		if (onEnd != null)
		{
			onEnd();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
		AddRedirectComponentToChild(m_ExecButton);
		m_ItemList.BarClickFunc = OnBarClick;
	}

	/// <summary>ポイントと一覧を読み直す</summary>
	IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.RecyclePointGetPoint(res => m_PointLabel.text = string.Format(StringTable.StringTableGetValue("RECYCLE_POINT_HELD"), res.point));
		m_Chosen.Clear();
		m_ItemList.AllBarDestroy();
		if (m_IsTrade)
		{
			m_ShopItems = GlobalResources.GLOBAL_RESOURCES.recycleShopData.elements;
			m_Bars = m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) =>
			{
				bar.SetItemIcon(GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ShopItems[i].item_no));
				bar.ItemCountLabel.text = m_ShopItems[i].item_count.ToString();
				bar.ParamLabel.text = string.Format(StringTable.StringTableGetValue("RECYCLE_POINT_COST"), m_ShopItems[i].point);
			}, null, m_ShopItems.Length, ItemBarBase.ResPath, m_ItemList);
		}
		else
		{
			InventoryListResponsePacket.Bag[] bag = null;
			EquipListResponsePacket equip = null;
			yield return CommonApi.GetInventoryItemListStart(res => bag = res.inBag);
			yield return CommonApi.GetEquipInfoListStart(res => equip = res);
			var items = new List<InventoryListResponsePacket.Bag>(bag ?? new InventoryListResponsePacket.Bag[0]);
			items.RemoveAll(item => Array.IndexOf(equip.inEquipItemList, item.itemUniqueNo) >= 0 || Array.IndexOf(equip.avatarItemList, item.itemUniqueNo) >= 0
				|| (!RecyclePointManager.instance.checkDispUpgradeItem && item.upgrade_count > 1));
			m_Bars = m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) => bar.SetItem(items[i]), null, items.Count, ItemBarBase.ResPath, m_ItemList);
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>変換は複数、交換は一つを選ぶ</summary>
	void OnBarClick(GameObject obj)
	{
		ItemBarBase bar = obj.GetComponent<ItemBarBase>();
		if (bar == null)
		{
			return;
		}
		if (m_Chosen.Remove(bar))
		{
			bar.ChangeNormalColor();
			return;
		}
		if (m_IsTrade)
		{
			m_Chosen.ForEach(chosen => chosen.ChangeNormalColor());
			m_Chosen.Clear();
		}
		m_Chosen.Add(bar);
		bar.ChangeSelectColor();
	}

	IEnumerator Exec()
	{
		ServerApiResult result = ServerApiResult.SUCCESS;
		CommonUtilBase.CreateConnectDialog();
		if (m_IsTrade)
		{
			yield return CommonApi.RecyclePointTradeItem(res => result = res.result, m_ShopItems[m_Bars.IndexOf(m_Chosen[0])].id, 1);
		}
		else
		{
			Recycle.ExchangeItemInfo[] items = m_Chosen.ConvertAll(bar => new Recycle.ExchangeItemInfo { item_uid = bar.ItemInfo.itemUniqueNo, item_amount = bar.ItemInfo.itemCount }).ToArray();
			yield return CommonApi.RecyclePointConvertPoint(res => result = res.result, items);
		}
		CommonUtilBase.DeleteConnectDialog();
		if (result != ServerApiResult.SUCCESS)
		{
			OkWindowExec.Create(ok => { }, StringTable.GetStringTable(StringTable.TableData.HOME_RECYCLEPOINTTITLE),
				StringTable.StringTableGetValue(m_IsTrade ? "RECYCLE_POINT_SHORT" : "RECYCLE_POINT_NOT_CONVERTED"));
		}
		yield return Init();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			OnBackKey();
		}
		else if (component == m_ExecButton && m_Chosen.Count > 0)
		{
			StartCoroutine(Exec());
		}
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
