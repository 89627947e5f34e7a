/*
 * Shows the last confirmation step of an equipment evolution and sends the request. Init copies
 * the recipe info chosen earlier into fields, fills the preview bar, starts filling the material
 * bars, and builds one bonus-item bar per entry. The evolve button runs a coroutine that gathers
 * material unique numbers from the inventory list, puts the evolved item first, and calls the
 * creation API with or without bonus items. The response selects a success, fail or error screen.
 * Every outcome ends by reloading inventory and equipment and refreshing shortcuts and quest
 * targets, and m_isBackKey blocks the back key until Init has run and while a request is in
 * flight.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EquipEvolutionConfirmMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_Msglabel = null;
	[SerializeField]
	private UILabel m_EvolutionButtonLabel = null;
	[SerializeField]
	private UILabel m_CancelButtonLabel = null;
	[SerializeField]
	private EquipEvolutionDispBar m_DispBar = null;
	[SerializeField]
	private UILabel m_EvoLabel = null;
	[SerializeField]
	private UILabel m_MatLabel = null;
	[SerializeField]
	private DispItemBarBase[] m_MatDispBars = null;
	[SerializeField]
	private UILabel m_AuxiliaryItemLabel = null;
	[SerializeField]
	private BarListManager m_AuxiliaryItemList = null;
	private InventoryListResponsePacket.Bag m_SelectItem;
	private ClientRecipesElement m_ExecRecipie = null;
	private List<InventoryListResponsePacket.Bag> m_ItemList = null;
	/// <summary>
	/// This is the same list object as the info's bonusItemList, so the Add in Init also grows the
	/// caller's list.
	/// </summary>
	private List<MinimumItemInfo> m_UseBonusItemList = null;
	private EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;
	/// <summary>
	/// False until Init finishes and while ClickEvolutionButton is running, so the back key cannot
	/// leave mid-request.
	/// </summary>
	private bool m_isBackKey = false;

	public List<InventoryListResponsePacket.Bag> SelectedAdditionalWeaponItems { get; set; }

	/// <summary>
	/// Labels and focus are set once when the panel is created; the item data only arrives later
	/// through Init.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		SetText();
		SetFocus();
	}

	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1865);
		m_Msglabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1866);
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1842);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARAM_EXPLANATION);
		if(m_EvoLabel != null)
		{
			m_EvoLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1868);
		}
		if (m_MatLabel != null)
		{
			m_MatLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1867);
		}
		m_AuxiliaryItemLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATOR_1871);
	}

	/// <summary>
	/// When isUseSucessItem is true, the success item from the manager is appended to the bonus
	/// list before the bars are built, so it is also sent with the request.
	/// </summary>
	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo info, bool isUseSucessItem)
	{
		m_EvoInfo = info;
		m_UseBonusItemList = info.bonusItemList;
		m_SelectItem = info.item;
		m_ExecRecipie = info.ele;
		m_ItemList = info.allItemList;

		if(isUseSucessItem)
		{
			var bonus = EquipEvolutionMenuManager.Inst.GetUseSucesccItemInfo();
			m_UseBonusItemList.Add(bonus);
		}

		ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectItem.itemNo);
		m_DispBar.NameLabel.text = info.nameLabel;
		m_DispBar.CommonParts.SetInfoEx(info);
		m_DispBar.SetItemIcon(ie);
		m_DispBar.ParamLabel.text = info.paramLabel;

		// An empty icon name hides the element icon instead of showing a blank sprite.
		if (info.attIconName == string.Empty)
		{
			m_DispBar.ElementIcon.enabled = false;
		}
		else
		{
			m_DispBar.ElementIcon.enabled = true;
			m_DispBar.ElementIcon.spriteName = info.attIconName;
		}
		if (m_MatDispBars != null)
		{
			// The material bars fill in a coroutine, so Init returns before they are complete.
			StartCoroutine(SetMatBar());
		}

		// The count is read after the optional Add above, so two bonus entries plus the success
		// item give three bars.
		int useBonusitemCount = info.bonusItemList.Count;
		var metaData = new EquipEvolutionAuxiliaryItemBar.BarMetaData[0];
			
		if( useBonusitemCount == 0 )
		{
			metaData = new EquipEvolutionAuxiliaryItemBar.BarMetaData[1]; //使用個数が０のときもボーナスアイテム表示を行いたいために・・・
			// The placeholder entry has item number 0 and amount 0, so the list shows one empty
			// bar rather than none.
			metaData[0] = new EquipEvolutionAuxiliaryItemBar.BarMetaData( 0, 0 );
		}
		else
		{
			metaData = new EquipEvolutionAuxiliaryItemBar.BarMetaData[useBonusitemCount];

			for(int i=0;i<useBonusitemCount;i++)
			{
				MinimumItemInfo MinInfo = info.bonusItemList[i];
				metaData[i] = new EquipEvolutionAuxiliaryItemBar.BarMetaData( MinInfo.item_no, MinInfo.item_amount );
			}
		}

		m_AuxiliaryItemList.meta_datas = metaData;
		// The back key only works once the screen has been filled.
		m_isBackKey = true;
	}

	/// <summary>
	/// All bars are hidden first, so bars beyond the material count stay hidden. The loop stops at
	/// the shorter of MatEquipItem and m_MatDispBars; for example, 3 materials and 2 bars show 2.
	/// Each lookup is awaited before the next bar starts.
	/// </summary>
	IEnumerator SetMatBar()
	{
		foreach (var db in m_MatDispBars)
		{
			db.gameObject.SetActive(false);
		}
		for (int i=0;i < EquipEvolutionMenuManager.Inst.MatEquipItem.Length && i < m_MatDispBars.Length ;i++ )
		{
			m_MatDispBars[i].gameObject.SetActive(true);
			InventoryListResponsePacket.Bag item = EquipEvolutionMenuManager.Inst.MatEquipItem[i];
			var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

			CommonUtilBase.CreateConnectDialog();
			m_MatDispBars[i].SetItemInfo(ele);
			// Kind 2 goes through the weapon lookup and kind 3 through the cloth lookup. Any other
			// kind keeps only what SetItemInfo set.
			if (ele.itemKind == (int)CommonItemKind.WEAPON)
			{
				yield return CommonUtil.GetWeaponUniqueInfo(item, weaponInfo => {
					m_MatDispBars[i].NameLabel.text = weaponInfo.name;
					m_MatDispBars[i].ParamLabel.text = weaponInfo.param;
					m_MatDispBars[i].ElementIconPath = weaponInfo.ElementIconPath;
					m_MatDispBars[i].CommonParts.SetInfoEx(weaponInfo);
				});
			}
			else if (ele.itemKind == (int)CommonItemKind.CLOTH)
			{
				yield return CommonUtil.GetClothUniqueInfo(item, clothInfo => {
					m_MatDispBars[i].NameLabel.text = clothInfo.name;
					m_MatDispBars[i].ParamLabel.text = clothInfo.param;
					m_MatDispBars[i].ElementIconPath = clothInfo.ElementIconPath;
					m_MatDispBars[i].CommonParts.SetInfoEx(clothInfo);
				});
			}
		}
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	/// <summary>
	/// Dispatch is by GameObject name, so these strings must match the button objects in the scene.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "EvolutionButton":
				StartCoroutine(ClickEvolutionButton());
				break;

			case "CancelButton":
				ClickCancelButton();
				break;
		}
	}

	public override void OnBackKey()
	{
		if(m_isBackKey)
		{
			ClickCancelButton();
		}
	}

	private void ClickCancelButton()
	{
		EquipEvolutionMenuManager.Inst.ChangeMainMenu();
	}

	/// <summary>
	/// Walks the recipe materials from index 1 and collects the unique numbers of matching bag
	/// entries, summing their stack counts until need_count is reached. For example, a need of 5
	/// with stacks of 3 and 4 takes both, giving 7.
	/// </summary>
	private List<long> GetMatItemList()
	{
		List<long> retval = new List<long>();
		for(int i=1; i<m_ExecRecipie.createMaterialInfos.Length; i++)
		{
			int matCount = 0;
			foreach(var item in m_ItemList)
			{
				if(matCount >= m_ExecRecipie.createMaterialInfos[i].need_count)
				{
					break;
				}
				if(item.itemNo == m_ExecRecipie.createMaterialInfos[i].item_no)
				{
					matCount += item.itemCount;
					retval.Add(item.itemUniqueNo);
				}
			}
		}
		return retval;
	}

	///<summary>
	/// 素材アイテムリストを返す
	///</summary>
	private IEnumerator GetMatItemList(Action<List<long>, List<int>> dst)
	{
		// A coroutine cannot return a value, so the results go through dst: retval holds material
		// unique numbers without duplicates, and rewriteItems holds distinct item numbers. There
		// are no waits inside, so both lists are set once the caller's yield returns.
		List<long> retval = new List<long>();
		List<int> rewriteItems = new List<int>();
		CommonUtilBase.CreateConnectDialog();
		ItemData itemdata = GlobalResources.GLOBAL_RESOURCES.itemData;
		// count indexes MatEquipItem across all recipe entries and is not reset per entry, so each
		// matching equipment material uses the next chosen equipment in order.
		int count = 0;
		for (int i = 1; i < m_ExecRecipie.createMaterialInfos.Length; i++)
		{
			int matCount = 0;
			var item = itemdata.find(m_ExecRecipie.createMaterialInfos[i].item_no);

			foreach (var bag in m_ItemList)
			{
				if (matCount >= m_ExecRecipie.createMaterialInfos[i].need_count)
				{
					break;
				}
				// The branch depends on the material's definition, not on the bag entry. Equipment
				// is matched against the chosen MatEquipItem, while other materials are matched by
				// recipe item number.
				if (item.isArmor || item.isWeapon)
				{
					//同じアイテムのみ素材データに渡す
					if (!bag.locked && m_SelectItem.itemUniqueNo != bag.itemUniqueNo && bag.itemNo == EquipEvolutionMenuManager.Inst.MatEquipItem[count].itemNo)
					{
						// Each equipment piece counts as one, regardless of its itemCount.
						matCount++;
						if (!retval.Contains(EquipEvolutionMenuManager.Inst.MatEquipItem[count].itemUniqueNo))
						{
							retval.Add(EquipEvolutionMenuManager.Inst.MatEquipItem[count].itemUniqueNo);
						}
						if (!rewriteItems.Contains(EquipEvolutionMenuManager.Inst.MatEquipItem[count].itemNo))
						{
							rewriteItems.Add(EquipEvolutionMenuManager.Inst.MatEquipItem[count].itemNo);
						}
						count++;
					}
				}
				else if (bag.itemNo == m_ExecRecipie.createMaterialInfos[i].item_no && !bag.locked && m_SelectItem.itemUniqueNo != bag.itemUniqueNo)
				{
					// Stackable materials add their whole stack count. As in the other overload,
					// locked entries and the item being evolved are skipped.
					matCount += bag.itemCount;
					if (!retval.Contains(bag.itemUniqueNo))
					{
						retval.Add(bag.itemUniqueNo);
					}
					if (!rewriteItems.Contains(bag.itemNo))
					{
						rewriteItems.Add(bag.itemNo);
					}
				}
			}
		}
		dst(retval, rewriteItems);
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	private IEnumerator ClickEvolutionButton()
	{
		// This disables the back key for the whole request, and the last line turns it back on.
		m_isBackKey = false;
		CommonUtilBase.CreateConnectDialog();
		List<long> matList = null;
		List<int> rewriteItems = null;
		yield return GetMatItemList((materials, rewrites) =>
		{
			matList = materials;
			rewriteItems = rewrites;
		});
		
		// The evolved item's unique number goes at index 0, ahead of all materials.
		matList.Insert(0, m_SelectItem.itemUniqueNo);

		CreationResponsePacket resPacket = null;
		// An empty bonus list uses the API overload that takes no bonus items.
		if (m_UseBonusItemList.Count == 0)
		{
			yield return CommonApi.CreationStart(response => resPacket = response, CreatinRequest.CreationMode.EVOLUTION, m_ExecRecipie.recipe_no, matList.ToArray(), rewriteItems.ToArray());
		}
		else
		{
			yield return CommonApi.CreationStart(response => resPacket = response, CreatinRequest.CreationMode.EVOLUTION, m_ExecRecipie.recipe_no, matList.ToArray(), m_UseBonusItemList.ToArray(), rewriteItems.ToArray());
		}

		// The connect dialog is removed before any result screen or error window appears.
		CommonUtilBase.DeleteConnectDialog();
		if (resPacket.result == ServerApiResult.RESULT_SUCCESS)
		{
			// A successful result with item_no 0 still leads to the fail screen. Only a non-zero
			// item_no counts as an evolution.
			if (resPacket.item_no != 0)
			{
				// eleNo is the first value of a constant-table entry. The amounts of all bonus
				// entries with that item number are summed; for example, amounts 1 and 2 give 3
				// for the success menu.
				var eleNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EVOLUTIONLEVEL_SAVE_ITEM).value[0]);
				int useItemCount = 0;
				foreach (var bonusItem in m_UseBonusItemList)
				{
					if(bonusItem.item_no == eleNo)
					{
						useItemCount += bonusItem.item_amount;
					}
				}

				EquipEvolutionMenuManager.Inst.ChangeResultSuccessMenu(m_ExecRecipie, useItemCount, m_EvoInfo , resPacket);
			}
			else
			{
				EquipEvolutionMenuManager.Inst.ChangeResultFailMenu();
			}
		}
		else
		{
			//各種エラー
			var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			// The default title and message apply to any result that is not one of the three cases
			// below.
			var okw = okWindow.AddComponent<OKWindow>();
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.AVATOR_10));
			var title = StringTable.GetStringTable(StringTable.TableData.AVATOR_2459);
			var message = StringTable.GetStringTable(StringTable.TableData.AVATOR_2458);
			switch (resPacket.result)
			{
				case ServerApiResult.RESULT_ERROR_RECIPE_OUTOFAGID:
					title = StringTable.GetStringTable(StringTable.TableData.AVATOR_1876);
					message = StringTable.GetStringTable(StringTable.TableData.AVATOR_1874);
					break;
				case ServerApiResult.RESULT_ERROR_RECIPE_OUTOFAGLIMIT:
					title = StringTable.GetStringTable(StringTable.TableData.AVATOR_1876);
					message = StringTable.GetStringTable(StringTable.TableData.AVATOR_1858);
					break;
				case ServerApiResult.RESULT_ERROR_EVOLUTION_ITEM_EX:
					title = StringTable.GetStringTable(StringTable.TableData.AVATOR_1876);
					message = StringTable.GetStringTable(StringTable.TableData.AVATOR_1880);
					break;
			}
			okw.SetText(title, message);
			okw.SetModal();
			// This waits one frame at a time until the window deactivates itself, then destroys
			// it.
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			GameObject.DestroyImmediate(okWindow);
		}
		// This is reached after success, failure and error alike, so inventory and equipment are
		// always reloaded after a request.
		InventoryListResponsePacket.Bag[] bags = null;
		yield return CommonApi.GetInventoryItemListStart(inventory => bags = inventory.inBag);

		EquipListResponsePacket equip = null;

		yield return CommonUtil.GetEquipList(list => {
			equip = list;
		});

		//アイテムと装備品のアイテムデータをアップデート
		ShortCutManager.m_inst.AllItemUpdate(bags, equip);
		//進化時に武器/防具のレベルが上がっていた場合、ショートカットの抵触判定をする
		CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(bags, equip));
		// The shortcut check and the quest update run as separate coroutines and are not awaited.
		CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(equip, bags));

		m_isBackKey = true;
	}

	/// <summary>
	/// The focusable objects are the buttons that own the labels, with evolve before cancel.
	/// </summary>
	private void SetFocus()
	{
		var objList = new List<GameObject>();
		objList.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		objList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.AROUND, this.gameObject);
	}
}
