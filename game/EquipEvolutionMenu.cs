/*
 * Drives the gear-upgrade screen. Setting selected_item loads that item's recipes and, for each
 * recipe, the weapon or armor entries that can serve as materials; Init then merges bag and garage
 * contents, fetches bonus times and money, and pages the recipes across ten reused bars. Choosing
 * a bar refills the right pane with material needs, owned counts, cost and bonus countdown, and
 * enables the upgrade buttons only when every need is met. The buttons package the chosen recipe,
 * item and level-keeping items into an EvolutionRecipeInfo and hand it to
 * EquipEvolutionMenuManager for the next screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PaidShop;
using UnityEngine;

public class EquipEvolutionMenu : UiPanelControl
{
	/// <summary>
	/// Bars per page; CreateBar makes exactly this many, and UpdateBar and Init use it for paging.
	/// </summary>
	private static readonly int PAGE_BAR_NUM = 10;

	[SerializeField]
	private EquipEvolutionDispBar m_DispBar;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private EquipEvolutionMatDisp m_ItemMatPanel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_LeftMessageLabel;

	[SerializeField]
	private UILabel m_LeftExplanationLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_ShopButtonLabel;

	[SerializeField]
	private UILabel m_EvolutionButtonLabel;

	[SerializeField]
	private UISprite m_EvolutionButtonSprite;

	[SerializeField]
	private UILabel m_CostLabel;

	[SerializeField]
	private UILabel m_CostValLabel;

	[SerializeField]
	private UILabel m_MatInfoLabel;

	[SerializeField]
	private UILabel m_haveCountLabel;

	[SerializeField]
	private UILabel m_EvolutionStateLabel;

	[SerializeField]
	private CountInput m_CountInput;

	[SerializeField]
	private UILabel m_LevelSaveItemNameLabel;

	[SerializeField]
	private UILabel m_CompEvoLabel;

	[SerializeField]
	private UISprite m_CompEvoSprite;

	/// <summary>
	/// Starts empty so Init and UpdateBar can read Length before any item is selected.
	/// </summary>
	private ClientRecipesElement[] m_recipe_elements = new ClientRecipesElement[0];

	/// <summary>
	/// Parallel to m_recipe_elements: entry i holds the weapon or armor entries that can match
	/// recipe i's materials, and GetItemCount reads it by recipe index.
	/// </summary>
	private List<ItemElement[]> m_item_elements = new List<ItemElement[]>();

	private List<ItemBarBase> m_ItemBarList;

	/// <summary>
	/// Bag and garage contents merged by Init; every owned-count and level-keeping lookup scans
	/// this list.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_AllItemList;

	private int m_MyMoney;

	private ItemBarBase m_NowSelectBar;

	/// <summary>
	/// Seconds since Init finished loading, subtracted from m_RemainingBonusTime so the countdown
	/// runs without refetching.
	/// </summary>
	private float m_DeltaTime;

	private bool m_isBackKey;

	private bool m_IsBonusTime;

	/// <summary>
	/// Whole seconds of bonus left as reported at load time for the recipe last shown.
	/// </summary>
	private int m_RemainingBonusTime;

	/// <summary>
	/// Keyed by recipe_no; filled once per Init from the bonus list request.
	/// </summary>
	private CompactDictionary<int, CreationBonusInfo> m_BonusDict;

	private int m_LevelSaveItemNo;

	/// <summary>
	/// Owned level-keeping items; caps the count input in UpdateRightWindow.
	/// </summary>
	private int m_LevelSaveItemCnt;

	private UIFocusableComponent m_FocusCom;

	private UIFocusableComponent m_RightFocusCom;

	private EquipEvolutionEquipSelectBar.BarMetaData m_selected_item;

	/// <summary>
	/// Set by UpdateRightWindow from the recipe's isMaterialDuplicate check and passed on to the
	/// material selection screen.
	/// </summary>
	private bool isWeaponMaterialDeplicate;

	/// <summary>
	/// One list per material row of the shown recipe, appended in row order by GetItemCount,
	/// holding the name-matched weapon or armor bags sorted by itemNo.
	/// </summary>
	private List<List<InventoryListResponsePacket.Bag>> selectedAdditionalWeaponItems = new List<List<InventoryListResponsePacket.Bag>>();

	/// <summary>
	/// Must be set before Init, because Init sizes the pager from the recipes loaded here.
	/// </summary>
	public EquipEvolutionEquipSelectBar.BarMetaData selected_item
	{
		set
		{
			m_selected_item = value;
			LoadRecipeItemData();
		}
	}

	/// <summary>
	/// Builds m_item_elements with one array per recipe, even an empty one, so index i always lines
	/// up with m_recipe_elements[i]. Material slot 0 is skipped here and in UpdateRightWindow, and
	/// only weapon or armor materials add entries.
	/// </summary>
	private void LoadRecipeItemData()
	{
		m_recipe_elements = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.FindAll(m_selected_item.item_info.itemNo);
		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		m_item_elements.Clear();
		List<ItemElement> weaponElements = new List<ItemElement>();
		for (int i = 0; i < m_recipe_elements.Length; i++)
		{
			for (int j = 1; j < m_recipe_elements[i].createMaterialInfos.Length; j++)
			{
				if (m_recipe_elements[i].createMaterialInfos[j].item_no != 0)
				{
					ItemElement itemElement = itemData.find(m_recipe_elements[i].createMaterialInfos[j].item_no);
					if (itemElement.isWeapon || itemElement.isArmor)
					{
						// Adds the entries itemData.findAll returns for this item number under the
						// hasUpperItemsLevel filter.
						weaponElements.AddRange(itemData.findAll(itemElement.itemNo, itemData.hasUpperItemsLevel).ToArray());
					}
				}
			}
			// The array is a copy, so the scratch list can be cleared and reused for the next
			// recipe.
			m_item_elements.Add(weaponElements.ToArray());
			weaponElements.Clear();
		}
	}

	/// <summary>
	/// Shows the item's name, or an empty label when the number matches no item.
	/// </summary>
	public int level_save_item_no
	{
		set
		{
			m_LevelSaveItemNo = value;
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(value);
			string text = string.Empty;
			if (itemElement != null)
			{
				text = itemElement.jpName;
			}
			m_LevelSaveItemNameLabel.text = text;
		}
	}

	/// <summary>
	/// Each button's parent gets a UiComponentControl pointing back here, so its clicks arrive in
	/// OnChildClick. The shop button is destroyed and its field nulled when the platform ignores
	/// the shop; SetText and GetFocusObjList test that field for null, and SetFocus runs afterwards
	/// so the shop button never enters the focus list.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_ItemBarList = new List<ItemBarBase>();
		m_AllItemList = new List<InventoryListResponsePacket.Bag>();
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ShopButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_EvolutionButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CompEvoLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_DeltaTime = 0f;
		m_isBackKey = true;
		m_BonusDict = new CompactDictionary<int, CreationBonusInfo>();
		SetText();
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ShopButtonLabel.transform.parent.gameObject != null)
		{
			UnityEngine.Object.Destroy(m_ShopButtonLabel.transform.parent.gameObject);
			m_ShopButtonLabel = null;
		}
		SetFocus();
	}

	private void SetText()
	{
		m_LeftTitleLabel.text = StringTable.GetStringTable(3015);
		m_LeftMessageLabel.text = StringTable.GetStringTable(3019);
		m_LeftExplanationLabel.text = StringTable.GetStringTable(3023);
		m_MatInfoLabel.text = StringTable.GetStringTable(3003);
		m_haveCountLabel.text = StringTable.GetStringTable(3004);
		m_CostLabel.text = StringTable.GetStringTable(3005);
		m_CloseButtonLabel.text = StringTable.GetStringTable(1);
		if (m_ShopButtonLabel != null)
		{
			m_ShopButtonLabel.text = StringTable.GetStringTable(2665);
		}
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(3001);
		m_CompEvoLabel.text = StringTable.GetStringTable(3009);
	}

	/// <summary>
	/// Runs once from Init; the same ten bars are refilled on every page change. Each gets a
	/// ClientRecipeContainer to carry its recipe and index, and its count label is hidden.
	/// </summary>
	private void CreateBar()
	{
		for (int i = 0; i < PAGE_BAR_NUM; i++)
		{
			ItemBarBase itemBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemBarBase", true).GetComponent<ItemBarBase>();
			m_ScrollBarPanel.AddBar(itemBar.gameObject, this);
			m_ItemBarList.Add(itemBar);
			itemBar.ItemCountLabel.enabled = false;
			itemBar.gameObject.AddComponent<ClientRecipeContainer>();
		}
		m_NowSelectBar = m_ItemBarList[0];
		m_ScrollBarPanel.ScrollReset(false);
	}

	/// <summary>
	/// Advances the bonus clock every frame; CalcBonusTime does nothing unless a bonus is active.
	/// </summary>
	private void Update()
	{
		m_DeltaTime += Time.deltaTime;
		CalcBonusTime();
	}

	/// <summary>
	/// Example: 3725 s remaining and 5.7 s elapsed floors to 5, so 3720 s shows as 01:02:00; the
	/// value never goes below zero. The NGUI colour tags draw the text red and reset to white after
	/// it.
	/// </summary>
	private void CalcBonusTime()
	{
		if (!m_IsBonusTime)
		{
			return;
		}
		int remainingSeconds = m_RemainingBonusTime - Mathf.FloorToInt(m_DeltaTime);
		if (remainingSeconds < 0)
		{
			remainingSeconds = 0;
		}
		m_EvolutionStateLabel.text = "[FF0000]" + string.Format(StringTable.GetStringTable(3008), new TimeSpan(0, 0, remainingSeconds).ToString()) + "[FFFFFF]";
	}

	/// <summary>
	/// Coroutine. The back key is blocked while the two requests run. Page count rounds up with a
	/// minimum of one: 25 recipes gives 3 pages, 20 gives 2, 0 gives 1. UpdateBar fills the right
	/// pane before m_DeltaTime is reset, and the countdown then counts from that reset.
	/// </summary>
	public IEnumerator Init(int level_save_item_count, List<InventoryListResponsePacket.Bag> baglist, List<InventoryListResponsePacket.Bag> garagelist, bool isInCase)
	{
		m_LevelSaveItemCnt = level_save_item_count;
		if (m_AllItemList == null)
		{
			m_AllItemList = new List<InventoryListResponsePacket.Bag>();
		}
		else
		{
			m_AllItemList.Clear();
		}
		m_AllItemList.AddRange(baglist);
		m_AllItemList.AddRange(garagelist);
		if (m_ItemBarList.Count == 0)
		{
			CreateBar();
		}
		CommonUtilBase.CreateConnectDialog();
		m_isBackKey = false;
		// Rebuilds the bonus table from scratch each Init, keyed by recipe number.
		yield return CommonApi.GetCreationBonusListStart_WaitDialog(delegate(CreationBonusInfo[] bonusList)
		{
			m_BonusDict.Clear();
			foreach (CreationBonusInfo creationBonusInfo in bonusList)
			{
				m_BonusDict.Add(creationBonusInfo.recipe_no, creationBonusInfo);
			}
		}, EquipEvolutionMenuManager.Inst.ConnectCancelAction);
		yield return CommonApi.GetCharaStatusStart_WaitDialog(delegate(ChrStatResponsePacket charaStatus)
		{
			m_MyMoney = charaStatus.inHaveMoney;
		}, EquipEvolutionMenuManager.Inst.ConnectCancelAction);
		m_BarPageCtrl.NowPage = 1;
		int recipe_count = m_recipe_elements.Length;
		if (recipe_count % PAGE_BAR_NUM == 0 && recipe_count != 0)
		{
			m_BarPageCtrl.MaxPage = recipe_count / PAGE_BAR_NUM;
		}
		else
		{
			m_BarPageCtrl.MaxPage = recipe_count / PAGE_BAR_NUM + 1;
		}
		// The pager calls this on page change, so the bars are refilled for the new page.
		m_BarPageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		UpdateBar();
		CommonUtilBase.DeleteConnectDialog();
		m_DeltaTime = 0f;
		m_CountInput.MinCnt = 0;
		m_isBackKey = true;
		// SetFocus ran in Awake before any bars existed, so the left focus list is set again now
		// that they do.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Dispatches on the clicked object's name. The two upgrade buttons also check their collider,
	/// which UpdateRightWindow and UpdateBar switch off when the upgrade is not possible.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "ItemBarBase":
			ClickItemBar(component);
			break;
		case "EvolutionButton":
			if (m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled)
			{
				ClickEvolutionButton(true);
			}
			break;
		case "EvolutionCompButton":
			if (m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled)
			{
				ClickEvolutionButton(false);
			}
			break;
		case "CloseButton":
			ClickCloseButton();
			break;
		case "ShopButton":
			StartCoroutine(ClickShopButton());
			break;
		}
	}

	/// <summary>
	/// Ignored while Init is loading, since m_isBackKey is false then.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickCloseButton();
		}
	}

	private void ClickCloseButton()
	{
		EquipEvolutionMenuManager.Inst.ChangeSelectWindow();
	}

	/// <summary>
	/// Moves this panel 5000 units along x to hide it while the paid shop is open, and polls each
	/// frame until the shop object is destroyed; Unity's overloaded null test turns true then. It
	/// then restores the position and hides the main UI.
	/// </summary>
	private IEnumerator ClickShopButton()
	{
		if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			Vector3 pos = base.gameObject.transform.localPosition;
			Vector3 tmp_pos = pos;
			tmp_pos.x += 5000f;
			base.gameObject.transform.localPosition = tmp_pos;
			GameObject shopObject = PaidShopManager.Create(delegate
			{
			}, PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipEvolution).gameObject;
			while (shopObject != null)
			{
				yield return null;
			}
			base.gameObject.transform.localPosition = pos;
			UIManager.MainUIVisible = false;
		}
	}

	/// <summary>
	/// isNormal is true for the normal upgrade button and false for the other upgrade button. When
	/// the recipe needs equipment as material, both go to material selection with the opposite
	/// flag; otherwise they go to the confirm menu or the success-item menu.
	/// </summary>
	private void ClickEvolutionButton(bool isNormal)
	{
		EvolutionRecipeInfo evoInfo = CreateEquipEvoInfo();
		if (isNormal)
		{
			if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(evoInfo.ele))
			{
				EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect(evoInfo, false, evoInfo.ele, m_NowSelectBar.ItemInfo, selectedAdditionalWeaponItems, isWeaponMaterialDeplicate);
			}
			else
			{
				EquipEvolutionMenuManager.Inst.ChangeConfirmMenu(evoInfo, false);
			}
		}
		else if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(evoInfo.ele))
		{
			EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect(evoInfo, true, evoInfo.ele, m_NowSelectBar.ItemInfo, selectedAdditionalWeaponItems, isWeaponMaterialDeplicate);
		}
		else
		{
			EquipEvolutionMenuManager.Inst.ChangeSuccessItemMenu(evoInfo);
		}
	}

	/// <summary>
	/// Collects level-keeping items up to the count input, skipping locked bags. Example with count
	/// 3 and stacks of 2 and 5: the first stack gives amount 2, the second is cut off after 1 and
	/// the scan stops, so the total is 3. With count 0 every bag is skipped and the list stays
	/// empty.
	/// </summary>
	private EquipEvolutionMenu.EvolutionRecipeInfo CreateEquipEvoInfo()
	{
		EvolutionRecipeInfo result = default(EvolutionRecipeInfo);
		ClientRecipesElement recipe_element = m_NowSelectBar.GetComponent<ClientRecipeContainer>().recipe_element;
		List<MinimumItemInfo> bonusItems = new List<MinimumItemInfo>();
		int chosenCount = m_CountInput.NowCnt;
		int collectedCount = 0;
		foreach (InventoryListResponsePacket.Bag item in m_AllItemList)
		{
			if (chosenCount == 0 || item.itemNo != m_LevelSaveItemNo || item.locked)
			{
				continue;
			}
			int bagAmount = 0;
			for (int i = 0; i < item.itemCount; i++)
			{
				collectedCount++;
				bagAmount++;
				if (chosenCount <= collectedCount)
				{
					i = item.itemCount;
				}
			}
			MinimumItemInfo minimumItemInfo = new MinimumItemInfo();
			minimumItemInfo.item_no = item.itemNo;
			minimumItemInfo.item_uid = item.itemUniqueNo;
			minimumItemInfo.item_amount = bagAmount;
			bonusItems.Add(minimumItemInfo);
			if (chosenCount <= collectedCount)
			{
				break;
			}
		}
		result.item = m_NowSelectBar.ItemInfo;
		result.ele = recipe_element;
		result.allItemList = m_AllItemList;
		result.nameLabel = m_DispBar.NameLabel.text;
		result.paramLabel = m_DispBar.ParamLabel.text;
		result.bonusItemList = bonusItems;
		result.attIconName = string.Empty;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(result.item.itemNo);
		// itemKind 2 reads slots, type and element from the weapon info, and itemKind 3 outside
		// subkinds 4 and 42 reads slots and element from the cloth info. Any other item gets no
		// slots, an empty icon name and type 0.
		if (itemElement.itemKind == (int)CommonItemKind.WEAPON)
		{
			result.type = m_NowSelectBar.ItemInfo.uneven_reduce;
			result.slotCap = m_NowSelectBar.WeaponUniqueInfo.slot_cap;
			result.slotCnt = m_NowSelectBar.WeaponUniqueInfo.slot_cnt;
			result.slotList = new List<int>();
			foreach (int weaponSlot in m_NowSelectBar.WeaponUniqueInfo.slot_item_no)
			{
				result.slotList.Add(weaponSlot);
			}
			result.attIconName = GetElementSpriteName(itemElement, m_NowSelectBar.WeaponUniqueInfo.element_no);
		}
		else if (itemElement.itemKind == (int)CommonItemKind.CLOTH && itemElement.itemsubKind != (int)ItemElement.ClothingSubKind.ACCESSORY && itemElement.itemsubKind != 42)
		{
			result.slotCap = m_NowSelectBar.ClothUniqueInfo.slot_cap;
			result.slotCnt = m_NowSelectBar.ClothUniqueInfo.slot_cnt;
			result.slotList = new List<int>();
			foreach (int equipSlot in m_NowSelectBar.ClothUniqueInfo.slot_item_no)
			{
				result.slotList.Add(equipSlot);
			}
			result.attIconName = GetElementSpriteName(itemElement, m_NowSelectBar.ClothUniqueInfo.element_no);
		}
		else
		{
			result.slotCap = 0;
			result.slotCnt = 0;
			result.slotList = new List<int>();
		}
		return result;
	}

	/// <summary>
	/// A fixed element on the item takes priority; otherwise the element number picks the icon, and
	/// element type 0 yields an empty name.
	/// </summary>
	private string GetElementSpriteName(ItemElement itemEle, int elemetNo)
	{
		ItemElementFixEquipElement elementFixEquipElement = itemEle.GetElementFixEquipElement();
		if (elementFixEquipElement != null)
		{
			return elementFixEquipElement.GetElementIconPath();
		}
		ElementType elemntType = CommonUtil.GetElemntType(elemetNo);
		if (elemntType != 0)
		{
			return CommonUtil.GetElementIconName(elemntType);
		}
		return string.Empty;
	}

	/// <summary>
	/// Moves the highlight to the clicked bar; the right pane is refilled only when the bar carries
	/// a recipe container.
	/// </summary>
	private void ClickItemBar(GameObject component)
	{
		ItemBarBase clickedBar = component.GetComponent<ItemBarBase>();
		m_NowSelectBar.ChangeNormalColor();
		m_NowSelectBar = clickedBar;
		m_NowSelectBar.ChangeSelectColor();
		ClientRecipeContainer recipeContainer = component.GetComponent<ClientRecipeContainer>();
		if (recipeContainer != null)
		{
			UpdateRightWindow(m_selected_item, recipeContainer.recipe_element, recipeContainer.Index);
		}
	}

	/// <summary>
	/// Bars take consecutive recipe indices from the page start. Example: page 2 with 13 recipes
	/// shows recipes 10 to 12 on the first three bars and hides the other seven. The first bar
	/// filled is selected and drives the right pane. Every bar shows the same selected item and
	/// differs only in its recipe.
	/// </summary>
	private void UpdateBar()
	{
		int recipeIndex = m_BarPageCtrl.NowPageAsIdx * PAGE_BAR_NUM;
		bool isFirstBar = true;
		bool selectItemInCase = EquipEvolutionMenuManager.Inst.selectItemInCase;
		foreach (ItemBarBase mItemBar in m_ItemBarList)
		{
			if (recipeIndex < m_recipe_elements.Length)
			{
				mItemBar.gameObject.SetActive(true);
				mItemBar.SetItem(m_selected_item.item_info);
				if (m_selected_item.weapon_info != null)
				{
					mItemBar.SetWeaponUniqueInfo(m_selected_item.item_info, m_selected_item.weapon_info);
				}
				if (m_selected_item.clothing_info != null)
				{
					mItemBar.SetClothUniqueInfo(m_selected_item.item_info, m_selected_item.clothing_info);
				}
				mItemBar.Emark.enabled = EquipEvolutionMenuManager.Inst.CheckEquipItem(m_selected_item.item_info.itemUniqueNo);
				if (selectItemInCase)
				{
					mItemBar.SetItemIconPath("crysta");
				}
				ClientRecipeContainer clientRecipeContainer = mItemBar.gameObject.GetComponent<ClientRecipeContainer>();
				if (clientRecipeContainer == null)
				{
					clientRecipeContainer = mItemBar.gameObject.AddComponent<ClientRecipeContainer>();
				}
				clientRecipeContainer.recipe_element = m_recipe_elements[recipeIndex];
				clientRecipeContainer.Index = recipeIndex;
				if (isFirstBar)
				{
					mItemBar.ChangeSelectColor();
					m_NowSelectBar.ChangeNormalColor();
					m_NowSelectBar = mItemBar;
					m_NowSelectBar.ChangeSelectColor();
					UpdateRightWindow(m_selected_item, m_recipe_elements[recipeIndex], recipeIndex);
					isFirstBar = false;
				}
				else
				{
					mItemBar.ChangeNormalColor();
				}
			}
			else
			{
				mItemBar.gameObject.SetActive(false);
			}
			recipeIndex++;
		}
		// With no recipes, the first bar is shown in no-item mode and both upgrade buttons are
		// greyed and made unclickable.
		if (m_recipe_elements.Length == 0)
		{
			m_ItemBarList[0].gameObject.SetActive(true);
			m_ItemBarList[0].ChangeNormalColor();
			m_ItemBarList[0].NoItemMode();
			m_EvolutionButtonLabel.color = Color.gray;
			m_EvolutionButtonSprite.color = Color.gray;
			m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			m_CompEvoLabel.color = Color.gray;
			m_CompEvoSprite.color = Color.gray;
			m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled = false;
			SetNoneItemInfo();
		}
		m_ScrollBarPanel.ScrollReset(false);
	}

	/// <summary>
	/// index is the global recipe index, used to pick the matching m_item_elements entry. The
	/// upgrade becomes possible only if every material row has enough, the duplicated weapon
	/// material also has enough, and money covers the cost. The second upgrade button further needs
	/// CheckSuccessItem to pass.
	/// </summary>
	private void UpdateRightWindow(EquipEvolutionEquipSelectBar.BarMetaData item, ClientRecipesElement recipe_element, int index)
	{
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.item_info.itemNo);
		m_RightTitleLabel.text = itemElement.jpName;
		m_DispBar.SetItem(item.item_info);
		if (item.weapon_info != null)
		{
			m_DispBar.SetWeaponUniqueInfo(item.item_info, item.weapon_info);
		}
		if (item.clothing_info != null)
		{
			m_DispBar.SetClothUniqueInfo(item.item_info, item.clothing_info);
		}
		// Accessories show no maximum level; other items append "/" plus upgMaxLv to the name.
		m_DispBar.NameLabel.text += (itemElement.isAccessory ? string.Empty : ("/" + itemElement.upgMaxLv));
		m_DispBar.ItemCountLabel.text = string.Empty;
		if (EquipEvolutionMenuManager.Inst.selectItemInCase)
		{
			m_DispBar.SetItemIconPath("crysta");
		}
		bool canEvolve = true;
		string materialText = string.Empty;
		string countText = string.Empty;
		// The inner lists are cleared as well, so that nothing is left in them once the outer list
		// is cleared and rebuilt below.
		for (int i = 0; i < selectedAdditionalWeaponItems.Count; i++)
		{
			selectedAdditionalWeaponItems[i].Clear();
		}
		selectedAdditionalWeaponItems.Clear();
		int duplicateItemNo = 0;
		int duplicateNeedCount = 0;
		isWeaponMaterialDeplicate = false;
		// Returns whether a material repeats, and reports the repeated item number and required
		// count through the ref arguments.
		isWeaponMaterialDeplicate = recipe_element.isMaterialDuplicate(ref duplicateItemNo, ref duplicateNeedCount);
		for (int j = 1; j < recipe_element.createMaterialInfos.Length; j++)
		{
			ClientRecipesElement.CreateMaterialInfo createMaterialInfo = recipe_element.createMaterialInfos[j];
			// Material rows end at the first empty item number.
			if (createMaterialInfo.item_no == 0)
			{
				break;
			}
			ItemElement materialElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(createMaterialInfo.item_no);
			if (createMaterialInfo.item_level == 0)
			{
				materialText += string.Format(StringTable.GetStringTable(3021), materialElement.jpName, createMaterialInfo.need_count);
			}
			else
			{
				// item_level is divided by 10 for display, so a stored value of 30 shows as 3.
				materialText += string.Format(StringTable.GetStringTable(3022), materialElement.jpName, createMaterialInfo.item_level / 10, createMaterialInfo.need_count);
			}
			// Each call appends one list to selectedAdditionalWeaponItems, so that list ends with
			// one entry per row shown.
			int itemCount = GetItemCount(createMaterialInfo, index, m_item_elements[index]);
			countText = countText + $"{itemCount}\n";
			if (itemCount < createMaterialInfo.need_count)
			{
				canEvolve = false;
			}
			if (isWeaponMaterialDeplicate && duplicateItemNo == createMaterialInfo.item_no && itemCount < duplicateNeedCount)
			{
				canEvolve = false;
			}
		}
		m_ItemMatPanel.DescText = materialText;
		m_ItemMatPanel.CountLabel.text = countText;
		m_CostValLabel.text = $"{CommonUtil.GetTextOfMoneyAmount(recipe_element.create_cost, false)}G";
		if (m_MyMoney < recipe_element.create_cost)
		{
			canEvolve = false;
		}
		if (canEvolve)
		{
			m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
			m_EvolutionButtonSprite.color = Color.white;
			m_EvolutionButtonLabel.color = Color.white;
			m_EvolutionStateLabel.text = StringTable.GetStringTable(3006);
			bool hasSuccessItem = EquipEvolutionMenuManager.Inst.CheckSuccessItem(item.item_info.itemNo);
			Color color = ((!hasSuccessItem) ? Color.gray : Color.white);
			m_CompEvoLabel.color = color;
			m_CompEvoSprite.color = color;
			m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled = hasSuccessItem;
		}
		else
		{
			m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			m_EvolutionButtonSprite.color = Color.gray;
			m_EvolutionButtonLabel.color = Color.gray;
			m_EvolutionStateLabel.text = StringTable.GetStringTable(3007);
			m_CompEvoLabel.color = Color.gray;
			m_CompEvoSprite.color = Color.gray;
			m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
		// The bonus text replaces the state message whether or not the upgrade is possible.
		IsBonusTime(delegate(bool isBonus, int restSeconds)
		{
			m_IsBonusTime = isBonus;
			m_RemainingBonusTime = restSeconds;
		}, recipe_element.recipe_no);
		if (m_IsBonusTime)
		{
			int remainingSeconds = m_RemainingBonusTime - Mathf.FloorToInt(m_DeltaTime);
			if (remainingSeconds < 0)
			{
				remainingSeconds = 0;
			}
			m_EvolutionStateLabel.text = "[FF0000]" + string.Format(StringTable.GetStringTable(3008), new TimeSpan(0, 0, remainingSeconds).ToString()) + "[FFFFFF]";
		}
		m_CountInput.MinCnt = 0;
		m_CountInput.NowCnt = 0;
		// The count input allows at most one less than the item's level, or the owned count if
		// that is smaller. Example: level 5 with 10 owned gives 4; level 12 with 10 owned gives
		// 10.
		int mLevel = item.item_level;
		if (mLevel <= m_LevelSaveItemCnt)
		{
			m_CountInput.MaxCnt = mLevel - 1;
		}
		else
		{
			m_CountInput.MaxCnt = m_LevelSaveItemCnt;
		}
	}

	/// <summary>
	/// Returns its result through the callback: false and 0 when the recipe has no bonus, otherwise
	/// true and the remaining seconds truncated to a whole number.
	/// </summary>
	private void IsBonusTime(Action<bool, int> dst, int recipe_no)
	{
		bool isBonus = false;
		int restSeconds = 0;
		if (m_BonusDict.ContainsKey(recipe_no))
		{
			isBonus = true;
			CreationBonusInfo creationBonusInfo = m_BonusDict[recipe_no];
			restSeconds = (int)creationBonusInfo.rest_time.TotalSeconds;
		}
		dst(isBonus, restSeconds);
	}

	/// <summary>
	/// Blanks the right pane and locks the count input to 0 for the no-recipe case.
	/// </summary>
	private void SetNoneItemInfo()
	{
		m_RightTitleLabel.text = StringTable.GetStringTable(1620);
		m_DispBar.NameLabel.text = StringTable.GetStringTable(1620);
		m_DispBar.ParamLabel.text = string.Empty;
		m_DispBar.ItemCountLabel.text = string.Empty;
		m_DispBar.CommonParts.Reset();
		m_EvolutionStateLabel.text = string.Empty;
		m_CostValLabel.text = string.Empty;
		m_ItemMatPanel.DescText = string.Empty;
		m_ItemMatPanel.CountLabel.text = string.Empty;
		m_CountInput.MinCnt = 0;
		m_CountInput.MaxCnt = 0;
	}

	/// <summary>
	/// Weapon or armor materials match any bag whose itemNo belongs to an entry in matWeapons
	/// sharing the material's name. Other materials need an exact itemNo match. Locked bags and the
	/// item being upgraded never count, and neither do bags with an arousal count above zero or a
	/// non-zero monster_type. A material level of 0 counts every match; otherwise the bag's level
	/// must reach item_level.
	/// </summary>
	private int GetItemCount(ClientRecipesElement.CreateMaterialInfo matinfo, int index, ItemElement[] matWeapons)
	{
		int count = 0;
		List<InventoryListResponsePacket.Bag> matchedBags = new List<InventoryListResponsePacket.Bag>();
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(matinfo.item_no);
		List<ItemElement> sameNameElements = new List<ItemElement>();
		for (int i = 0; i < matWeapons.Length; i++)
		{
			if (matWeapons[i].jpName == itemElement.jpName)
			{
				sameNameElements.Add(matWeapons[i]);
			}
		}
		foreach (InventoryListResponsePacket.Bag mAllItem in m_AllItemList)
		{
			if ((!itemElement.isWeapon && !itemElement.isArmor && mAllItem.itemNo != matinfo.item_no) || mAllItem.locked || m_NowSelectBar.ItemInfo.itemUniqueNo == mAllItem.itemUniqueNo)
			{
				continue;
			}
			if (itemElement.isWeapon || itemElement.isArmor)
			{
				bool nameMatched = false;
				for (int j = 0; j < sameNameElements.Count; j++)
				{
					if (mAllItem.itemNo == sameNameElements[j].itemNo)
					{
						nameMatched = true;
						// Name-matched bags are recorded here before the arousal and monster_type
						// check, so the list can hold bags that the count leaves out.
						matchedBags.Add(mAllItem);
						break;
					}
				}
				if (!nameMatched)
				{
					continue;
				}
			}
			if ((mAllItem.arousal_count.HasValue && mAllItem.arousal_count.Value > 0) || mAllItem.monster_type != 0)
			{
				continue;
			}
			if (matinfo.item_level == 0)
			{
				count += mAllItem.itemCount;
			}
			else if (EquipEvolutionMenuManager.Inst.GetItemLevel(mAllItem.itemUniqueNo) >= matinfo.item_level)
			{
				count += mAllItem.itemCount;
			}
		}
		if (matchedBags.Count != 0)
		{
			matchedBags.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => a.itemNo - b.itemNo);
		}
		// Appended even when empty, so that row positions stay aligned.
		selectedAdditionalWeaponItems.Add(matchedBags);
		return count;
	}

	/// <summary>
	/// Builds two focus groups. The left group holds the bars, pager, shop and close buttons, and
	/// the right group holds the material panel, count input and upgrade buttons. Submitting on a
	/// bar enables the right group, and cancel there disables it again, returning control to the
	/// left.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.RECURSIVE, base.gameObject);
		m_FocusCom.onSubmitKeyAction = delegate(GameObject submitted)
		{
			if (submitted != null)
			{
				switch (submitted.name)
				{
				case "ItemBarBase":
					m_RightFocusCom.enabled = true;
					m_RightFocusCom.SelectReset();
					break;
				}
			}
		};
		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.RECURSIVE, base.gameObject);
		m_RightFocusCom.onCancelKeyAction = delegate
		{
			m_RightFocusCom.enabled = false;
		};
		m_RightFocusCom.enabled = false;
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ItemBarBase mItemBar in m_ItemBarList)
		{
			list.Add(mItemBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		if (m_ShopButtonLabel != null)
		{
			list.Add(m_ShopButtonLabel.transform.parent.gameObject);
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	private List<GameObject> GetRightFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_ItemMatPanel.transform.Find("DragCol").gameObject);
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		list.Add(m_CompEvoLabel.transform.parent.gameObject);
		return list;
	}

	private struct materialExtraction
	{
		public int originIndex;

		public ItemElement material;

		public materialExtraction(int _originIndex, ItemElement _material)
		{
			originIndex = _originIndex;
			material = _material;
		}
	}

	/// <summary>
	/// Snapshot handed to the manager's next screens. allItemList is the same list instance as
	/// m_AllItemList, not a copy; bonusItemList holds the chosen level-keeping items with their
	/// amounts.
	/// </summary>
	public struct EvolutionRecipeInfo
	{
		public InventoryListResponsePacket.Bag item;

		public ClientRecipesElement ele;

		public List<InventoryListResponsePacket.Bag> allItemList;

		public string nameLabel;

		public string paramLabel;

		public List<MinimumItemInfo> bonusItemList;

		public int type;

		public string attIconName;

		public int slotCap;

		public int slotCnt;

		public List<int> slotList;
	}
}
