/*
 * Lets the player hand items to a guild guardian or a guild facility. It counts how many of each
 * needed item the player can give: unlocked bag items that are not equipped, plus unlocked storage
 * items. It builds one adjustable bar per item and sends the chosen amounts to the server. The
 * Create overload used picks the mode by setting the guardian or facility element and
 * m_IsFacilities before Start runs. Start loads the data behind a connect dialog while clicks are
 * blocked, then builds bars, wires the buttons and sets focus. In facility mode Update recomputes
 * the experience preview every frame, and a click on OK runs the delivery, shows the result and
 * destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianDeliverWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private GameObject m_Employ;

	[SerializeField]
	private UILabel m_EmployLabel;

	[SerializeField]
	private GameObject m_Facilities;

	[SerializeField]
	private UILabel m_FacilitiesLabel;

	[SerializeField]
	private UILabel m_FacilitiesExpLabel;

	[SerializeField]
	private UILabel m_FacilitiesExpNumLabel;

	[SerializeField]
	private ScrollBarPanel m_BarScrollPanel;

	/// <summary>
	/// Bars produced by the scroll panel, in the same order as the item list they were built from;
	/// SetFocus and SetFocusLink index it directly.
	/// </summary>
	private List<GuildGuardianDeliverBar> m_BarList;

	/// <summary>
	/// Gate for clicks and the back key: true from Awake until Start finishes, and set again at the
	/// start of every click task so a second press during a request is ignored.
	/// </summary>
	private bool m_IsClickDisable;

	private bool m_IsFacilities;

	private GuildGuardianElement m_GuardianElem;

	private List<GuardianDeliveData> m_DeliveDataList;

	private GuildGuardianFacilityElement m_FacilitiesElem;

	/// <summary>
	/// Experience the facility already has, supplied by the caller and added to the preview and to
	/// the level-up check.
	/// </summary>
	private long m_FacilitiesExpLong;

	/// <summary>
	/// Rewritten every frame by Update and read by ClickOKFacilities, so the level-up line reflects
	/// the amounts on screen when OK was pressed.
	/// </summary>
	private int m_FacilitiesAddExp;

	/// <summary>
	/// Empty from Awake until Start loads it in facility mode; Update does nothing while it is
	/// empty.
	/// </summary>
	private List<GuildGuardianFacilityExpElement> m_FacilityExpList;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Per-item tally built in Start; amount_have sums bag and storage stacks, while amount_max and
	/// amount_delive are filled only in guardian mode.
	/// </summary>
	public class ItemInfo
	{
		public int item_no;

		public int amount_delive;

		public int amount_max;

		public int amount_have;

		public ItemInfo()
		{
			item_no = 0;
			amount_delive = 0;
			amount_max = 0;
			amount_have = 0;
		}
	}

	/// <summary>
	/// Facility mode: the facility's current experience comes in as facilitiesExp rather than from
	/// the element.
	/// </summary>
	public static GuildGuardianDeliverWindow Create(GuildGuardianFacilityElement facilitiesElem, long facilitiesExp)
	{
		GuildGuardianDeliverWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianDeliverWindow").GetComponent<GuildGuardianDeliverWindow>();
		window.m_FacilitiesElem = facilitiesElem;
		window.m_FacilitiesExpLong = facilitiesExp;
		window.m_IsFacilities = true;
		return window;
	}

	public static GuildGuardianDeliverWindow Create(GuildGuardianElement guardianElem)
	{
		GuildGuardianDeliverWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianDeliverWindow").GetComponent<GuildGuardianDeliverWindow>();
		window.m_GuardianElem = guardianElem;
		window.m_IsFacilities = false;
		return window;
	}

	/// <summary>
	/// The lists are created here so Update and the Start loops can touch them before any data
	/// arrives.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<GuildGuardianDeliverBar>();
		m_DeliveDataList = new List<GuardianDeliveData>();
		m_FacilityExpList = new List<GuildGuardianFacilityExpElement>();
		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4293);
		m_DescLabel.text = StringTable.GetStringTable((StringTable.TableData)4294);
		m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4297);
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
		m_EmployLabel.text = StringTable.GetStringTable((StringTable.TableData)4296);
		m_FacilitiesLabel.text = StringTable.GetStringTable((StringTable.TableData)4296);
		m_FacilitiesExpLabel.text = StringTable.GetStringTable((StringTable.TableData)4295);
		m_IsClickDisable = true;
	}

	private void Delete()
	{
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Runs on a later frame than the Create call, so the mode fields it branches on are already
	/// set.
	/// </summary>
	private IEnumerator Start()
	{
		if (m_IsFacilities)
		{
			m_Employ.SetActive(value: false);
			m_Facilities.SetActive(value: true);
			m_FacilitiesExpNumLabel.text = string.Empty;
		}
		else
		{
			m_Employ.SetActive(value: true);
			m_Facilities.SetActive(value: false);
		}
		CommonUtilBase.CreateConnectDialog();
		InventoryListResponsePacket inventoryPacket = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket inventory)
		{
			inventoryPacket = inventory;
		});
		EquipListResponsePacket equipListPacket = null;
		yield return NetManager.inst.ExchangePacket(delegate(EquipListResponsePacket equipList)
		{
			equipListPacket = equipList;
		}, new EquipListRequestPacket());
		// Starts as an empty array, so the storage loops simply run zero times if the callback
		// never assigns it.
		InventoryListResponsePacket.Bag[] garageItems = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] garageBags, int cap)
		{
			garageItems = garageBags;
		});
		CommonUtilBase.DeleteConnectDialog();
		if (m_IsFacilities)
		{
			// Replacing Awake's empty list is what switches on the per-frame preview in Update.
			m_FacilityExpList = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityExpData.find(m_FacilitiesElem.type);
			List<ItemInfo> itemDeliveList = new List<ItemInfo>();
			foreach (GuildGuardianFacilityExpElement facilityExp in m_FacilityExpList)
			{
				// Entries with item number 0 carry no item and get no bar.
				if (facilityExp.item_no != 0)
				{
					ItemInfo itemInfo = new ItemInfo();
					itemInfo.item_no = facilityExp.item_no;
					itemInfo.amount_delive = 0;
					itemDeliveList.Add(itemInfo);
				}
			}
			// Each stack adds to the first tally with the same item number, so two bag stacks of
			// one item holding 5 and 3 give amount_have 8. Locked stacks and stacks whose unique
			// number appears in the equip list are skipped.
			for (int i = 0; i < inventoryPacket.inBagItemCount; i++)
			{
				if (inventoryPacket.inBag[i].locked)
				{
					continue;
				}
				bool isEquipped = false;
				for (int j = 0; j < equipListPacket.inEquipItemList.Length; j++)
				{
					if (equipListPacket.inEquipItemList[j] == inventoryPacket.inBag[i].itemUniqueNo)
					{
						isEquipped = true;
						break;
					}
				}
				if (!isEquipped)
				{
					foreach (ItemInfo item in itemDeliveList)
					{
						if (item.item_no == inventoryPacket.inBag[i].itemNo)
						{
							item.amount_have += inventoryPacket.inBag[i].itemCount;
							break;
						}
					}
				}
			}
			// Storage stacks are filtered only by the lock flag; the equip list is not consulted
			// here.
			for (int k = 0; k < garageItems.Length; k++)
			{
				if (garageItems[k].locked)
				{
					continue;
				}
				foreach (ItemInfo item in itemDeliveList)
				{
					if (item.item_no == garageItems[k].itemNo)
					{
						item.amount_have += garageItems[k].itemCount;
						break;
					}
				}
			}
			if (m_BarList.Count == 0)
			{
				m_BarScrollPanel.CreateAndSetBar(delegate(GuildGuardianDeliverBar bar, int idx)
				{
					bar.gameObject.name = "Bar";
					int amount = itemDeliveList[idx].amount_have;
					// In facility mode a bar starts at everything the player holds of that item.
					bar.SetParameter(itemDeliveList[idx].item_no, amount);
				}, delegate(List<GuildGuardianDeliverBar> list)
				{
					m_BarList = list;
				}, itemDeliveList.Count, GuildGuardianDeliverBar.ResPath, this);
			}
		}
		else if (m_GuardianElem != null)
		{
			CommonUtilBase.CreateConnectDialog();
			m_DeliveDataList.Clear();
			// Delivery records come back for every guardian and only this guardian's are kept;
			// each one supplies the amount already delivered for its item.
			yield return CommonApi.GuildGuardianGetDelive(delegate(GuardianDeliveData[] data)
			{
				for (int n = 0; n < data.Length; n++)
				{
					if (data[n].guardian == m_GuardianElem.id)
					{
						m_DeliveDataList.Add(data[n]);
					}
				}
			});
			CommonUtilBase.DeleteConnectDialog();
			List<ItemInfo> itemDeliveList = new List<ItemInfo>();
			for (int i = 0; i < m_GuardianElem.items.Length; i++)
			{
				if (m_GuardianElem.items[i].no != 0)
				{
					ItemInfo itemInfo = new ItemInfo();
					itemInfo.item_no = m_GuardianElem.items[i].no;
					itemInfo.amount_max = m_GuardianElem.items[i].amount;
					foreach (GuardianDeliveData deliveData in m_DeliveDataList)
					{
						if (deliveData.item_no == m_GuardianElem.items[i].no)
						{
							itemInfo.amount_delive = deliveData.amout;
							break;
						}
					}
					itemDeliveList.Add(itemInfo);
				}
			}
			for (int i = 0; i < inventoryPacket.inBagItemCount; i++)
			{
				if (inventoryPacket.inBag[i].locked)
				{
					continue;
				}
				bool isEquipped = false;
				for (int j = 0; j < equipListPacket.inEquipItemList.Length; j++)
				{
					if (equipListPacket.inEquipItemList[j] == inventoryPacket.inBag[i].itemUniqueNo)
					{
						isEquipped = true;
						break;
					}
				}
				if (!isEquipped)
				{
					foreach (ItemInfo item in itemDeliveList)
					{
						if (item.item_no == inventoryPacket.inBag[i].itemNo)
						{
							item.amount_have += inventoryPacket.inBag[i].itemCount;
							break;
						}
					}
				}
			}
			for (int k = 0; k < garageItems.Length; k++)
			{
				if (garageItems[k].locked)
				{
					continue;
				}
				foreach (ItemInfo item in itemDeliveList)
				{
					if (item.item_no == garageItems[k].itemNo)
					{
						item.amount_have += garageItems[k].itemCount;
						break;
					}
				}
			}
			if (m_BarList.Count == 0)
			{
				m_BarScrollPanel.CreateAndSetBar(delegate(GuildGuardianDeliverBar bar, int idx)
				{
					bar.gameObject.name = "Bar";
					// The starting amount is whichever is smaller: what the player holds, or what
					// the guardian still needs. With a need of 10, 4 already delivered and 20
					// held, the bar starts at 6; holding only 3 gives 3.
					int amount = Mathf.Min(itemDeliveList[idx].amount_have, itemDeliveList[idx].amount_max - itemDeliveList[idx].amount_delive);
					bar.SetParameter(itemDeliveList[idx].item_no, amount);
				}, delegate(List<GuildGuardianDeliverBar> list)
				{
					m_BarList = list;
				}, itemDeliveList.Count, GuildGuardianDeliverBar.ResPath, this);
			}
		}
		// OnChildClick dispatches on the GameObject name, so the button objects must keep the
		// names OKButton and CloseButton.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Clicks are allowed only after the bars and button links exist.
		m_IsClickDisable = false;
		SetFocus();
	}

	public override void OnBackKey()
	{
		if (!m_IsClickDisable)
		{
			Delete();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (!m_IsClickDisable)
		{
			// The task runs through CommonUtilBase rather than this component, because the OK path
			// deactivates this GameObject and Unity stops coroutines owned by an inactive object.
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}

	/// <summary>
	/// Close destroys the window at once. OK hides the window during the request and the result
	/// message, then shows it again and destroys it. Any other name releases the gate so later
	/// clicks work.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		switch (component.name)
		{
		case "CloseButton":
			Delete();
			break;
		case "OKButton":
			base.gameObject.SetActive(value: false);
			if (m_IsFacilities)
			{
				yield return CommonUtilBase.StartCoroutine(ClickOKFacilities());
			}
			else
			{
				yield return CommonUtilBase.StartCoroutine(ClickOKEmploy());
			}
			base.gameObject.SetActive(value: true);
			Delete();
			break;
		default:
			m_IsClickDisable = false;
			break;
		}
	}

	/// <summary>
	/// The preview multiplies each bar's amount by the experience per unit of its item for this
	/// facility type. Three units worth 50 each add 150. If the facility needs 1000 and already has
	/// 900, the remainder 1000 - (900 + 150) = -50 is shown as 0.
	/// </summary>
	private void Update()
	{
		if (m_IsFacilities && m_BarList != null && m_FacilityExpList.Count > 0)
		{
			m_FacilitiesAddExp = 0;
			foreach (GuildGuardianDeliverBar bar in m_BarList)
			{
				foreach (GuildGuardianFacilityExpElement facilityExp in m_FacilityExpList)
				{
					if (bar.ItemNo == facilityExp.item_no)
					{
						m_FacilitiesAddExp += facilityExp.GetExp(m_FacilitiesElem.type) * bar.ItemAmount;
						break;
					}
				}
			}
			long remainExp = m_FacilitiesElem.exp_long - (m_FacilitiesExpLong + m_FacilitiesAddExp);
			if (remainExp < 0)
			{
				remainExp = 0L;
			}
			m_FacilitiesExpNumLabel.text = m_FacilitiesAddExp + "Exp\n" + string.Format(StringTable.GetStringTable((StringTable.TableData)4335), remainExp) + "Exp";
		}
	}

	/// <summary>
	/// Every bar with a positive amount becomes one entry in three parallel arrays, with the
	/// facility type repeated per entry, and all of them go in a single request.
	/// </summary>
	private IEnumerator ClickOKFacilities()
	{
		List<int> itemNos = new List<int>();
		List<int> amounts = new List<int>();
		List<int> types = new List<int>();
		string msg = string.Empty;
		string title = string.Empty;
		foreach (GuildGuardianDeliverBar deliveBar in m_BarList)
		{
			if (deliveBar.ItemAmount > 0)
			{
				itemNos.Add(deliveBar.ItemNo);
				amounts.Add(deliveBar.ItemAmount);
				types.Add(m_FacilitiesElem.type);
			}
		}
		// With every bar at zero no request is sent; only the nothing-selected message is shown.
		if (itemNos.Count <= 0)
		{
			msg = StringTable.GetStringTable((StringTable.TableData)4307);
		}
		else
		{
			CommonUtilBase.CreateConnectDialog();
			// If the callback never sets the result, this default makes the delivery count as a
			// failure.
			ServerApiResult result = ServerApiResult.INTERNAL_SERVER_ERROR;
			yield return CommonApi.GuildGuardianFacilityUp(delegate(ServerApiResult res)
			{
				result = res;
			}, itemNos.ToArray(), amounts.ToArray(), types.ToArray());
			CommonUtilBase.DeleteConnectDialog();
			if (result == ServerApiResult.SUCCESS || result == ServerApiResult.CONGRATULATIONS)
			{
				msg = string.Format(StringTable.GetStringTable((StringTable.TableData)4305), m_FacilitiesElem.name);
				// The level-up line comes from the local preview total, not from the server reply.
				if (m_FacilitiesExpLong + m_FacilitiesAddExp >= m_FacilitiesElem.exp_long)
				{
					msg = msg + "\n" + StringTable.GetStringTable((StringTable.TableData)4306);
				}
				if (result == ServerApiResult.CONGRATULATIONS)
				{
					msg = msg + "\n" + StringTable.GetStringTable((StringTable.TableData)4334);
				}
				title = StringTable.GetStringTable((StringTable.TableData)4304);
			}
			else
			{
				msg = StringTable.SystemUI1;
			}
		}
		// The title stays empty unless the delivery succeeded.
		yield return CommonApiBase.MessageBoxStart(delegate
		{
		}, title, msg);
	}

	/// <summary>
	/// One request is sent per bar with a positive amount. The delivery counts as a success if any
	/// single request returns SUCCESS or CONGRATULATIONS, and any CONGRATULATIONS adds the extra
	/// line.
	/// </summary>
	private IEnumerator ClickOKEmploy()
	{
		string msg = string.Empty;
		bool isSetItem = false;
		foreach (GuildGuardianDeliverBar deliveBar in m_BarList)
		{
			if (deliveBar.ItemAmount > 0)
			{
				isSetItem = true;
				break;
			}
		}
		if (!isSetItem)
		{
			msg = StringTable.GetStringTable((StringTable.TableData)4307);
		}
		else
		{
			CommonUtilBase.CreateConnectDialog();
			bool isSuccess = false;
			bool isLimit = false;
			foreach (GuildGuardianDeliverBar deliveBar in m_BarList)
			{
				if (deliveBar.ItemAmount <= 0)
				{
					continue;
				}
				ServerApiResult result = ServerApiResult.INTERNAL_SERVER_ERROR;
				yield return CommonApi.GuildGuardianDelive(delegate(ServerApiResult res)
				{
					result = res;
				}, deliveBar.ItemNo, deliveBar.ItemAmount, m_GuardianElem.id);
				if (result == ServerApiResult.SUCCESS || result == ServerApiResult.CONGRATULATIONS)
				{
					isSuccess = true;
					if (result == ServerApiResult.CONGRATULATIONS)
					{
						isLimit = true;
					}
				}
			}
			CommonUtilBase.DeleteConnectDialog();
			if (isSuccess)
			{
				string guardianName = m_GuardianElem.name;
				// For a non-rare guardian the message names the monster looked up by mob_no, and
				// keeps the element's own name when no monster is found.
				if (!m_GuardianElem.rare)
				{
					Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(m_GuardianElem.mob_no);
					if (monster != null)
					{
						guardianName = monster.monster_jname;
					}
				}
				msg = string.Format(StringTable.GetStringTable((StringTable.TableData)4305), guardianName);
				if (isLimit)
				{
					msg = msg + "\n" + StringTable.GetStringTable((StringTable.TableData)4334);
				}
			}
			else
			{
				msg = StringTable.SystemUI1;
			}
		}
		yield return CommonApiBase.MessageBoxStart(msg);
	}

	/// <summary>
	/// The cancel key moves focus to the close button instead of closing the window. The first
	/// bar's up arrow is selected last, after all links are registered.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UPDOWN, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
		};
		m_FocusCom.enableDisabledColMove = true;
		m_FocusCom.SetScrollBarSeachNum = 3;
		SetFocusLink();
		m_FocusCom.SelectObject(m_BarList[0].GetUpArrow);
	}

	/// <summary>
	/// The order is both arrows of each bar from top to bottom, then OK, then Close.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < m_BarList.Count; i++)
		{
			list.Add(m_BarList[i].GetUpArrow);
			list.Add(m_BarList[i].GetDownArrow);
		}
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Up arrows chain to the neighbouring bars' up arrows and down arrows to down arrows; each
	/// arrow's last two slots point to its partner arrow on the same bar. The first and last bars
	/// connect to Close through their up arrows and to OK through their down arrows, so the column
	/// wraps around. With three bars, for example, the first up arrow links to Close and to the
	/// second bar's up arrow.
	/// </summary>
	private void SetFocusLink()
	{
		GameObject okButton = m_OKButtonLabel.transform.parent.gameObject;
		GameObject closeButton = m_CloseButtonLabel.transform.parent.gameObject;
		int lastIdx = m_BarList.Count - 1;
		if (m_BarList.Count > 1)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[0].GetUpArrow, closeButton, m_BarList[1].GetUpArrow, m_BarList[0].GetDownArrow, m_BarList[0].GetDownArrow));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[0].GetDownArrow, okButton, m_BarList[1].GetDownArrow, m_BarList[0].GetUpArrow, m_BarList[0].GetUpArrow));
			for (int i = 1; i < m_BarList.Count - 1; i++)
			{
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].GetUpArrow, m_BarList[i - 1].GetUpArrow, m_BarList[i + 1].GetUpArrow, m_BarList[i].GetDownArrow, m_BarList[i].GetDownArrow));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].GetDownArrow, m_BarList[i - 1].GetDownArrow, m_BarList[i + 1].GetDownArrow, m_BarList[i].GetUpArrow, m_BarList[i].GetUpArrow));
			}
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetUpArrow, m_BarList[lastIdx - 1].GetUpArrow, closeButton, m_BarList[lastIdx].GetDownArrow, m_BarList[lastIdx].GetDownArrow));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetDownArrow, m_BarList[lastIdx - 1].GetDownArrow, okButton, m_BarList[lastIdx].GetUpArrow, m_BarList[lastIdx].GetUpArrow));
		}
		else
		{
			// With a single bar, both neighbour slots of each arrow lead to the same button.
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetUpArrow, closeButton, closeButton, m_BarList[lastIdx].GetDownArrow, m_BarList[lastIdx].GetDownArrow));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetDownArrow, okButton, okButton, m_BarList[lastIdx].GetUpArrow, m_BarList[lastIdx].GetUpArrow));
		}
		// The buttons close the loop: Close links to the last and first up arrows and OK to the
		// last and first down arrows, and each button's side slots point to the other button.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeButton, m_BarList[lastIdx].GetUpArrow, m_BarList[0].GetUpArrow, okButton, okButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okButton, m_BarList[lastIdx].GetDownArrow, m_BarList[0].GetDownArrow, closeButton, closeButton));
	}
}
