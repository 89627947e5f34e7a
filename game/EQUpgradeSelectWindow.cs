/*
 * The first window of equipment upgrade: the items that can be upgraded (the manager's
 * m_EquipUpgradeItemInfo). A tap on one makes it the upgrade target and opens the material
 * choice; close or the back key end the upgrade screens. Init refreshes the list (after an
 * upgrade, or when coming back from the material choice).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EQUpgradeSelectWindow : UiPanelControl
{
	public const string kResourcePath = "ui/EquipUpgrade/EQUpgradeSelectWindow";

	[SerializeField]
	ScrollBarPanel_lambda m_ItemList;

	List<InventoryListResponsePacket.Bag> m_Items = new List<InventoryListResponsePacket.Bag>();

	public EQUpgradeWindowManager manager { get; set; }

	public static EQUpgradeSelectWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<EQUpgradeSelectWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		m_ItemList.BarClickFunc = OnBarClick;
	}

	public IEnumerator Init(bool is_after_upgrade, bool is_back)
	{
		if (is_after_upgrade)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return manager.GetItemInfo();
			CommonUtilBase.DeleteConnectDialog();
		}
		// the worn equipment (an empty slot offers nothing), as the bag lists it with its master row
		m_Items = manager.m_EquipUpgradeItemInfo == null ? new List<InventoryListResponsePacket.Bag>()
			: manager.bagList.FindAll(item => item.itemElement != null && manager.m_EquipUpgradeItemInfo.Exists(worn => worn.itemUniqueNo == item.itemUniqueNo));
		m_ItemList.AllBarDestroy();
		m_ItemList.CreateAndSetBar<ItemBarBase>((bar, i) =>
		{
			bar.SetItem(m_Items[i]);
			// its upgrade count and values
			manager.GetItemUniqueInfo((weapon, cloth) =>
			{
				if (weapon != null) bar.SetWeaponUniqueInfo(m_Items[i], weapon);
				else if (cloth != null) bar.SetClothUniqueInfo(m_Items[i], cloth);
			}, m_Items[i].itemUniqueNo, m_Items[i].itemElement);
		}, null, m_Items.Count, ItemBarBase.ResPath, m_ItemList);
	}

	void OnBarClick(GameObject barObject)
	{
		ItemBarBase bar = barObject.GetComponent<ItemBarBase>();
		if (bar == null || manager == null)
		{
			return;
		}
		manager.upgradeTargetItem = bar.ItemInfo;
		manager.ChangeItemSelectWindow(true);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == "CloseButton")
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		if (manager != null)
		{
			manager.AllClose();
		}
	}
}
