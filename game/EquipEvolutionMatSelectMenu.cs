/*
 * Lists the owned weapons and clothing that can fill one material slot of an equipment recipe,
 * shows the details of the highlighted one, and walks through the recipe's remaining weapon or
 * non-accessory armor slots one screen at a time. Create loads the prefab. The manager setter and
 * SelectedAdditionalWeaponItems must be assigned before Init, because Init reads the manager's
 * item lists and the per-slot candidate lists. Init finds the next qualifying slot, filters and
 * sorts candidates, then rebuilds the bars and the focus. OK sends the pick to the manager and
 * either reruns Init for the next slot or hands the merged picks to the success-item or
 * confirmation menu.
 */
using UnityEngine;
using System.Collections.Generic;

// 装備進化素材選択メニュー
public class EquipEvolutionMatSelectMenu : UiPanelControl
{
		[SerializeField]
		private UILabel			m_LeftTitleLabel;
		[SerializeField]
		private UILabel			m_RightTitleLabel;
		[SerializeField]
		private ScrollBarPanel	m_ScrollBarPanel;
		[SerializeField]
		private UILabel			m_BackButtonLabel;
		[SerializeField]
		private UILabel			m_OKButtonLabel;
		[SerializeField]
		private UILabel			m_MsgLabel;
		[SerializeField]
		private ItemDescPanel	m_ItemDesc;
		[SerializeField]
		private DispItemBarBase m_DispItemBar;
		[SerializeField]
		private UILabel			m_LeftMessageLabel;

