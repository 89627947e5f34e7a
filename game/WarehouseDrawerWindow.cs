/*
 * The warehouse side of the warehouse screen: the items kept in the warehouse, loaded by Init
 * (IsInit when done) together with the bag, which the count entry needs to keep within stack
 * limits. A tap on an item opens the count entry of a withdrawal (Manager.ChangeToDrawer).
 * drawerUniqueID is the entry whose whole stack was just taken (-1 for none). AddLinkEle lets
 * the pad cursor cross to the bag side; SelectSortKind is the sort the manager saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarehouseDrawerWindow : UiPanelControl
{
	public const string kResourcePath = "ui/Warehouse/WarehouseDrawerWindow";

	[SerializeField]
	ScrollBarPanel_lambda m_ItemList;

	List<InventoryListResponsePacket.Bag> m_GarageItemList = new List<InventoryListResponsePacket.Bag>();
	InventoryListResponsePacket.Bag[] m_Bag = new InventoryListResponsePacket.Bag[0];
	List<ItemBarBase> m_Bars = new List<ItemBarBase>();

	public WarehouseWindowManager Manager { get; set; }
	public bool IsInit { get; private set; }
	/// <summary>詳細を表示中か</summary>
	public bool IsOpenDetail { get; private set; }
	/// <summary>個数を選んでいる最中か</summary>
	public bool IsSelectCount { get; private set; }
	public long drawerUniqueID = -1L;
	public SortFilterUtil.SortKind SelectSortKind { get; set; }

	public static WarehouseDrawerWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath, true).GetComponent<WarehouseDrawerWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		m_ItemList.BarClickFunc = OnBarClick;
		inputEvent = () => { if (Manager != null) { Manager.CloseAll(); } };
	}

	/// <summary>倉庫とバッグの中身を取り直して一覧を作り直す</summary>
	public IEnumerator Init()
	{
		IsInit = false;
		IsSelectCount = false;
		InventoryListResponsePacket.Bag[] garage = null;
		yield return CommonApi.ListupGarageStart((items, capacity) => garage = items);
		yield return CommonApi.GetInventoryItemListStart(res => m_Bag = (res != null && res.inBag != null) ? res.inBag : new InventoryListResponsePacket.Bag[0]);
		m_GarageItemList = new List<InventoryListResponsePacket.Bag>(garage ?? new InventoryListResponsePacket.Bag[0]);
		m_ItemList.AllBarDestroy();
		m_Bars = m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) => bar.SetItem(m_GarageItemList[i]), null, m_GarageItemList.Count, ItemBarBase.ResPath, m_ItemList);
		IsInit = true;
	}

	void OnBarClick(GameObject obj)
	{
		ItemBarBase bar = obj.GetComponent<ItemBarBase>();
		if (Manager == null || Manager.isClickBarTask || bar == null)
		{
			return;
		}
		Manager.isClickBarTask = true;
		IsSelectCount = true;
		Manager.ChangeToDrawer(bar.ItemInfo, ref m_Bag);
	}

	public List<GameObject> GetFocusObjList()
	{
		return m_Bars.ConvertAll(bar => bar.gameObject);
	}

	/// <summary>左端からバッグ側の一覧へカーソルを渡す</summary>
	public void AddLinkEle(UIFocusableComponent focus, WarehouseDepositWindow deposit)
	{
		focus.UpdateItemLinkElem(GetFocusObjList(), UIFocusableComponent.PadInputDir.LEFT, deposit.GetFocusObjList());
	}
}
