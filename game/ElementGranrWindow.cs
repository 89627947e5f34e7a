/*
 * Lets the player change the element of an equipped weapon or armour by spending a chosen stone
 * item and some money. On start it loads the character's money, the unlocked stones in the bag,
 * and the equipped items whose element may change. It then waits for each equip's detail info to
 * arrive before building one selectable bar per equip. Selecting a bar fills the right-hand detail
 * panel and the cost, and choosing a stone in a child window enables the change button. The button
 * checks money and element, then passes the equip, the stone and the detail info to a confirmation
 * dialog; the result callback receives Close whenever this window destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementGranrWindow : UiPanelControl
{
	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel m_ShopButtonLabel;
	[SerializeField] private UILabel m_GranrButtonLabel;

	[SerializeField] private UILabel m_CostLabel;
	[SerializeField] private UILabel m_CostTextLabel;
	[SerializeField] private UILabel m_PossessionMoneyLabel;
	[SerializeField] private UILabel m_PossessionMoneyTextLabel;
	[SerializeField] private UILabel m_UsedItemSelectLabel;
	/// <summary>
	/// Stone chosen in the item select window, null until one is chosen. While it is null the
	/// change button's collider stays off (see ItemBarUpdate), so the change branch is only
	/// reachable with a stone set.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_SelectUsedItem = null;

	[SerializeField] private UILabel m_SelectItemNameLabel;
	[SerializeField] private UILabel m_SelectItemEffectLabel;
	[SerializeField] private UIGrid m_SelectItemRankRoot;
	[SerializeField] private UISprite m_SelectItemElementIcon;
	[SerializeField] private UILabel m_SlashLabel;

	// 現在選択している装備
	private InventoryListResponsePacket.Bag? m_SelectItem;

	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	/// <summary>
	/// Bars in creation order, which also sets the order of the left focus list.
	/// </summary>
	private List<ItemInfoBar> m_BarList;
	private GameObject m_BarPrefab;
	private ItemInfoBar m_SelectBar;

	[SerializeField] private GameObject m_GranrButtonObj;
	[SerializeField] private GameObject m_ShopButtonObj;
	[SerializeField] private UISlicedSprite m_GranrButtonBack;

	private InventoryListResponsePacket.Bag[] m_EquipItems;
	private InventoryListResponsePacket.Bag[] m_UsedItems;
	/// <summary>
	/// Detail info keyed by equip unique number, filled asynchronously by the fetch coroutines
	/// started in Init; bar setup and DetailUpdate index into these by the bag's unique number.
	/// </summary>
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

	/// <summary> コスト算出の除数 </summary>
	private readonly float COST_DIVISION_INDEX = 2f;

	/// <summary>
	/// Grey applied to the change button's back and label while the button is disabled.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	// 選択中の属性
	private ElementType m_SelectWeaponElementType;
	// 選択中の装備コンポーネント
	private object m_SelectComponentObj;
	/// <summary>
	/// Half the selected equip's item cost, rounded down; set by DetailUpdate and compared with the
	/// player's money both there and before the change.
	/// </summary>
	private int m_Cost;

	/// <summary>
	/// Invoked with Close just before this window destroys itself.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result;
	protected ItemBarCommonParts CommonParts;

	private UIFocusableComponent m_LeftFocusCom;
	private UIFocusableComponent m_RightFocusCom;

	// アイコン
	[SerializeField] private Transform usedItemIconRoot;
	[SerializeField] private Transform selectItemIconRoot;
	private ItemIcon usedItemIcon;
	private ItemIcon selectItemIcon;

	public static ElementGranrWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		// The callback is stored only after the prefab is instantiated, so Awake runs before it is
		// set; it is first needed when the window closes.
		var ew = CommonApiBase.CreateUi("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrWindow")
			.GetComponent<ElementGranrWindow>();
		ew.m_Result = res;
		return ew;
	}

	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<ItemInfoBar>();
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		m_BarPrefab = (GameObject)Resources.Load("ui/ElementGranrWindow/ElementGranrItemBar");

		usedItemIcon = ItemIcon.Create(usedItemIconRoot);
		selectItemIcon = ItemIcon.Create(selectItemIconRoot);

		m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3442);
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(0));
		if (m_ShopButtonLabel != null)
		{
			m_ShopButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(2665));
		}
		m_GranrButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(3443));
		m_CostTextLabel.text = StringTable.GetStringTable((StringTable.TableData)(3005));
		m_PossessionMoneyTextLabel.text = StringTable.GetStringTable((StringTable.TableData)(1686));

		CommonParts.GetRankIcon(m_SelectItemRankRoot, m_SlashLabel);

		// Runs with no stone selected yet, so it shows the prompt text and leaves the change
		// button disabled and grey.
		ItemBarUpdate();

		// Destroying the shop button and nulling its label makes GetLeftFocusObjList leave it out
		// of the focus order.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ShopButtonObj != null)
		{
			Destroy(m_ShopButtonObj);
			m_ShopButtonLabel = null;
		}

		// Bar clicks from the scroll panel all go through SelectExec.
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			SelectExec(bar);
		};
	}

	private IEnumerator Start()
	{
		yield return Init();
	}

	private IEnumerator Init()
	{
		// The connecting dialog stays up until the end of Init, on both the normal path and the
		// no-equip path.
		CommonUtilBase.CreateConnectDialog();
		// Refreshes the stored player status first, because DetailUpdate and the change button
		// later read its money.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(charaStatus =>
		{
			PlayerController.inst.playerStatus.UpdateStatus(charaStatus);
			m_PossessionMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(charaStatus.inHaveMoney, false) + "G";
		}, new ChrStatRequestPacket());

		// Starts empty so the equip lookup below matches nothing if the inventory response is
		// null; the inventory must arrive before the equip list because matching reads it.
		InventoryListResponsePacket.Bag[] items = new InventoryListResponsePacket.Bag[0];
		var usedItemList = new List<InventoryListResponsePacket.Bag>();
		yield return NetManager.inst.ExchangePacketWithOwner<InventoryListResponsePacket>(inventory =>
		{
			if (inventory != null)
			{
				items = inventory.inBag;
				for (int i = 0; i < items.Length; i++)
				{
					var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(items[i].itemNo);
					// Only unlocked bag items of sub kind 39 become selectable stones.
					if (item != null && item.itemsubKind == 39 && !items[i].locked)
					{
						usedItemList.Add(items[i]);
					}
				}
				m_UsedItems = usedItemList.ToArray();
				// The list is cleared so it can be reused below to collect eligible equips.
				usedItemList.Clear();
			}
		}, new InventoryListRequestPacket(), this);

		// Counts detail fetches started; the loop after the equip exchange waits until that many
		// entries have landed in the two dictionaries.
		int cnt = 0;

		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(equipList =>
		{
			if (equipList != null)
			{
				foreach (var equip in equipList.inEquipItemList)
				{
					// Empty equip slots hold zero or less and are skipped.
					if (equip <= 0)
					{
						continue;
					}
					for (int i = 0; i < items.Length; i++)
					{
						// Equip entries are unique numbers, matched against the bag to get the
						// item number and the full bag entry.
						if (items[i].itemUniqueNo == equip)
						{
							var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(items[i].itemNo);
							if (item.itemKind == (int)ItemElementBase.NewItemKind.WEP)
							{
								// 強化不可武器はスキップ
								if (item.IsElementFixEquip())
								{
									continue;
								}
								cnt++;
								StartCoroutine(CommonUtil.GetWeaponUniqueInfo(items[i],
									weapon => { m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon); }));
								// 属性変更対象のアイテムを登録
								usedItemList.Add(items[i]);
							}
							else if (item.itemKind == (int)ItemElementBase.NewItemKind.PRO)
							{
								// 強化不可防具はスキップ
								if (item.IsElementFixEquip())
								{
									continue;
								}
								// 聖杯またはススメアーマーはスキップ
								if (item.itemsubKind != 4 && item.itemsubKind != 42)
								{
									cnt++;
									StartCoroutine(CommonUtil.GetClothUniqueInfo(items[i],
										cloth => { m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth); }));
									// 属性変更対象のアイテムを登録
									usedItemList.Add(items[i]);
								}
							}
							// Stops scanning the bag once the matching entry is found, whether or
							// not the equip was eligible.
							break;
						}
					}
				}
				m_EquipItems = usedItemList.ToArray();
			}
		}, new EquipListRequestPacket());

		usedItemList.Clear();
		// The fetch coroutines add entries on their own schedule; waiting frame by frame makes
		// sure every bar below finds its info. Example: one weapon and two armours give cnt 3, and
		// the loop ends when the weapon dictionary holds 1 entry and the cloth dictionary 2.
		while (cnt != (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count))
		{
			yield return null;
		}

		if (m_EquipItems != null && m_EquipItems.Length > 0)
		{
			foreach (var item_data in m_EquipItems)
			{
				var bar = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);
				if(bar != null)
				{
					var itemInfoBar = bar.GetComponent<ItemInfoBar>();
					var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_data.itemNo);
					bar.transform.SetLocalPosZ(0);
					itemInfoBar.SetBag(item_data);

					m_ScrollBarPanel.AddBar(bar.gameObject);

					if(item.itemKind == (int)ItemElementBase.NewItemKind.WEP)
					{
						itemInfoBar.SetWeaponInfo(m_WeaponUniqueInfoList[item_data.itemUniqueNo]);
					}
					else if(item.itemKind == (int)ItemElementBase.NewItemKind.PRO)
					{
						itemInfoBar.SetArmorInfo(m_ClothUniqueInfoList[item_data.itemUniqueNo]);
					}
					else
					{
						itemInfoBar.SetLabel(item.jpName, string.Empty);
					}
					m_BarList.Add(itemInfoBar);

					// The first bar created is selected automatically so the detail panel is
					// filled; later bars fail this test.
					if(m_SelectItem == null)
					{
						SelectExec(bar);
					}
				}
			}
			// Focus lists are built only after all bars exist, since the left list is taken from
			// m_BarList.
			SetFocus();
			UIFocusManager.RequestFocus(m_LeftFocusCom);
		}
		else
		{
			// With no eligible equip the window only shows a message and closes itself once that
			// message is dismissed.
			OkWindowExec.Create(res => 
			{
				m_Result(GameConstants.WindowResult.Close);
				Destroy(gameObject);
			}, StringTable.GetStringTable((StringTable.TableData)3443),
			StringTable.GetStringTable((StringTable.TableData)3444));
		}
		m_ScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();
	}

	private void SelectExec(GameObject barObject)
	{
		// Objects without a bar, bars in off mode and a click on the already selected equip are
		// ignored, so a re-click does not rebuild the detail panel.
		var bar = barObject.GetComponent<ItemInfoBar>();
		// 未開通バーなら何もしない
		if (bar == null || bar.IsOffMode || (m_SelectItem != null && m_SelectItem.Value.itemUniqueNo == bar.Bag.itemUniqueNo))
		{
			return;
		}

		// Only one bar is highlighted at a time: the previous one is cleared before the new one is
		// marked.
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		m_SelectItem = bar.Bag;
		bar.ChangeColor(true);
		m_SelectBar = bar;
		DetailUpdate(bar.Bag);
	}

	private void DetailUpdate(InventoryListResponsePacket.Bag item)
	{
		// Weapons and armour read their detail from different dictionaries but fill the same
		// labels; the info object is kept in m_SelectComponentObj so the change button can tell
		// which dialog call to make.
		var data = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		var itemKind = (ItemElementBase.NewItemKind)data.itemKind;

		selectItemIcon.SetItemInfo(data);

		if(itemKind == ItemElementBase.NewItemKind.WEP)
		{
			var info = m_WeaponUniqueInfoList[item.itemUniqueNo];
			m_SelectComponentObj = info;
			m_SelectItemNameLabel.text = info.name;
			m_SelectItemEffectLabel.text = info.param;
			CommonParts.SetInfoEx(info);
			m_SelectWeaponElementType = info.elementType;

			// 属性アイコンのパスがある場合のみ表示する
			if(info.ElementIconPath != string.Empty)
			{
				m_SelectItemElementIcon.enabled = true;
				m_SelectItemElementIcon.spriteName = info.ElementIconPath;
			}
			else
			{
				m_SelectItemElementIcon.enabled = false;
			}
		}
		else if(itemKind == ItemElementBase.NewItemKind.PRO)
		{
			var info = m_ClothUniqueInfoList[item.itemUniqueNo];
			m_SelectComponentObj = info;
			m_SelectItemNameLabel.text = info.name;
			m_SelectItemEffectLabel.text = info.param;
			CommonParts.SetInfoEx(info);
			m_SelectWeaponElementType = info.elementType;

			// 属性アイコンのパスがある場合のみ表示する
			if(info.ElementIconPath != string.Empty)
			{
				m_SelectItemElementIcon.enabled = true;
				m_SelectItemElementIcon.spriteName = info.ElementIconPath;
			}
			else
			{
				m_SelectItemElementIcon.enabled = false;
			}
		}
		m_RightTitleLabel.text = data.jpName;

		// Example: an item cost of 1001 divided by 2 gives 500.5, floored to 500.
		m_Cost = Mathf.FloorToInt(data.cost / COST_DIVISION_INDEX);
		m_CostLabel.text = CommonUtil.GetTextOfMoneyAmount(m_Cost, false) + "G";
		// Owned money is redrawn with an NGUI colour code, red when it is below the cost and white
		// otherwise.
		if(PlayerController.inst.playerStatus.money < m_Cost)
		{
			m_PossessionMoneyLabel.text = "[FF0000]" +
				CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + "G";
		}
		else
		{
			m_PossessionMoneyLabel.text = "[FFFFFF]" +
				CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + "G";
		}
	}

	private void ItemBarUpdate()
	{
		// 使用アイテムが選択されているかどうか
		if (m_SelectUsedItem != null)
		{
			var data = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectUsedItem.Value.itemNo);
			m_UsedItemSelectLabel.text = data.jpName;
			// Left pivot and a fixed x offset place the stone name beside its icon.
			m_UsedItemSelectLabel.pivot = UIWidget.Pivot.Left;
			m_UsedItemSelectLabel.transform.localPosition = new Vector3(-120f, 0, -1);
            m_UsedItemSelectLabel.lineWidth = 340;   // 画像のサイズが大きくなったので（ブラッド魔石グラン）、文字は手前で強制改行されるように変更.

			usedItemIcon.SetIconEnable(true);
			usedItemIcon.SetItemInfo(data);

			// Enabling the collider is what lets the change button be clicked; it is turned on
			// only here, when a stone is selected.
			m_GranrButtonObj.GetComponent<Collider>().enabled = true;
			m_GranrButtonBack.color = Color.white;
			m_GranrButtonLabel.color = Color.white;
		}
		else
		{
			m_UsedItemSelectLabel.text = StringTable.GetStringTable((StringTable.TableData)2516);
			m_UsedItemSelectLabel.pivot = UIWidget.Pivot.Center;
            m_UsedItemSelectLabel.lineWidth = 450;   // 強制改行のリセット.
			m_UsedItemSelectLabel.transform.localPosition = new Vector3(0, 0, -1);

			usedItemIcon.SetIconEnable(false);

			m_GranrButtonObj.GetComponent<Collider>().enabled = false;
			m_GranrButtonBack.color = OFF_BUTTON_COLOR;
			m_GranrButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks run as a coroutine so the shop branch can wait until the shop closes.
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "UsedItemSelectButton":
				// This window is hidden while the stone picker is open and shown again in its
				// callback, which stores the result (possibly null) and refreshes the stone row
				// and the button.
				gameObject.SetActive(false);
				ElementGranrItemSelectWindow.Create(resBag =>
				{
					gameObject.SetActive(true);
					m_SelectUsedItem = resBag;
					ItemBarUpdate();
					if (m_SelectUsedItem != null && m_LeftFocusCom != null)
					{
						// Moves the cursor onto the change button once a stone is chosen.
						m_LeftFocusCom.SelectObject(m_GranrButtonObj, false);
					}
				}, m_UsedItems, m_SelectUsedItem);
				yield break;
			case "GranrButton":
				// Money is checked before the element, so a player short of money sees that
				// message even when the element would also stay the same.
				if(PlayerController.inst.playerStatus.money < m_Cost)
				{
					OkWindowExec.Create(res =>
					{
					}, StringTable.GetStringTable((StringTable.TableData)3448),
					StringTable.GetStringTable((StringTable.TableData)3450));
					yield break;
				}
				// Element values are compared by their last decimal digit: for example 12 and 2
				// both give 2, so the change is refused with a warning.
				var type = GlobalResources.GLOBAL_RESOURCES.itemData.GetElementType(m_SelectUsedItem.Value.itemNo);
				// 置き換えできない属性は警告
				if ((int)m_SelectWeaponElementType % 10 == (int)type % 10)
				{
					OkWindowExec.Create(res =>
					{
					}, StringTable.GetStringTable((StringTable.TableData)3448),
					StringTable.GetStringTable((StringTable.TableData)3449));
					yield break;
				}

				// Hidden while the confirmation dialog is open; OK closes this window for good,
				// and any other result shows it again.
				gameObject.SetActive(false);
				if(m_SelectComponentObj is CommonUtilBase.WeaponUniqueInfos)
				{
					var info = (CommonUtilBase.WeaponUniqueInfos)m_SelectComponentObj;
					ElementGranrDialogWindow.Create(res =>
					{
						if(res == GameConstants.WindowResult.OK)
						{
							m_Result(GameConstants.WindowResult.Close);
							Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, m_SelectItem.Value, m_SelectUsedItem.Value, info);
				}
				else
				{
					var info = (CommonUtilBase.ClothUniqueInfos)m_SelectComponentObj;
					ElementGranrDialogWindow.Create(res =>
					{
						if (res == GameConstants.WindowResult.OK)
						{
							m_Result(GameConstants.WindowResult.Close);
							Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, m_SelectItem.Value, m_SelectUsedItem.Value, info);
				}
				yield break;
			case "CloseButton":
				m_Result(GameConstants.WindowResult.Close);
				Destroy(gameObject);
				yield break;
			case "ShopButton":
				yield return ClickShopButton();
				yield break;
		}

		yield break;
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		m_Result(GameConstants.WindowResult.Close);
		Destroy(this.gameObject);
	}

	private IEnumerator ClickShopButton()
	{
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			yield break;
		}

		// The window is moved 5000 units to the right rather than deactivated, because this
		// coroutine runs on it and Unity stops coroutines on inactive objects. It returns to its
		// saved position once the shop object is destroyed.
		var pos = gameObject.transform.localPosition;
		var tmp_pos = pos;
		tmp_pos.x += 5000;
		gameObject.transform.localPosition = tmp_pos;

		var obj = PaidShop.PaidShopManager.Create(res =>
		{
		}, PaidShop.PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipElement).gameObject;
		
		// Unity's null check turns true once the shop object is destroyed, ending the wait.
		while (obj != null)
		{
			yield return null;
		}
		gameObject.transform.localPosition = pos;
		// The main UI is left hidden after returning from the shop.
		UIManager.MainUIVisible = false;
	}

	private void SetFocus()
	{
		// The left list holds the bars plus the bottom buttons; the right list holds the stone
		// select button and the change button.
		m_LeftFocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetLeftFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Normal,
			this.gameObject);
		m_LeftFocusCom.onSubmitKeyAction = (submitted) =>
		{
			// バー選択時は右側へフォーカスを移す
			if (submitted != null && submitted.name == "ElementGranrItemBar")
			{
				UIFocusManager.RequestFocus(m_RightFocusCom);
			}
		};
		// Moving the cursor onto a bar sends it OnClick, so the highlighted bar is selected as
		// soon as the cursor reaches it.
		m_LeftFocusCom.OnCursorMoveAction = (focused) =>
		{
			if (focused != null && focused.name == "ElementGranrItemBar")
			{
				focused.SendMessage("OnClick");
			}
		};

		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetRightFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Normal,
			this.gameObject);
		// Cancel on the right side returns focus to the left and puts the cursor back on the
		// selected bar rather than the list's default.
		m_RightFocusCom.onCancelKeyAction = () =>
		{
			UIFocusManager.RequestFocus(m_LeftFocusCom);
			if (m_SelectBar != null)
			{
				m_LeftFocusCom.SelectObject(m_SelectBar.gameObject, false);
			}
		};
	}

	private List<GameObject> GetLeftFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ItemInfoBar target in m_BarList)
		{
			list.Add(target.gameObject);
		}

		// 下部左側のボタン
		if (m_ShopButtonLabel != null)
		{
			// The focusable object is the label's parent, the button itself.
			list.Add(m_ShopButtonLabel.transform.parent.gameObject);
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}

	private List<GameObject> GetRightFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// 上段のボタン
		list.Add(m_UsedItemSelectLabel.transform.parent.gameObject);

		// 下部のボタン
		list.Add(m_GranrButtonLabel.transform.parent.gameObject);

		return list;
	}
}