		/// <summary>
		/// Recipe whose createMaterialInfos are scanned for weapon and armor slots.
		/// </summary>
		private ClientRecipesElement						m_ClientRecipe;
		/// <summary>
		/// Item being upgraded; its unique number is excluded from every candidate list.
		/// </summary>
		private InventoryListResponsePacket.Bag				m_NowSelectItem;
		private List<InventoryListResponsePacket.Bag>		m_DispItemList;
		private List<ItemBarBase>							m_BarList;
		private ItemBarBase									m_NowSelectBar;
		private EquipEvolutionMenu.EvolutionRecipeInfo		m_EvoInfo;
		/// <summary>
		/// Decides where ClickOKButton goes once no slot is left.
		/// </summary>
		private bool										m_isHaveSuccessItem;
		private bool										m_isBackKey;
		private UIFocusableComponent						m_FocusCom;
		/// <summary>
		/// Index into createMaterialInfos of the slot on screen; Init and ClickOKButton both
		/// advance it.
		/// </summary>
		private int											m_material_index;
		/// <summary>
		/// Zero-based count of material screens shown so far; picks the title number and the entry
		/// of SelectedAdditionalWeaponItems used for matching.
		/// </summary>
		private int											m_select_index;
		private EquipEvolutionMenuManager					_manager;
		/// <summary>
		/// Unique numbers picked in this pass, filled only when IsWeaponMaterialDeplicate is set,
		/// and cleared in Awake and at the hand-off.
		/// </summary>
		List<long> selectedItemUniqueId = new List<long>();
		/// <summary>
		/// One list per select_index; a candidate qualifies when its itemNo equals an itemNo in
		/// that list.
		/// </summary>
		public List<List<InventoryListResponsePacket.Bag>> SelectedAdditionalWeaponItems { get; set; }
		public bool IsWeaponMaterialDeplicate { get; set; }
		public EquipEvolutionMenuManager manager { set { _manager = value; } }
		
		
		protected override void Awake()
		{
			base.Awake();

			m_DispItemList = new List<InventoryListResponsePacket.Bag>();

			// After the lists are created, the two button parents get a UiComponentControl
			// pointing at this panel, so their clicks arrive in OnChildClick by GameObject name.
			m_BarList = new List<ItemBarBase>();

			( ( m_BackButtonLabel ).transform.parent ).gameObject.AddComponent<UiComponentControl>().panelControll = this;
			( ( m_OKButtonLabel ).transform.parent ).gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_isBackKey = true;
			selectedItemUniqueId.Clear();
			SetText();
			// m_BarList is still empty here, so the first focus set holds only the buttons and
			// description parts; Init replaces it through SetParts.
			SetFocus();
		}
		
		
		/// <summary>
		/// テキストに任意の値を設定
		/// </summary>
		private void SetText() 
		{       
		        m_OKButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.EQUIP_EVOLUTION_MAT_SELECT_OK );
		        m_BackButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.COMMON_BACK ); //Back
		        m_MsgLabel.text			= StringTable.GetStringTable( StringTable.TableData.EQUIP_EVOLUTION_MAT_SELECT_MSG );
		        m_LeftMessageLabel.text	= StringTable.GetStringTable( StringTable.TableData.EQUIP_EVOLUTION_MAT_SELECT_LEFT_MSG );
		}

		
		
		public static EquipEvolutionMatSelectMenu Create()
		{
				EquipEvolutionMatSelectMenu ui_panel_control = ( CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH,
			                                                         "ui/EquipEvolutionMenu/EquipEvolutionMatSelectMenu" ) ).GetComponent<EquipEvolutionMatSelectMenu>();
				
				return ( ui_panel_control );
		}
		
		
		public void Init( EquipEvolutionMenu.EvolutionRecipeInfo evoInfo,
		                 bool isHaveSuccessItem,
		                 ClientRecipesElement ele,
		                 InventoryListResponsePacket.Bag nowSelectItem,
		                int material_index,
		                 int select_index)
		{
			m_select_index = select_index;
			// The title number is one-based, e.g. select_index 0 shows 1.
			m_LeftTitleLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.EQUIP_EVOLUTION_MAT_SELECT_TITLE ), select_index + 1);

			m_ClientRecipe = ele;
			m_NowSelectItem = nowSelectItem;
			m_EvoInfo = evoInfo;
			m_isHaveSuccessItem = isHaveSuccessItem;

			m_DispItemList.Clear ();

			m_material_index = material_index;
			// Skips entries missing from item data and those that are neither weapons nor
			// non-accessory armor, e.g. starting at 0 with [accessory, weapon] stops at 1.
			for (; m_material_index < m_ClientRecipe.createMaterialInfos.Length; m_material_index ++)
			{
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_ClientRecipe.createMaterialInfos[m_material_index].item_no );
				if ( itemElement == null ) continue;
				if ( itemElement.isWeapon || (itemElement.isArmor && !itemElement.isAccessory))
				{
					break;
				}
			}
			// With no qualifying slot left, Init returns with the list cleared and the old bars
			// untouched.
			if (m_material_index >= m_ClientRecipe.createMaterialInfos.Length)
			return;
			
			int material_item_no = ele.createMaterialInfos[m_material_index].item_no;
			int material_item_level = ele.createMaterialInfos[m_material_index].item_level;
			
			List<List<InventoryListResponsePacket.Bag>> dispItemList = _manager.ItemList;
			// Only the first two lists from the manager are scanned.
			for (int i = 0; i < 2; i++)
			{
			//You can add more than one mats for weapon evolution, thus this comparison is changed
				foreach (InventoryListResponsePacket.Bag item in dispItemList[i]) { 
					ItemElement mat_item = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo ); 
					// Items with a positive arousal_count or a nonzero monster_type are never
					// offered.
					if ( item.arousal_count.HasValue && item.arousal_count.Value > 0 || item.monster_type != 0) continue;
					for (int j = 0; j < SelectedAdditionalWeaponItems[select_index].Count; j++) {
						// Canot select duplicated weapons.
						if (IsWeaponMaterialDeplicate && selectedItemUniqueId.Count > 0 && selectedItemUniqueId.Contains(item.itemUniqueNo)) { 
							continue; 
						}
						// Kind 2 is checked against GetWeaponInfo and kind 3 against GetClothInfo;
						// items of any other kind are never listed.
						if ( mat_item.itemKind == (int)CommonItemKind.WEAPON ) 
						{
							// compare with mat_item id; compare just the weapon code but not also the rarity
							if ( ( SelectedAdditionalWeaponItems[select_index] [j].itemNo == item.itemNo ) &&
							     m_NowSelectItem.itemUniqueNo != item.itemUniqueNo) 
							{
								ItemInfoWeaponResponsePacket weaponInfo = _manager.GetWeaponInfo( item.itemUniqueNo );
								if ( weaponInfo == null ) continue;
								
								// The item must be upgraded at least to the recipe level, e.g.
								// item_level 3 accepts inUpgradeCount 3 or 5 and rejects 2.
								if ( material_item_level <= weaponInfo.inUpgradeCount )
								{
									m_DispItemList.Add( item );
									// break stops one item from being added once per matching
									// allowed entry.
									break;
								}
							}
						} 
						else if ( mat_item.itemKind == (int)CommonItemKind.CLOTH ) 
						{
							if ( ( SelectedAdditionalWeaponItems[select_index] [j].itemNo == item.itemNo ) &&
							     m_NowSelectItem.itemUniqueNo != item.itemUniqueNo) 
							{
								
								ItemInfoClothingResponsePacket clothingInfo = _manager.GetClothInfo( item.itemUniqueNo );
								if ( clothingInfo == null ) continue;
								if ( material_item_level <= clothingInfo.inUpgradeCount )
								{
									m_DispItemList.Add( item );
									break;
								}
							}
						}
					}
				}
			}
			if ( m_DispItemList.Count != 0 )
			{
				// Sorts by ascending itemNo so copies of the same item sit together; List.Sort
				// keeps no fixed order among equal numbers.
				m_DispItemList.Sort ((a, b) =>
				{
					return a.itemNo - b.itemNo;
				});
			}
			CreateBar();
			// The focus list is rebuilt after the bars exist, so the new bars can be reached by
			// direction keys.
			m_FocusCom.SetParts( GetFocusObjList(), true);
		}
		
		
		private void CreateBar()
		{
			// Bars from the previous slot are destroyed before one bar per entry of m_DispItemList
			// is created.
			m_ScrollBarPanel.AllBarDestroy();
			m_BarList.Clear();
			m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>( ( ItemBarBase bar, int idx )=>
		    {
		            bar.SetItem( m_DispItemList[idx] );
		            // The E mark shows on items the manager reports as equipped.
		            if ( _manager.CheckEquipItem( m_DispItemList[idx].itemUniqueNo ) )
		            	bar.Emark.enabled = true;
		            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_DispItemList[idx].itemNo );
		            if ( itemElement.itemKind == (int)CommonItemKind.WEAPON ) 
					{
							ItemInfoWeaponResponsePacket weaponInfo = _manager.GetWeaponInfo( m_DispItemList[idx].itemUniqueNo );
							bar.SetWeaponUniqueInfo( m_DispItemList[idx], weaponInfo );
					} 
					else if ( itemElement.itemKind == (int)CommonItemKind.CLOTH ) 
					{
							ItemInfoClothingResponsePacket clothInfo = _manager.GetClothInfo( m_DispItemList[idx].itemUniqueNo );
							bar.SetClothUniqueInfo( m_DispItemList[idx], clothInfo );
					}
		    },
		             ( List<ItemBarBase> list )=>
		     		{
		                     // The created bars replace m_BarList; the first of them is
		                     // preselected below.
		                     m_BarList = list;
		                       

		             },
		                     m_DispItemList.Count, 
		                     "ui/Common/ItemBarBase", this );
			
		    // Preselects the first bar, when there is one, so OK has an item even when the player
		    // does not click.
		    if ( m_BarList.Count == 0 ) return;
		    m_BarList[0].ChangeSelectColor();
		    
		    m_NowSelectBar = m_BarList[0];
		    SetItemInfo();
		}
		
		
		
		public override void OnChildClick( GameObject component )
		{
			switch (component.name) {
			// Dispatch is by GameObject name, so these strings must match the prefab's object
			// names.
			case "BackButton":      ClickBackButton();      break;
			case "OKButton":        ClickOKButton();        break;
			case "ItemBarBase":     ClickItemBar( component );       break;
			}
		}



		public override void OnBackKey()
		{	
			if( m_isBackKey ) ClickBackButton();
		}
		
		
		
		
		private void ClickBackButton()
		{
			_manager.ChangeMainMenu();
		}
		
		
		private void ClickOKButton()
		{
			// Records the pick for slot select_index; its unique number is kept so later screens
			// hide it when duplicates are not allowed.
			_manager.AddEquipMaterialItem( m_NowSelectBar.ItemInfo, m_select_index );
			if (IsWeaponMaterialDeplicate) {
					selectedItemUniqueId.Add(m_NowSelectBar.ItemInfo.itemUniqueNo);
			}
			// Steps past the slot just filled; finding another weapon or armor slot reuses this
			// panel through Init with the next select_index.
			m_material_index ++;
			for (; m_material_index < m_ClientRecipe.createMaterialInfos.Length; m_material_index++)
			{
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_ClientRecipe.createMaterialInfos[m_material_index].item_no );
				if ( itemElement == null ) continue;
				if ( itemElement.isWeapon || (itemElement.isArmor && !itemElement.isAccessory))
				{
					Init( m_EvoInfo, m_isHaveSuccessItem, m_ClientRecipe, m_NowSelectItem, m_material_index, m_select_index + 1);
					return;
				}
			}
			List<InventoryListResponsePacket.Bag> mat_items = null;
			// With several slot lists, their entries are merged without repeats, e.g. [A,B] and
			// [B,C] give [A,B,C]; otherwise only the current slot's list is passed on.
			if (SelectedAdditionalWeaponItems.Count > 1) {
				List<InventoryListResponsePacket.Bag> ret = new List<InventoryListResponsePacket.Bag>();
				for (int i = 0; i < SelectedAdditionalWeaponItems.Count; i++) {
					for (int j = 0; j < SelectedAdditionalWeaponItems[i].Count; j++) {
						if (ret.Contains(SelectedAdditionalWeaponItems[i][j]) == false) {
							ret.Add(SelectedAdditionalWeaponItems[i][j]);
						}
					}
				}
				mat_items = ret;
			} else {
				mat_items = SelectedAdditionalWeaponItems[m_select_index];
			}
			// Cleared before leaving so a later pass starts with no excluded items.
			selectedItemUniqueId.Clear();
			if(m_isHaveSuccessItem)	_manager.ChangeSuccessItemMenu( m_EvoInfo );
			else					_manager.ChangeMatEquipItemConfirmMenu( m_EvoInfo, false, mat_items );
		}
		
		
		
		private void ClickItemBar( GameObject selBar )
		{
			ItemBarBase bar = selBar.GetComponent<ItemBarBase>();
					
			// The previous bar is reset before the new one is highlighted, so exactly one bar stays
			// highlighted.
			m_NowSelectBar.ChangeNormalColor();
			bar.ChangeSelectColor();
					
			m_NowSelectBar = bar;
			SetItemInfo();
		}
		
		
		
		private void SetItemInfo()
		{
			// The description loads in a coroutine; its callback fills the right title with the
			// item's jpName, the display bar and the description text.
			StartCoroutine(ItemDescription.SetDescription( m_NowSelectBar.ItemInfo, 0, (ItemDescription.ItemDescInfo descInfo)=>
		    {
			            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_NowSelectBar.ItemInfo.itemNo );
			            
			            m_RightTitleLabel.text = itemElement.jpName;
			            
			            m_DispItemBar.SetItemDescInfo( descInfo, itemElement );
			           
			            m_ItemDesc.DescText = descInfo.desc;
		    } ));
		}
		
		
		private void SetFocus()
		{
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(),
			                                                    UIFocusableComponent.OperationMode.UP_DOWN_LEFT_RIGHT, this.gameObject );
		}
		
		
		private List<GameObject> GetFocusObjList()
		{
			// Focus order is the bars, then Back, then the description parts, then OK.
			List<GameObject> fucusObjList = new List<GameObject>();
			
			foreach ( ItemBarBase bar in m_BarList )
			{
				fucusObjList.Add( bar.gameObject );
			}
			fucusObjList.Add((m_BackButtonLabel.transform.parent).gameObject);
			
			fucusObjList.AddRange( m_ItemDesc.GetFocusObjList() );
			
			fucusObjList.Add((m_OKButtonLabel.transform.parent).gameObject);
			
			return( fucusObjList );
		}
}
