/*
 * Lists the player's bag or storage items so they can be picked for guild points, sorting them
 * into category lists and showing them ten to a page. Init fetches the equip list and then the
 * inventory. It totals the weight, drops equipped, locked and zero-value items, and files the rest
 * into per-category lists. It waits for the per-item weapon and armour detail before building any
 * bars. CreateExec builds the bars for the current category and page. Page buttons, category bars
 * and the bag/storage switch all rebuild through it. Focus navigation is refreshed each time the
 * bars change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildPointGetBag : UiPanelControl
{
	readonly string SELECT_METHOD_NAME = "SelectExec";
	readonly string EVENT_METHOD_NAME = "CategorySort";
	readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 0f, -1f);
	readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 500, 400);

	/// <summary>
	/// Bars per page; CreateExec and the page-count maths both depend on it.
	/// </summary>
	readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// Page numbers are 1-based and m_PageMax is never below 1 once CreateExec has run.
	/// </summary>
	int m_PageMax = 1;
	int m_NumPage = 1;

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_CategoryButtonLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	UILabel m_WeightLabel;
	[SerializeField]
	UILabel m_CategoryTextLabel;
	[SerializeField]
	UILabel m_PageLabel;
	[SerializeField]
	UILabel m_BagNameLabel;
	[SerializeField]
	UILabel m_BagButtonLabel;
	[SerializeField]
	InputCheck m_PageInput;

	[SerializeField]
	UIGrid m_BarGrid;
	[SerializeField]
	UIDraggablePanel m_DraggablePanel;
	List<ItemInfoBar> m_BarList;
	GameObject m_BarPrefab;
	/// <summary>
	/// Seven lists, one per category name: index 0 holds every item that passed Init's filters, and
	/// the others hold one item kind each as filed by Init's switch.
	/// </summary>
	List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;
	/// <summary>
	/// The equipped weapons (index 2) and armour (index 3) that Init keeps out of m_ItemInfoList,
	/// with their detail fetched, for the detail window's comparison with what is worn.
	/// </summary>
	List<List<InventoryListResponsePacket.Bag>> m_EquipItemList;
	[SerializeField]
	UIGrid m_CategoryGrid;
	[SerializeField]
	TweenScale m_TweenScale;
	[SerializeField]
	BoxCollider m_FullCollider;
	ItemBagUIManager.ItemCategory m_CategoryIndex;
	CategoryBar[] m_CategoryBarArray;

	private string[] m_CategoryNames = new string[7]
	{
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem0 ),
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem1 ),
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem2 ),
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem3 ),
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem4 ),
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem5 ),
		StringTable.GetStringTable( StringTable.TableData.BagCategoryItem6 )
	};
	SpringPosition m_SpringPos;
	/// <summary>
	/// Null means nothing is selected; CreateExec then auto-selects the first bar it builds.
	/// </summary>
	Nullable<InventoryListResponsePacket.Bag> m_SelectBag;
	/// <summary>
	/// Keyed by item unique number and filled asynchronously by Init; CreateExec indexes it
	/// directly, so every weapon bar needs its entry first.
	/// </summary>
	CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
	CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
	EquipListResponsePacket m_EQListPacket;

	Action<GuildManager.Result> m_Result;

	GuildPointGetDetail m_GuildPointGetDetail;

	InventoryType m_InventoryType;
	UIFocusableComponent m_MainFocus;
	UIFocusableComponent m_CatFocus;

	public UIFocusableComponent FocusCom { get { return m_MainFocus; } }
	public bool isBagInventory { get { return m_InventoryType == InventoryType.Bag; } }
	public bool isGarageInventory { get { return m_InventoryType == InventoryType.Garage; } }

	/// <summary>
	/// Plain indexer lookups into the dictionaries Init fills; ids come from items already in the
	/// weapon or armour lists.
	/// </summary>
	public CommonUtilBase.WeaponUniqueInfos GetWeaponUniqueInfo( long id ) { return m_WeaponUniqueInfoList[id]; }
	public CommonUtilBase.ClothUniqueInfos GetClothUniqueInfo( long id ) { return m_ClothUniqueInfoList[id]; }

	/// <summary>
	/// Scans the equipped weapons for the first item whose unique number appears anywhere in the
	/// equip list, returning null when none does.
	/// </summary>
	public Nullable<InventoryListResponsePacket.Bag> GetEquipWeaponInfo()
	{
		foreach( var item in m_EquipItemList[ 2 ] )
		{
			if( IsWeaponEquip( item.itemUniqueNo ) )
			{
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// The equip list is indexed by the site's enum value, so the slot for that site is compared
	/// against each equipped armour.
	/// </summary>
	public Nullable<InventoryListResponsePacket.Bag> GetEquipArmorInfo( EquipSite site )
	{
		foreach( var item in m_EquipItemList[ 3 ] )
		{
			if( m_EQListPacket.inEquipItemList[ ( int )site ] == item.itemUniqueNo )
			{
				return item;
			}
		}
		return null;
	}
	public bool IsWeaponEquip( long uid )
	{
		return Array.FindIndex
		(
			m_EQListPacket.inEquipItemList,
			( long id ) => { return uid == id; }
		) >= 0;
	}

	/// <summary>
	/// Instantiates the window prefab under the 2D UI root and stores the callback that close and
	/// back later invoke with Result.Back.
	/// </summary>
	public static GuildPointGetBag Create( Action<GuildManager.Result> res )
	{
		GuildPointGetBag window = CommonApiBase.CreateUi
		(
			"UI Root (2D)",
			"ui/GuildWindow/GuildPointGetBagWindow"
		).GetComponent<GuildPointGetBag>();
		window.m_Result = res;
		return window;
	}

	/// <summary>
	/// The bar list must exist before SetFocus, because SetFocus builds the focus list from it; the
	/// category bar array is still all null here and is only filled in Start.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_BarList	= new List<ItemInfoBar>();
		m_BarPrefab	= ( GameObject )Resources.Load( "ui/GuildWindow/GuildItemBar" );

		m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		m_EquipItemList = new List<List<InventoryListResponsePacket.Bag>>();
		for(int i = 0; i < m_CategoryNames.Length; ++i)
		{
			m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
			m_EquipItemList.Add(new List<InventoryListResponsePacket.Bag>());
		}
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];

		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		// Sized to the full UI root so that, once enabled while the category list is open, it
		// covers the whole screen.
		m_FullCollider.size = new Vector3( GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f );
		m_FullCollider.enabled = false;

		// The detail window is a separate object, so closing this window must destroy it
		// explicitly.
		m_GuildPointGetDetail = GuildPointGetDetail.Create( this );

		m_TitleLabel.text			= StringTable.GetStringTable( StringTable.TableData.GuildPointGetWindowTitle );
		m_CategoryButtonLabel.text	= m_CategoryNames[ 0 ];
		m_CloseButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.BackWindow );
		m_CategoryTextLabel.text	= StringTable.GetStringTable( StringTable.TableData.BagCategoryText );
		m_BagNameLabel.text			= StringTable.GetStringTable( StringTable.TableData.BagType_Bag );
		m_BagButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.BagSwitchToBag );

		m_InventoryType = InventoryType.Bag;

		SetFocus();
		UIFocusManager.RequestFocus( m_MainFocus );
	}

	// Use this for initialization
	IEnumerator Start()
	{
		// Runs after Awake, so m_CatFocus already exists when CategoryBarCreate hands it the new
		// bars.
		CategoryBarCreate();
		m_TweenScale.enabled = false;
		m_TweenScale.Reset( false );
		m_FullCollider.enabled = false;
		yield return Init();
		CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, false );
	}

	void AllListClear()
	{
		for( int i = 0; i < m_CategoryNames.Length; ++i )
		{
			m_ItemInfoList[ i ].Clear();
			m_EquipItemList[ i ].Clear();
		}

		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// Coroutine that rebuilds everything for the current inventory type; it is rerun whenever the
	/// bag/storage switch is pressed.
	/// </summary>
	public IEnumerator Init()
	{
		int weight = 0;

		// 前回選択データを消去
		m_SelectBag = null;

        // Clearing the unique-info dictionaries matters: the wait loop below compares their counts
        // with the weapon and armour list sizes.
        AllListClear();

        DraggablePanelReset();

		CommonUtilBase.CreateConnectDialog();

		// The equip list must arrive before the inventory is filtered, because the filter checks
		// every item against it.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>
		(
			( equipList ) => { m_EQListPacket = equipList; },
			new EquipListRequestPacket()
		);

		if( m_InventoryType == InventoryType.Bag )
		{
			m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.BagSwitchToBag );

			yield return CommonApi.GetInventoryItemListStart
			(
				( inventory ) =>
				{
					m_ItemInfoList[ 0 ].AddRange( inventory.inBag );
				}
			);
		}
		else
		{
			m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.BagSwitchToGarage );

			yield return CommonApi.ListupGarageStart
			(
				( bags, count ) =>
				{
					m_ItemInfoList[ 0 ].AddRange( bags );
				}
			);
		}

		// Weight is added before any removal, so equipped, locked and worthless items still count
		// toward the carried total.
		for( int i = 0; i < m_ItemInfoList[ 0 ].Count; ++i )
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_ItemInfoList[ 0 ][ i ].itemNo );

			weight += element.weight*m_ItemInfoList[ 0 ][ i ].itemCount;

			// 装備中武器削除
			if( element.itemKind == (int)CommonItemKind.WEAPON || element.itemKind == (int)CommonItemKind.CLOTH )
			{
				if
				(
					Array.FindIndex
					(
						m_EQListPacket.inEquipItemList,
						( long id ) => { return m_ItemInfoList[ 0 ][ i ].itemUniqueNo == id; }
					) >= 0
				)
				{
					// Kept aside with its detail, which the wait loop below counts as well.
					m_EquipItemList[ element.itemKind ].Add( m_ItemInfoList[ 0 ][ i ] );
					if( element.itemKind == (int)CommonItemKind.WEAPON )
					{
						StartCoroutine( CommonUtil.GetWeaponUniqueInfo( m_ItemInfoList[ 0 ][ i ], ( CommonUtilBase.WeaponUniqueInfos weapon ) => { m_WeaponUniqueInfoList.Add( weapon.wepPacket.inUniqueNo, weapon ); } ) );
					}
					else
					{
						StartCoroutine( CommonUtil.GetClothUniqueInfo( m_ItemInfoList[ 0 ][ i ], ( CommonUtilBase.ClothUniqueInfos cloth ) => { m_ClothUniqueInfoList.Add( cloth.clothPacket.inUniqueNo, cloth ); } ) );
					}
					// Removing shifts the next item into slot i, so i is stepped back to avoid
					// skipping it.
					m_ItemInfoList[ 0 ].Remove( m_ItemInfoList[ 0 ][ i ] );
					i--;
					continue;
				}
			}
			else if( element.itemKind == 6 || element.itemKind == 7 )
			{
				if
				(
					Array.FindIndex
					(
						m_EQListPacket.avatarItemList,
						( long id ) => { return m_ItemInfoList[ 0 ][ i ].itemUniqueNo == id; }
					) >= 0
				)
				{
					m_ItemInfoList[ 0 ].Remove( m_ItemInfoList[ 0 ][ i ] );
					i--;
					continue;
				}
			}

			// ロックされている物を除去
			if( m_ItemInfoList[ 0 ][ i ].locked || element.paymentValue <= 0 )
			{
				m_ItemInfoList[ 0 ].Remove( m_ItemInfoList[ 0 ][ i ] );
				i--;
				continue;
			}

			// Items of kinds not matched below stay only in the all list at index 0.
			switch( element.itemKind )
			{
			// 武器
			case 2:
				m_ItemInfoList[ 2 ].Add( m_ItemInfoList[ 0 ][ i ] );
				// Each weapon starts its own detail fetch; the callback adds exactly one
				// dictionary entry, which the wait loop below counts.
				StartCoroutine
				(
					CommonUtil.GetWeaponUniqueInfo
					(
						m_ItemInfoList[ 0 ][ i ],
						( CommonUtilBase.WeaponUniqueInfos weapon ) =>
						{
							m_WeaponUniqueInfoList.Add( weapon.wepPacket.inUniqueNo, weapon );
						}
					)
				);
				break;
			// 防具
			case 3:
				m_ItemInfoList[ 3 ].Add( m_ItemInfoList[ 0 ][ i ] );
				StartCoroutine
				(
					CommonUtil.GetClothUniqueInfo
					(
						m_ItemInfoList[ 0 ][ i ],
						( CommonUtilBase.ClothUniqueInfos cloth ) =>
						{
							m_ClothUniqueInfoList.Add( cloth.clothPacket.inUniqueNo, cloth );
						}
					)
				);
				break;
			// 消耗品
			case 1:
				m_ItemInfoList[ 1 ].Add( m_ItemInfoList[ 0 ][ i ] );
				break;
			// 弾丸
			case 4:
				m_ItemInfoList[ 6 ].Add( m_ItemInfoList[ 0 ][ i ] );
				break;
			// アバターヘッド
			case 6:
				m_ItemInfoList[ 4 ].Add( m_ItemInfoList[ 0 ][ i ] );
				break;
			// アバター装備
			case 7:
				m_ItemInfoList[ 5 ].Add( m_ItemInfoList[ 0 ][ i ] );
				break;
			default:
				break;
			}
		}

		m_WeightLabel.GetComponent<UILabel>().text = weight + "/" + PlayerController.inst.playerStatus.maxWeight;

		// Waits frame by frame until one detail entry exists for every weapon and armour item, listed
		// or equipped, so CreateExec's and the detail window's direct dictionary lookups find their keys.
		int waitAllNum = m_ItemInfoList[ 2 ].Count + m_ItemInfoList[ 3 ].Count + m_EquipItemList[ 2 ].Count + m_EquipItemList[ 3 ].Count;
		while( waitAllNum != m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count )
		{
			yield return null;
		}

		m_CategoryIndex = ItemBagUIManager.ItemCategory.All;
		m_CategoryButtonLabel.text = m_CategoryNames[ 0 ];
		// A fresh load always returns to the first category, whatever was chosen before.
		CreateExec( m_ItemInfoList[ ( int )m_CategoryIndex ] );

		CommonUtilBase.DeleteConnectDialog();

		m_MainFocus.SetParts(GetFocusObjList(), true);
		UIFocusManager.RequestFocus(m_MainFocus);
	}

	/// <summary>
	/// Rebuilds the bars for one page of the given list and clamps the current page into range.
	/// Example: 23 items gives 23/10 = 2.3, truncated to 2, and the remainder 3 bumps it to 3
	/// pages. With 0 items the count is raised to 1.
	/// </summary>
	void CreateExec( List<InventoryListResponsePacket.Bag> items )
	{
		DeleteBar();

		// MAX ページ数を更新
		m_PageMax = ( int )( items.Count / ( float )MAX_BAR_COUNT );
		if( items.Count % ( float )MAX_BAR_COUNT > 0 ) { m_PageMax++; }
		if( m_PageMax == 0 ) { m_PageMax++; }

		if( m_NumPage > m_PageMax )
		{
			m_NumPage = m_PageMax;
		}

		PageLabelUpdate();

		// An empty list gets a single bar in its off state and the detail window is hidden, so the
		// grid is never blank.
		if( items.Count <= 0 )
		{
			GameObject preBar = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			ItemInfoBar itemInfoBar = preBar.GetComponent<ItemInfoBar>();
			itemInfoBar.SetOffMode();

			m_BarList.Add( itemInfoBar );
			m_BarGrid.Reposition();

			m_GuildPointGetDetail.gameObject.SetActive(false);

			return;
		}

		if( !m_GuildPointGetDetail.gameObject.activeInHierarchy )
		{
			m_GuildPointGetDetail.gameObject.SetActive( true );
		}
		// Example: page 3 of 23 items gives start 20 and barCount 3, so the bars are built for items 20
		// to 22.
		int start = ( m_NumPage - 1 )*MAX_BAR_COUNT;
		int barCount = items.Count - start;
		if( barCount > MAX_BAR_COUNT ) { barCount = MAX_BAR_COUNT; }

		for( int i = start; i < start + barCount; ++i )
		{

			GameObject prefab = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			if( prefab != null )
			{
				// バーのイベント処理
				UIDragPanelContents contents = prefab.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = m_DraggablePanel;

				ItemInfoBar itemInfoBar				= prefab.GetComponent<ItemInfoBar>();
				ItemElement element					= GlobalResources.GLOBAL_RESOURCES.itemData.find( items[ i ].itemNo );
				itemInfoBar.WindowHalfSize			= 200f;
				itemInfoBar.SetBag					( items[ i ] );
				itemInfoBar.SetEventReceiver		( this.gameObject, SELECT_METHOD_NAME );

				if( element.itemKind == (int)CommonItemKind.WEAPON || element.itemKind == (int)CommonItemKind.CLOTH ) // 武器、防具
				{
					bool isEquip = Array.FindIndex
					(
						m_EQListPacket.inEquipItemList,
						( long id ) => { return items[ i ].itemUniqueNo == id; }
					) >= 0;
					itemInfoBar.SetEquipMark( isEquip, "E", new Color32( 0xff, 0x00, 0x00, 0xff ), new Color32( 0x00, 0x00, 0x00, 0xff ) );

					if( element.itemKind == (int)CommonItemKind.WEAPON )
					{
						// The key is known to exist because Init waited for every weapon and
						// armour entry before calling this.
						itemInfoBar.SetWeaponInfo( m_WeaponUniqueInfoList[ items[ i ].itemUniqueNo ] );
					}
					else
					{
						itemInfoBar.SetArmorInfo( m_ClothUniqueInfoList[ items[ i ].itemUniqueNo ] );
					}
				}
				else if( element.itemKind == 6 || element.itemKind == 7 ) // アバター
				{
					itemInfoBar.SetLabel( element.JpNameWithColor, string.Empty );
					bool isEquip = Array.FindIndex
					(
						m_EQListPacket.avatarItemList,
						( long id ) => { return items[ i ].itemUniqueNo == id; }
					) >= 0;
					itemInfoBar.SetEquipMark( isEquip, "E", new Color32( 0xff, 0x00, 0x00, 0xff ), new Color32( 0x00, 0x00, 0x00, 0xff ) );
				}
				else if( element.itemKind == 1 && element.isShortCut > 0 ) // ショートカット可能アイテム
				{
					bool isEquip = ShortCutManager.m_inst.myCharaShortcut.IsShortCut( items[ i ].itemUniqueNo );
					itemInfoBar.SetLabel( element.JpNameWithColor, string.Empty );
					itemInfoBar.SetEquipMark( isEquip, "S", new Color32( 0x00, 0xC8, 0xFF, 0xff ), new Color32( 0x00, 0x00, 0xff, 0xff ) );
				}
				else
				{
					itemInfoBar.SetLabel( element.JpNameWithColor, string.Empty );
					itemInfoBar.SetEquipMark( false, string.Empty, Color.white, Color.white );
				}

				m_BarList.Add( itemInfoBar );

				// The first bar built while nothing is selected becomes the selection; after that
				// m_SelectBag is set, so later bars skip this.
				if( m_SelectBag == null )
				{
					SelectExec( items[ i ] );
				}
			}
		}

		m_BarGrid.Reposition();
		// The focus parts are rebuilt because the bar objects were just replaced.
		m_MainFocus.SetParts(GetFocusObjList(), false);
	}

	void DeleteBar()
	{
		if( m_BarList != null )
		{
			for( int i = 0; i < m_BarList.Count; ++i )
			{
				// Immediate destruction keeps the old bars out of the grid before Reposition runs
				// on the new ones.
				DestroyImmediate( m_BarList[ i ].gameObject );
			}

			m_BarList.Clear();
		}
	}

	/// <summary>
	/// Stores the choice, shows it in the detail window, and lets each bar recolour itself by
	/// comparing its item with the chosen unique number.
	/// </summary>
	void SelectExec( InventoryListResponsePacket.Bag bag )
	{
		// 選択中のbagを保存
		m_SelectBag = bag;

		m_GuildPointGetDetail.SetInfo(bag);

		// 選択バーの色変更
		foreach( var bar in m_BarList )
		{
			bar.BackColorCheck( bag.itemUniqueNo );
		}
	}

	/// <summary>
	/// Wraps around at the ends: page 0 goes to the last page and a page past the last goes to page
	/// 1. It does nothing when there is only one page.
	/// </summary>
	void PageUpdate( int in_page )
	{
		if( m_PageMax <= 1 ) { return; }

		if( m_SpringPos == null )
		{
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}
		if( m_SpringPos != null )
		{
			// The panel's spring is stopped so it cannot pull the panel away from the position
			// reset below.
			m_SpringPos.enabled = false;
		}

		int select = in_page;
		if( select < 1 )
		{
			select = m_PageMax;
		}
		else if( select > m_PageMax )
		{
			select = 1;
		}

		m_NumPage = select;

		DraggablePanelReset();

		// Clearing the selection makes CreateExec auto-select the first bar of the new page.
		m_SelectBag = null;

		CreateExec( m_ItemInfoList[ (int)m_CategoryIndex ] );
	}

	void PageLabelUpdate()
	{
		m_PageLabel.text = StringTable.GetStringTable( StringTable.TableData.BagPageNumber ) + m_NumPage + "/" + m_PageMax;
		m_PageInput.text = m_NumPage.ToString();
	}

	/// <summary>
	/// Restores the scroll panel's position and clip range so a rebuilt list starts at the top.
	/// </summary>
	public void DraggablePanelReset()
	{
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	/// <summary>
	/// Builds one category bar per category name, numbered by index; CategorySort later uses that
	/// number directly as the item-list index.
	/// </summary>
	public void CategoryBarCreate()
	{
		GameObject preObj = ( GameObject )Resources.Load( "ui/ItemBag/CategoryBar" );
		for( int i = 0; i < m_CategoryBarArray.Length; ++i )
		{
			m_CategoryBarArray[ i ]					= CommonApiBase.CreatePreUI( preObj, m_CategoryGrid.transform ).GetComponent<CategoryBar>();
			m_CategoryBarArray[ i ].CategoryNo		= i;
			m_CategoryBarArray[ i ].CategoryName	= m_CategoryNames[ i ];
			m_CategoryBarArray[ i ].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[ i ].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[ i ].transform.localScale = Vector3.one;
			m_CategoryBarArray[ i ].eventReceiver	= gameObject;
			m_CategoryBarArray[ i ].callWhenSelected= EVENT_METHOD_NAME;
		}

		m_CategoryGrid.Reposition();

		// Now that the bars exist, the category focus gets its parts; at Awake it had none.
		m_CatFocus.SetParts(GetCatFocusObjList(), true);
	}

	// CategoryBarから呼ばれる処理
	void CategorySort( CategoryBar bar )
	{
		m_CategoryButtonLabel.text = bar.CategoryName;
		m_CategoryIndex = ( ItemBagUIManager.ItemCategory )bar.CategoryNo;

		CategoryOpen();

		if( m_SpringPos == null )
		{
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}
		if( m_SpringPos != null )
		{
			m_SpringPos.enabled = false;
		}

		DraggablePanelReset();

		m_SelectBag = null;
		m_NumPage = 1;
		CreateExec( m_ItemInfoList[ ( int )m_CategoryIndex ] );
	}

	/// <summary>
	/// Acts as a toggle, not only an open: each call flips the tween and the full-screen collider,
	/// and category focus is enabled or removed to follow the collider.
	/// </summary>
	public void CategoryOpen()
	{
		CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, true );

		m_TweenScale.Toggle();
		
		if( !m_FullCollider.enabled )
		{
			m_FullCollider.enabled = true;
		}
		else
		{
			m_FullCollider.enabled = false;
		}

		m_CatFocus.enabled = m_FullCollider.enabled;

		if( m_CatFocus.enabled )
		{
			UIFocusManager.RequestFocus(m_CatFocus);
		}
		else
		{
			UIFocusManager.RemoveFocus(m_CatFocus);
		}
	}

	/// <summary>
	/// Tween-end handler: once the collider is off, meaning the list has closed, the category bars
	/// are hidden.
	/// </summary>
	public void CategotyTweenEnd()
	{
		if( !m_FullCollider.enabled )
		{
			foreach( var item in m_CategoryBarArray )
			{
				CommonUtilBase.SetActiveRecursively( item.gameObject, false );
			}
		}
	}

	/// <summary>
	/// Dispatches on the clicked child's object name, so these strings must match the names in the
	/// window prefab.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		switch( component.name )
		{
		case "CloseButton":
			// The callback runs before either object is destroyed.
			m_Result(GuildManager.Result.Back);
			DestroyImmediate(m_GuildPointGetDetail.gameObject);
			DestroyImmediate(this.gameObject);
			break;
		case "CategoryButton":	// カテゴリ選択
			CategoryOpen();
			break;

		// ページ送りボタン
		case "LeftPageButton":
			PageUpdate( m_NumPage -1 );
			break;
		case "RightPageButton":
			PageUpdate( m_NumPage + 1 );
			break;

		// カテゴリバー閉じる
		case "Collider":
			CategoryOpen();
			break;

		// バック・ガレージ切り替え
		case "BagButton":
			// Switching inventory first closes the category list and resets its tween, then
			// reloads everything through Init for the other inventory.
			m_InventoryType = ( m_InventoryType == InventoryType.Bag ? InventoryType.Garage : InventoryType.Bag );
			m_TweenScale.enabled = false;
			m_TweenScale.Reset( false );
			m_FullCollider.enabled = false;
			CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, false );
			StartCoroutine( Init() );
			break;

		default:
			break;
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		if( component.name == "PageInput" )
		{
			// The typed text is parsed with bounds 1 and m_PageMax; the parsed value is written
			// back to the field so the shown text matches the page used.
			m_NumPage = CommonUtilBase.StringToInt( 1, m_PageMax, m_PageInput.text );
			m_PageInput.text = m_NumPage.ToString();

			PageUpdate( m_NumPage );
		}
	}

	public override void OnBackKey()
	{
		m_Result(GuildManager.Result.Back);
		DestroyImmediate(m_GuildPointGetDetail.gameObject);
		DestroyImmediate(this.gameObject);
	}

	#region InputCheck

	/// <summary>
	/// Creates both focus groups: the main one for the header, bars and footer, and the category
	/// one, which stays disabled until the list opens.
	/// </summary>
	private void SetFocus()
	{
		m_MainFocus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		// コンテクスト操作
		m_MainFocus.onSubmitKeyAction = (submitted) =>
		{
			if (submitted != null)
			{
				switch( submitted.name )
				{
				case "CategoryButton":	// カテゴリ選択
					m_CatFocus.enabled = true;
					UIFocusManager.RequestFocus(m_CatFocus);
					break;
				// Submitting on an item bar passes key focus to the detail window and resets its
				// selection there.
				case "GuildItemBar(Clone)":
					UIFocusManager.RequestFocus(m_GuildPointGetDetail.FocusCom);
					m_GuildPointGetDetail.FocusCom.SelectReset();
					break;
				default:
					break;
				}
			}
		};

		m_CatFocus = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		// Choosing a category by key releases category focus; the selection itself arrives through
		// the bar's CategorySort event.
		m_CatFocus.onSubmitKeyAction = (obj) =>
		{
			// 呼び出したオブジェクトをフォーカス中から解除
			UIFocusManager.RemoveFocus(m_CatFocus);
			m_CatFocus.enabled = false;
		};
		// 初期は無効状態
		m_CatFocus.enabled = false;
	}

	// フォーカス移動部品一覧を取得(モード毎)
	private List<GameObject> GetFocusObjList()
	{
		// Order sets the key-navigation order: bag and category buttons, then the item bars, then
		// page controls and close.
		List<GameObject> list = new List<GameObject>();

		// 上部カテゴリ
		list.Add(m_BagButtonLabel.transform.parent.gameObject);
		list.Add(m_CategoryButtonLabel.transform.parent.gameObject);

		// リスト項目
		var bars = m_BarList;
		foreach(var b in bars)
		{
			list.Add(b.gameObject);
		}

		// 下部
		list.Add(this.transform.Find("LeftPageButton").gameObject);
		list.Add(m_PageInput.gameObject);
		list.Add(this.transform.Find("RightPageButton").gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}

	// カテゴリ一覧項目のオブジェクトを取得
	private List<GameObject> GetCatFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		foreach(var c in m_CategoryBarArray)
		{
			// The bars are null when this runs during Awake, before CategoryBarCreate, so they are
			// skipped.
			if(c != null)
			{
				list.Add(c.gameObject);
			}
		}
		return list;
	}

	#endregion

}
