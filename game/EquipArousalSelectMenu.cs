/*
 * Lists the five equipment slots as selectable bars and, for the selected slot, uses coroutines to
 * fetch the equipped item and its weapon or clothing details before validating it. Buttons and
 * bars all report through OnChildClick, which dispatches by GameObject name and tracks the
 * highlighted bar in m_SelectBar. The arousal and material-info buttons share one path,
 * GetSelectItem then CheckWindowTask, and differ only in what runs once the checks pass. The
 * result leaves through m_Results, which the creator assigns: a real item on arousal, all nulls on
 * close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipArousalSelectMenu : UiPanelControl
{
	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_ShopButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel m_MaterialInfoButtonLabel;
	[SerializeField] private UILabel m_ArousalButtonLabel;
	[SerializeField] private UILabel m_ScrollMessageLabel;
	[SerializeField] private UILabel m_MessageLabel;

	[SerializeField] private ItemDescPanel m_ItemDescPanel;
	[SerializeField] private ScrollBarPanel m_ScrollBarPanel;

	private ItemBarBase m_SelectBar						= null;
	private List<ItemBarBase> m_BarList					= null;
	/// <summary>
	/// Set by Create, so the most recently created menu is the one held here.
	/// </summary>
	private static EquipArousalSelectMenu m_Instance	= null;
	/// <summary>
	/// Maps each slot bar's GameObject to its slot; OnChildClick uses membership here to tell bars
	/// from buttons, and GetSelectItem reads the selected bar's slot from it.
	/// </summary>
	private CompactDictionary<GameObject, EquipSite> m_EquipSiteBarTable = new CompactDictionary<GameObject, EquipSite>();
	private UIFocusableComponent m_FocusCom				= null;
	private List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();

	public enum ActionType
	{
		ArousalButton = 0,
		MaterialInfoButton,
		CloseButton,
		ShopButton,
		ENUM_COUNT,
	}

	/// <summary>
	/// Instantiates the menu prefab under the 2D UI root and records its component as the static
	/// instance; the caller assigns m_Results on the returned menu to receive the outcome.
	/// </summary>
	public static EquipArousalSelectMenu Create()
	{
		m_Instance					= CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalSelectMenu").GetComponent<EquipArousalSelectMenu>();

		return m_Instance;
	}

	protected override void Awake()
	{
		base.Awake();

		// Each button is the parent of its label; the attached UiComponentControl points back at
		// this panel so clicks reach OnChildClick under the button's GameObject name.
		m_ShopButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll		= this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll		= this;
		m_MaterialInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
		m_ArousalButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;

		m_LeftTitleLabel.text				= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_INFO_TITLE);
		m_RightTitleLabel.text				= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU);
		m_ScrollMessageLabel.text			= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_INFO_SELECT_EQUIP);
		m_MessageLabel.text					= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_INFO_MESSAGE);
		m_MaterialInfoButtonLabel.text		= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_MATERIAL_INFO);
		m_ArousalButtonLabel.text			= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_EXECUTE);
		m_ShopButtonLabel.text				= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_SHOP);
		m_CloseButtonLabel.text				= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_CLOSE);
	}

	private void Start()
	{
		CreateBarList();
	}

	private void CreateBarList()
	{
		// Clearing the table along with the bars keeps it from holding destroyed GameObjects if
		// the list is rebuilt.
		m_ScrollBarPanel.AllBarDestroy();
		m_EquipSiteBarTable.Clear();

		CreateBar(EquipSite.WEAPON, StringTable.GetStringTable((int)StringTable.TableData.ID.CONST_CATEGORY_WEAPON));
		CreateBar(EquipSite.CLOTHES, StringTable.GetStringTable((int)StringTable.TableData.ID.CONST_CATEGORY_CLOTHES));
		CreateBar(EquipSite.HEAD_DECO, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_HEAD));
		CreateBar(EquipSite.BODY_DECO, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_BODY));
		CreateBar(EquipSite.CHARM, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_CHARM));

		m_ScrollBarPanel.BarRoot.sorted		= true;
		m_ScrollBarPanel.ScrollReset(false);
		m_ScrollBarPanel.BarRoot.Reposition();

		// Preselects the first slot so m_SelectBar is set before any button reads it in
		// GetSelectItem; this needs m_BarList already filled by CreateBar's completion callback.
		OnChildClick(m_BarList[0].gameObject);
		SetFocus();
	}

	private void CreateBar(EquipSite equipSite, string text)
	{
		// Requests one bar per call; the setup callback runs for that bar, and the completion
		// callback replaces m_BarList with the list it is given.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
		{
			Vector3 pos					= bar.transform.localPosition;
			bar.transform.localPosition = new Vector3(pos.x, pos.y, -1);
			bar.NameLabel.text			= text;

			// The suffix is the table count before Add, so the five bars get _0 to _4 in creation
			// order, and their names never match the button names in OnChildClick's switch.
			bar.gameObject.name			+= "_" + m_EquipSiteBarTable.Count;
			m_EquipSiteBarTable.Add(bar.gameObject, equipSite);

			bar.SetItemIconEnable(false);
		}, (list) =>
		{
			m_BarList					= list;
		}, 1, ItemBarBase.ResPath, this);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "MaterialInfoButton":
				ShowMaterialInfo();
				break;
			case "ArousalButton":
				ArousalButtonTask();
				break;
			case "CloseButton":
				CloseTask();
				break;
			case "ShopButton":
				StartCoroutine(ClickShopButton());
				break;
		}

		// Runs after the switch for every click; only slot bars are in the table, so buttons leave
		// the selection alone while a bar moves the highlight from the old bar to the new one.
		if (m_EquipSiteBarTable.ContainsKey(component))
		{
			if(m_SelectBar != null)
			{
				m_SelectBar.ChangeNormalColor();
			}

			m_SelectBar						= component.GetComponent<ItemBarBase>();
			m_SelectBar.ChangeSelectColor();
		}
	}

	public override void OnBackKey()
	{
		CloseTask();
	}

	private void ArousalButtonTask()
	{
		// Arousal is reported through m_Results only when every check in CheckWindowTask passes.
		StartCoroutine(GetSelectItem((res, wep, cloth) =>
		{
			CheckWindowTask((dst) =>
			{
				if (dst)
				{
					m_Results(res, wep, cloth);
				}
			}, res, wep, cloth);
		}));
	}

	private void CloseTask()
	{
		// All nulls tell the owner the menu closed without a choice.
		m_Results(null, null, null);
	}

	private void ShowMaterialInfo()
	{
		StartCoroutine(GetSelectItem((res, wep, cloth) =>
		{
			CheckWindowTask((dst) =>
			{
				if (dst)
				{
					// The menu is hidden while the scroll window is open and reactivated from that
					// window's close callback.
					gameObject.SetActive(false);
					OkWindowExec.CreateLabelScrollMenu((Resolution) =>
					{
						gameObject.SetActive(true);
					}, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_MATERIAL_INFO_TITLE), GetMaterialInfoText(res));
				}
			}, res, wep, cloth);
		}));
	}

	/// <summary>
	/// Checks run in a fixed order and stop at the first failure: same evolution group, arousal
	/// count below the limit, upgrades at the maximum, then item level. Each failure hides the menu
	/// behind a message window that reactivates it when dismissed. dst(false) follows every failure
	/// except the group check, which does not call dst at all; dst(true) is called only when all
	/// checks pass.
	/// </summary>
	private void CheckWindowTask(Action<bool> dst, InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
	{
		if (item != null)
		{
			// アイテム情報取得
			ItemElement itemData			= GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);
			// Taken from whichever detail packet is present, weapon first; with neither packet it
			// is 0, which fails the upgrade check whenever upgMaxLv is above 0.
			int upgradeCount				= wepPacket != null ? wepPacket.inUpgradeCount : clothPacket != null ? clothPacket.inUpgradeCount : 0;
			int arousalCount				= item.Value.arousal_count ?? 0;
			// The required level grows with each arousal: an item aroused twice needs 6 + 2 = 8,
			// and an itemLv below that is refused with this value shown in the message.
			int needsRarturisstarCost		= 6 + arousalCount;

			bool sameGroup = ItemEvolutionGroupDefList.IsExistSameGroup(item.Value.itemNo, EquipArousalManager.m_Instance.EvolutionGroupDefList);

			if (!sameGroup)
			{
				gameObject.SetActive(false);
				OkWindowExec.Create(res =>
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_CAUTION), StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_CANNOT_SAME_GROUP));
			}
			// 回数限度
			else if (arousalCount >= EquipArousalManager.m_Instance.arousalMaxCount)
			{
				gameObject.SetActive(false);
				OkWindowExec.Create(res =>
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU), StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_OVER_COUNT));
				dst(false);
			}
			// 強化が上限か
			else if (upgradeCount < itemData.upgMaxLv)
			{
				gameObject.SetActive(false);

				OkWindowExec.Create(res =>
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_CAUTION), StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_UNABLE));

				dst(false);
			}
			else if (itemData.itemLv < needsRarturisstarCost)
			{
				gameObject.SetActive(false);
				OkWindowExec.Create(ok =>
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU), string.Format(StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_ATTENSION), needsRarturisstarCost));
				dst(false);
			}
			else
			{
				dst(true);
			}
		}
		else
		{
			gameObject.SetActive(false);
			OkWindowExec.Create(ok =>
			{
				gameObject.SetActive(true);
			}, StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU), StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_NO_SELECT));
			dst(false);
		}
	}

	private IEnumerator GetSelectItem(Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> res)
	{
		// Reads the slot of the highlighted bar, so m_SelectBar must already be set, which
		// CreateBarList ensures.
		EquipSite site					= m_EquipSiteBarTable[m_SelectBar.gameObject];

		// Stays 0 if the equip list callback never runs.
		long equip						= 0;
		yield return CommonApi.GetEquipInfoListStart(equipList =>
		{
			// The equipped item list is indexed by the slot's enum value.
			equip						= equipList.inEquipItemList[(int)site];
		});
		var itemData					= EquipArousalManager.m_Instance.FindBagItem(equip);

		// Runs after the bag lookup so the detail request receives the found item; res is invoked
		// inside its callback with both packets.
		yield return EquipArousalManager.m_Instance.GetItemInfo((wep, cloth) =>
		{
			res(itemData, wep, cloth);
		}, itemData);
	}

	/// <summary>
	/// Called only after CheckWindowTask has passed, so item has a value here.
	/// </summary>
	private string GetMaterialInfoText(InventoryListResponsePacket.Bag? item)
	{
		ItemElement itemData			= GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);
		int arousalCount				= item.Value.arousal_count ?? 0;

		int maxRarturisstarCost			= 0;
		var levelList					= EquipArousalManager.m_Instance.STONE_LEVEL_LIST;
		// Starts at the first entry and moves forward while entries stay at or above equipLv,
		// stopping at the first lower one: for [30, 20, 10] and equipLv 15 it takes 30, then 20,
		// then breaks at 10, giving 20. If the first entry is already below equipLv, the first
		// entry is kept.
		if (levelList.Count > 0)
		{
			maxRarturisstarCost					= levelList[0];
			foreach(var lvList in levelList)
			{
				if (lvList >= itemData.equipLv)
				{
					maxRarturisstarCost			= lvList;
				}
				else
				{
					break;
				}
			}
		}


		// Same formula as in CheckWindowTask, so the amount shown matches the level check.
		int needsRarturisstarCost		= 6 + arousalCount;
		string result					= StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_USE_MATERIAL)
			+ string.Format(StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_NAME_COUNT), itemData.jpName, needsRarturisstarCost)
			+ string.Format(StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_ARTURISUTA_MAX), maxRarturisstarCost, 1)
			+ string.Format(StringTable.GetStringTable((int)StringTable.TableData.ID.EQUIP_ARANAU_ARTURISUTA_NEEDS), needsRarturisstarCost, 1);

		return result;
	}

	private IEnumerator ClickShopButton()
	{
		// When the platform setting disables the shop, the button does nothing.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop == true)
		{//営業終了中です
			yield break;
		}

		//PaidShop画面に入る前にこの操作画面を隠します
		Vector3 pos = gameObject.transform.localPosition;
		// Moves the menu far off screen instead of deactivating it, since deactivating this
		// GameObject would stop this coroutine.
		var tmp_pos = pos;
		tmp_pos.x += 5000f;
		gameObject.transform.localPosition = tmp_pos;

		// PaidShopを開く.ガチャ画面.
		var shop = PaidShop.PaidShopManager.Create(result =>
		{
			//ブルースクリーンを出さない
		}, PaidShop.PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipUpgrade).gameObject;

		// Unity's overloaded null check turns true once the shop GameObject is destroyed, so this
		// waits frame by frame until the shop closes.
		while (shop != null) { yield return null; }

		//PaidShop遷移後の結果に関わらずもとの位置に戻します.
		gameObject.transform.localPosition = pos;

		UIManager.MainUIVisible = false;
	}

	private void SetFocus()
	{
		// Focus order follows GetFocusObjList: the slot bars first, then shop, close, material
		// info and arousal, navigated vertically.
		m_FocusCom						= UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			(int)UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		m_FocusCom.onCancelKeyAction	= () =>
		{
			// The cancel key only moves focus to the close button; it does not close the menu the
			// way OnBackKey does.
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> result			= new List<GameObject>();

		foreach(var dic in m_EquipSiteBarTable.GetEnumerable())
		{
			result.Add(dic.Key);
		}

		result.Add(m_ShopButtonLabel.transform.parent.gameObject);
		result.Add(m_CloseButtonLabel.transform.parent.gameObject);
		result.Add(m_MaterialInfoButtonLabel.transform.parent.gameObject);
		result.Add(m_ArousalButtonLabel.transform.parent.gameObject);

		return result;
	}

	/// <summary>
	/// Starts as a no-op, so closing or arousing before the owner assigns a handler does not throw.
	/// </summary>
	public Action<InventoryListResponsePacket.Bag?, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> m_Results = (item, wep, cloth) =>
	{

	};
}
