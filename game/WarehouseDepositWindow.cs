/*
 * The bag side of the warehouse screen: the items in the bag (BagItemList, without equipped
 * ones) with the equipment info (EquipInfo), loaded by Init (IsInit when done). A tap on an item
 * opens the count entry of a deposit (Manager.ChangeToDeposit). AddLinkEle lets the pad cursor
 * cross to the warehouse side; SelectSortKind is the sort the manager saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarehouseDepositWindow : UiPanelControl
{
	public const string kResourcePath = "ui/Warehouse/WarehouseDepositWindow";

	[SerializeField]
	ScrollBarPanel_lambda m_ItemList;

	List<InventoryListResponsePacket.Bag> m_BagItemList = new List<InventoryListResponsePacket.Bag>();
	List<ItemBarBase> m_Bars = new List<ItemBarBase>();

	public WarehouseWindowManager Manager { get; set; }
	public bool IsInit { get; private set; }
	public List<InventoryListResponsePacket.Bag> BagItemList { get { return m_BagItemList; } }
	public EquipListResponsePacket EquipInfo { get; private set; }
	public SortFilterUtil.SortKind SelectSortKind { get; set; }

	public static WarehouseDepositWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath, true).GetComponent<WarehouseDepositWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		m_ItemList.BarClickFunc = OnBarClick;
		inputEvent = () => { if (Manager != null) { Manager.CloseAll(); } };
	}

	/// <summary>バッグの中身を取り直して一覧を作り直す</summary>
	public IEnumerator Init()
	{
		IsInit = false;
		InventoryListResponsePacket.Bag[] bag = null;
		yield return CommonApi.GetInventoryItemListStart(res => bag = res != null ? res.inBag : null);
		EquipListResponsePacket equip = null;
		yield return CommonApi.GetEquipInfoListStart(res => equip = res);
		EquipInfo = equip;
		m_BagItemList.Clear();
		if (bag != null)
		{
			foreach (InventoryListResponsePacket.Bag item in bag)
			{
				if (!IsEquipped(item.itemUniqueNo))
				{
					m_BagItemList.Add(item);
				}
			}
		}
		m_ItemList.AllBarDestroy();
		m_Bars = m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) => bar.SetItem(m_BagItemList[i]), null, m_BagItemList.Count, ItemBarBase.ResPath, m_ItemList);
		IsInit = true;
	}

	bool IsEquipped(long unique_no)
	{
		return EquipInfo != null && ((EquipInfo.inEquipItemList != null && System.Array.IndexOf(EquipInfo.inEquipItemList, unique_no) >= 0)
			|| (EquipInfo.avatarItemList != null && System.Array.IndexOf(EquipInfo.avatarItemList, unique_no) >= 0));
	}

	void OnBarClick(GameObject obj)
	{
		ItemBarBase bar = obj.GetComponent<ItemBarBase>();
		if (Manager == null || Manager.isClickBarTask || bar == null)
		{
			return;
		}
		Manager.isClickBarTask = true;
		Manager.ChangeToDeposit(bar.ItemInfo);
	}

	public List<GameObject> GetFocusObjList()
	{
		return m_Bars.ConvertAll(bar => bar.gameObject);
	}

	/// <summary>右端から倉庫側の一覧へカーソルを渡す</summary>
	public void AddLinkEle(UIFocusableComponent focus, WarehouseDrawerWindow drawer)
	{
		focus.UpdateItemLinkElem(GetFocusObjList(), UIFocusableComponent.PadInputDir.RIGHT, drawer.GetFocusObjList());
	}
}
