/*
 * Shows the player's bag as a paged, category-filtered list of items that can be discarded, and
 * sends the discard request for the chosen item. Init fetches the equip list and the inventory
 * from the server, totals weight and slot use, leaves out equipped, worn and locked items, and
 * sorts the rest into per-category lists. It then waits until unique info has arrived for every
 * weapon and armour piece before CreateExec builds up to ten bars for the current page. Selecting
 * a bar sets m_SelectBag and fills the detail window, and the category, arrow and page-input
 * controls all rebuild through CreateExec. After a successful discard the window either reports a
 * result through m_Result and destroys itself, or reruns Init to refresh.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IndividualItemDestroyBagWindow : UiPanelControl
{
	// タイトルラベル
	[SerializeField] private UILabel m_TitleLabel;
	// カテゴリーボタンラベル
	[SerializeField] private UILabel m_CategoryButtonLabel;
	// もどるボタンラベル
	[SerializeField] private UILabel m_BackButtonLabel;
	// 重さラベル
	[SerializeField] private UILabel m_WeightLabel;
	// 重さテキストラベル
	[SerializeField] private UILabel m_WeightTextLabel;
	// 所持数ラベル
	[SerializeField] private UILabel m_FrameLabel;
	// 所持数テキストラベル
	[SerializeField] private UILabel m_FrameTextLabel;
	// カテゴリーラベル
	[SerializeField] private UILabel m_CategoryTextLabel;
	// ページ表示ラベル
	[SerializeField] private UILabel m_PageLabel;
	// 要素を配置するグリッド
	[SerializeField] private UIGrid m_BarGrid;
	// ドラッグできるパネル
	[SerializeField] private UIDraggablePanel m_DraggablePanel;
	// 作成された要素登録用リスト
	private List<ItemInfoBar> m_BarList;
	// 要素のプレハブ
	private GameObject m_BarPrefab;
	// カテゴリー別アイテム情報リスト
	private List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;
	// ページ入力ＵＩ
	[SerializeField] private UIInput m_PageInput;
	// カテゴリーを配置するグリッド
	[SerializeField] private UIGrid m_CategoryGrid;
	// カテゴリー展開ＵＩのトゥイン
	[SerializeField] private TweenScale m_TweenScale;
	// フルコライダー
	[SerializeField] private BoxCollider m_FullCollider;
	// 選択カテゴリー
	private ItemBagUIManager.ItemCategory m_CategoryIndex;
	// カテゴリーバー配列
	private CategoryBar[] m_CategoryBarArray;
	// 微表示パネルサイズ
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, -1f);
	// 微表示クリップレンジ
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 400f);
	// ソート用メソッド呼び出し用名称
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	// ソート用メソッド呼び出し用名称
	private readonly string EVENT_METHOD_NAME = "CategorySort";
	// 微表示数
	private readonly int MAX_BAR_COUNT = 10;
	// ページの最大値
	private int m_PageMax = 1;
	// 表示しているアイテム
	private int m_NumPage = 1;
	// カテゴリー名
	private string[] m_CategoryNames = new string[] { StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_ALL ),
													  StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_ETC ),
													  StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_WEAPON ),
													  StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_ARMOR ),
													  StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_COSTUME ),
													  StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_CRYSTAL ),
													  StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_CATEGORY_MATERIAL ) };
	// 武器固有values
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
	// 防具固有values
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
	// 装備リスト
	private EquipListResponsePacket m_EQListPacket;
	// 選択されているアイテム
	private InventoryListResponsePacket.Bag? m_SelectBag;
	// 詳細ビューウィンドウ
	private IndividualItemDestroyDetailWindow m_DetailWindow;
	// たまアイテムの総重量
	private int m_Wight;
	// たまアイテムの総所持数
	private int m_Frame;
	// たま所持数上限
	private int m_FrameMaxCount;
	// 復活のフォンダンショコラ
	private ItemElement m_RevivalItemEle;
	// リターンデリゲート
	private System.Action<GameConstants.WindowResult> m_Result;
	// フォーカスコンポーネント
	private UIFocusableComponent m_FocusCom;
	// カテゴリーフォーカスコンポーネント
	private UIFocusableComponent m_CatFocusCom;

	// ウィンドウ生成
	public static IndividualItemDestroyBagWindow Create(System.Action<GameConstants.WindowResult> result)
	{
		// The callback is stored after the prefab is instantiated. It is later invoked without a
		// null check on close, on the back key and after a discard, so callers must pass one.
		IndividualItemDestroyBagWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ReturnHomePointDialog/IndividualItemDestroyBagWindow").GetComponent<IndividualItemDestroyBagWindow>();

		window.m_Result = result;

		return window;
	}

	// Awake
	override protected void Awake()
	{
		// The base panel initialisation runs before any of this window's own setup.
		base.Awake();

		// --- まずは、切ない変数初期化

		// 作成要素登録用リスト確保
		m_BarList = new List<ItemInfoBar>();
		// 要素のプレハブのロード
		m_BarPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildItemBar");
		// 持ち物リスト確保
		m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		// MAX_BAR_COUNT (10) lists are made once, which covers the seven category indexes. They
		// are only cleared afterwards, never removed, so indexing by category in Init and
		// CreateExec stays in range.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			// ソートリストで要素がなくなるので、カテゴリー分全て登録する
			m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
		}
		// カテゴリーバー配列確保
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
		// 武器固有values
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		// 防具固有values
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		// --- 各UILabel初期化

		// フルコライダーリサイズ
		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
		// タイトル
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_TITLE );
		// カテゴリーボタン名初期値(「すべて」)
		m_CategoryButtonLabel.text = m_CategoryNames[(int)ItemBagUIManager.ItemCategory.ALL];
		// もどるボタン名
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.I_GLOBAL_SYSTEM_CLOSE_WINDOW );
		// おもさテキスト
		m_WeightTextLabel.text = StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_WEIGHT );
		// 所持数テキスト
		m_FrameTextLabel.text = StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_FRAME );
		// しゅるいテキスト
		m_CategoryTextLabel.text = StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_KIND );

		// --- 残りの初期化
		
		// フルコライダーリサイズ(?)
		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
		// フルコライダー非アクティブ
		m_FullCollider.enabled = false;

		// 復活アイテムを確保
		ConstElement revival = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REVIVAL_ITEM_NO);
		// The revival item number is read from the first value of a constant entry and parsed as
		// an int. m_RevivalItemEle is later used in destroySelect's restart check.
		if (revival != null)
		{
			int revivalItemNo = int.Parse(revival.value[0]);
			m_RevivalItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(revivalItemNo);
		}

		// 詳細ビューウィンドウ
		m_DetailWindow = IndividualItemDestroyDetailWindow.Create(this);

		// フォーカス関係
		SetFocus();
	}

	// Start メソッド
	System.Collections.IEnumerator Start()
	{
		// カテゴリーバー生成
		CategoryBarCreate();

		// TweenScaleコンポーネント取得時は常に、無効にしてリセットする
		m_TweenScale.enabled = false;
		// The scale tween is rewound to its start state before the first open, so the first Toggle
		// in CategoryOpen expands the panel.
		m_TweenScale.Reset(false);

		// カテゴリーリストコライダーを非アクティブ
		m_FullCollider.enabled = false;

		// Start waits for the whole first Init, including the network exchanges, before hiding the
		// category panel. Later refreshes call Init through StartCoroutine instead.
		yield return Init();

		// The category panel object stays inactive until CategoryOpen reactivates it.
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);

		yield break;
	}

	// 全部のリストを空にする
	private void AllListClear()
	{
		// Each category list and both unique-info dictionaries are emptied, so a rerun of Init
		// neither duplicates bars nor adds an existing unique number to a dictionary a second
		// time.
		for (int i = 0; i < m_CategoryNames.Length; i++)
		{
			m_ItemInfoList[i].Clear();
		}
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	// 初期取得メソッド
	public System.Collections.IEnumerator Init()
	{
		// 持ち物の総重さを初期化
		m_Wight = 0;
		// 持ち物の総所持数を初期化
		m_Frame = 0;
		// 所持数上限値
		m_FrameMaxCount = 0;

		// Everything is cleared before the refetch, because Init adds to the lists rather than
		// replacing them.
		AllListClear();

		DraggablePanelReset();

		// --- 接続ダイアログ生成
		CommonUtilBase.CreateConnectDialog();

		// --- アイテム初期情報取得 ---

		// 装備リスト
		EquipListRequestPacket equipReqPacket = new EquipListRequestPacket();
		// The equipment list is fetched first because the filtering loop below reads
		// m_EQListPacket for every weapon, armour and accessory.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(equipList) =>
			{
				m_EQListPacket = equipList;
			},
			equipReqPacket );

		// 持ち物一覧情報取得
		// フレーム枠最大数が取れる
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		// bags starts as an empty array, so if the callback does not fill it the loop below does
		// nothing and the lists stay empty.
		yield return CommonApi.GetInventoryItemListStart(
			(inventory) =>
			{
				bags = inventory.inBag;
				m_Frame = inventory.inBagItemCount;
				m_FrameMaxCount = inventory.inBagFrameCount;
				// The slot label reads used over capacity, for example "37/50".
				m_FrameLabel.text = m_Frame + "/" + m_FrameMaxCount;
			});

		// With at most one bag entry the detail window is hidden here. CreateExec shows it again
		// whenever the current category list is non-empty.
		if (bags.Length <= 1)
		{
			// 詳細ビューウィンドウを非表示
			m_DetailWindow.gameObject.SetActive(false);
		}

		foreach (InventoryListResponsePacket.Bag item in bags)
		{
			// コンスト情報
			ItemElement itemDetail = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

			// Items with no master data are skipped before weight is added. Items dropped by the
			// later equip and lock checks are still counted in m_Wight.
			if (itemDetail == null)
			{
				continue;
			}

			// アイテムの重さを取得
			m_Wight += itemDetail.weight * item.itemCount;

			// それぞれのカテゴリーに登録
			// すべて
			if (itemDetail.itemKind == (int)ItemBagUIManager.ItemKind.WEAPON || itemDetail.itemKind == (int)ItemBagUIManager.ItemKind.ARMOR)
			{
				// 装備していない装備品
				if (Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => { return item.itemUniqueNo == id; }) >= 0)
				{
					// A weapon or armour piece whose unique number appears in inEquipItemList is
					// currently equipped, so it is left out of every list.
					continue;
				}
			}
			else if (itemDetail.itemKind == (int)ItemBagUIManager.ItemKind.FACE_ACCESSORY || itemDetail.itemKind == (int)ItemBagUIManager.ItemKind.BODY_ACCESSORY)
			{
				// 装備していないオシャレ装備
				if (Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => { return item.itemUniqueNo == id; }) >= 0)
				{
					// The same rule applies to costume items, checked against avatarItemList.
					continue;
				}
			}

			// Locked items are also left out of every list, though their weight was already
			// counted.
			if (item.locked)
			{
				continue;
			}

			// Each remaining item is added to ALL first and then to its kind's list, so ALL holds
			// every listed item.
			m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ALL].Add(item);

			// あとは、それぞれのカテゴリーに登録
			switch (itemDetail.itemKind)
			{
			// The kind-to-category mapping is as written: GENERAL goes to ETC, FACE_ACCESSORY to
			// COSTUME and BODY_ACCESSORY to CRYSTAL. Kinds without a case appear only under ALL.
			case (int)ItemBagUIManager.ItemKind.WEAPON:
				// Each weapon starts its own coroutine to fetch unique info, keyed by its unique
				// number. These fetches run alongside Init, and the wait loop below counts the
				// replies.
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Add(item);
				// 武器固有情報取得
				StartCoroutine(CommonUtil.GetWeaponUniqueInfo(item, (weapon) => { m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon); }));
				break;
			case (int)ItemBagUIManager.ItemKind.ARMOR:
				// Armour pieces are handled the same way, with replies going into the cloth
				// dictionary.
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR].Add(item);
				// 防具固有情報取得
				StartCoroutine(CommonUtil.GetClothUniqueInfo(item, (cloth) => { m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth); }));
				break;
			case (int)ItemBagUIManager.ItemKind.GENERAL:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ETC].Add(item);
				break;
			case (int)ItemBagUIManager.ItemKind.MATERIAL:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.MATERIAL].Add(item);
				break;
			case (int)ItemBagUIManager.ItemKind.FACE_ACCESSORY:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.COSTUME].Add(item);
				break;
			case (int)ItemBagUIManager.ItemKind.BODY_ACCESSORY:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.CRYSTAL].Add(item);
				break;
			}
		}

		// 重さラベル
		m_WeightLabel.GetComponent<UILabel>().text = m_Wight + "/" + PlayerController.inst.playerStatus.maxWeight;

		// 武器と防具しか固有情報は集計しない
		int waitAllNum = m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Count + m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR].Count;
		// Init waits one frame at a time until the two dictionaries together hold as many entries
		// as the weapon and armour lists. For example, 3 weapons and 2 armour pieces wait for 5
		// replies, so each fetch must call back for Init to go on.
		while (waitAllNum != (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count))
		{
			yield return null;
		}

		// 作成実行
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);

		// 既に選択されてたら
		if (m_SelectBag != null)
		{
			// A selection kept from before the refresh is shown again in the detail window.
			m_DetailWindow.SetInfo(m_SelectBag.Value);
		}

		// The connect dialog is removed only after the bars for the current page exist.
		CommonUtilBase.DeleteConnectDialog();

		// 作成されたBarのグリッドコンポーネントを設定
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	// 作成実行
	private void CreateExec(List<InventoryListResponsePacket.Bag> items)
	{
		// 削除
		DeleteBar();

		// ページ最大数を計算
		m_PageMax = (int)items.Count / MAX_BAR_COUNT;
		// This computes the page count as a ceiling. For example, 23 items give 23/10 = 2 with
		// remainder 3, so 3 pages, while 20 items give exactly 2.
		if (((float)items.Count % MAX_BAR_COUNT) > 0)
		{
			// ページ数調整
			m_PageMax++;
		}
		// An empty list gives 0 pages, which is raised to 1 so the label reads 1/1.
		if (m_PageMax == 0)
		{
			// 0ならそのまま切り上げは不自然なので、1にする
			m_PageMax++;
		}
		// The current page is clamped when the new list is shorter. For example, being on page 3
		// and switching to a 1-page category gives page 1.
		if (m_NumPage > m_PageMax)
		{
			// カテゴリー変更前の最終ページ数と、カテゴリ変更後の最大値がおかしい時は0に設定
			m_NumPage = m_PageMax;
		}
		// ページラベルを再設定
		PageLabelUpdate();

		// An empty list gets a single placeholder bar in off mode and a hidden detail window. The
		// method then returns before the focus parts are updated.
		if( items.Count <= 0 )
		{
			GameObject noItem = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);

			ItemInfoBar itemInfo = noItem.GetComponent<ItemInfoBar>();

			itemInfo.SetOffMode();

			m_BarList.Add(itemInfo);

			m_BarGrid.Reposition();

			m_DetailWindow.gameObject.SetActive( false );
			return;
		}
		else
		{
			if( !m_DetailWindow.gameObject.activeInHierarchy )
			{
				m_DetailWindow.gameObject.SetActive( true );
			}
		}

		// 表示し終わっているアイテム数を起点に処理
		int start = (m_NumPage - 1) * MAX_BAR_COUNT;

		// 要素を作る時の終わり
		int roopMax = items.Count - start;
		// The start index is (page-1)*10 and the count is capped at ten. For example, page 3 of 23
		// items gives start 20 and count 3, so indexes 20 to 22 are built.
		if (roopMax > MAX_BAR_COUNT)
		{
			roopMax = MAX_BAR_COUNT;
		}

		for (int i = start; i < (start + roopMax); i++)
		{
			// バー作成
			GameObject bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);

			// If the bar fails to instantiate, that item gets no bar and is not added to
			// m_BarList.
			if (bar != null)
			{
				// UIDragPanelContentsControllerコンポーネント追加
				UIDragPanelContents dragPanel = bar.AddComponent<UIDragPanelContents>();
				// UIDragPanelContenにUIDraggablePanelをセット
				dragPanel.draggablePanel = m_DraggablePanel;

				ItemInfoBar itemInfo = bar.GetComponent<ItemInfoBar>();

				// Items reach these lists only after Init found their master data, so detail is
				// expected to be found here.
				ItemElement detail = GlobalResources.GLOBAL_RESOURCES.itemData.find(items[i].itemNo);

				// ウィンドウサイズでの値の半分
				itemInfo.WindowHalfSize = 200f;
				
				// アイテム情報セット
				itemInfo.SetBag(items[i]);
				// イベント関数呼び出しセット
				itemInfo.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);

				// For weapons and armour, IsEquip and a red "E" mark come from the same
				// inEquipItemList lookup that Init used.
				if (detail.itemKind == (int)ItemBagUIManager.ItemKind.WEAPON || detail.itemKind == (int)ItemBagUIManager.ItemKind.ARMOR)
				{
					// 装備していないか
					bool isEquipMark = Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => { return items[i].itemUniqueNo == id; }) >= 0;

					// 装備しているか
					itemInfo.IsEquip = isEquipMark;
					// 表示マーク類
					itemInfo.SetEquipMark(isEquipMark, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));

					// 各武器、防具情報
					if (detail.itemKind == (int)ItemBagUIManager.ItemKind.WEAPON)
					{
						// The dictionary indexer relies on Init's wait having stored the unique
						// info under this item's unique number.
						itemInfo.SetWeaponInfo(m_WeaponUniqueInfoList[items[i].itemUniqueNo], true);
					}
					else
					{
						itemInfo.SetArmorInfo(m_ClothUniqueInfoList[items[i].itemUniqueNo], true);
					}
				}
				else if (detail.itemKind == (int)ItemBagUIManager.ItemKind.FACE_ACCESSORY || detail.itemKind == (int)ItemBagUIManager.ItemKind.BODY_ACCESSORY)
				{
					// 共通
					itemInfo.SetLabel(detail.jpName);

					// Costume items get their "E" mark from avatarItemList instead.
					bool isEquipMark = Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => { return items[i].itemUniqueNo == id; }) >= 0;

					itemInfo.SetEquipMark(isEquipMark, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
				}
				else if (detail.itemKind == (int)ItemBagUIManager.ItemKind.GENERAL)
				{
					// A general item with isShortCut of zero or less gets no mark. Otherwise it
					// gets a blue "S" mark when the character's shortcut set contains its unique
					// number.
					if (detail.isShortCut <= 0)
					{
						itemInfo.SetLabel(detail.jpName);
						itemInfo.SetEquipMark(false, string.Empty, Color.white, Color.white);
					}
					else
					{
						bool isEquipMark = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(items[i].itemUniqueNo);

						itemInfo.SetLabel(detail.jpName);
						itemInfo.SetEquipMark(isEquipMark, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
					}
				}
				else
				{
					// 共通
					itemInfo.SetLabel(detail.jpName);
					itemInfo.SetEquipMark(false, string.Empty, Color.white, Color.white);
				}

				// SelectExec sets m_SelectBag. So with nothing selected, only the first bar on the
				// page gets selected. With a prior selection, only the bar with the same unique
				// number selects it again. The highlight pass covers only the bars built so far.
				m_BarList.Add(itemInfo);

				// 未選択なら最初のアイテム、既に選択されてたら同じアイテムを選択
				if (m_SelectBag == null || m_SelectBag.Value.itemUniqueNo == items[i].itemUniqueNo)
				{
					// 送信しない実行
					SelectExec(items[i]);
				}
			}
		}

		// Repositioning happens once, after all bars for the page are added.
		m_BarGrid.Reposition();

		// 作成されたBarのグリッドコンポーネントを設定
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	// 削除
	private void DeleteBar()
	{
		if (m_BarList != null)
		{
			for (int i = 0; i < m_BarList.Count; i++)
			{
				// DestroyImmediate removes the old bars at once, so the grid's Reposition in
				// CreateExec sees only the new ones.
				DestroyImmediate(m_BarList[i].gameObject);
			}
			m_BarList.Clear();
		}
	}

	// 選択(詳細ビューウィンドウの管理)
	private void SelectExec(InventoryListResponsePacket.Bag bag)
	{
		// 選択アイテム保存
		m_SelectBag = bag;

		// 詳細ビューウィンドウ実行
		m_DetailWindow.SetInfo(bag);

		foreach (ItemInfoBar item in m_BarList)
		{
			// Every bar compares its own unique number with the selected one to set its highlight.
			item.BackColorCheck(bag.itemUniqueNo);
		}
	}

	// ページ増減
	private void PageUpdate(int in_page)
	{
		// With a single page, the arrows and page input change nothing.
		if (m_PageMax <= 1)
		{
			// 1ページ以下なら処理終了
			return;
		}

		// 渡された更新値
		int inNumPage = in_page;
		// Paging wraps around. For example, with 3 pages, left from page 1 goes to 3 and right
		// from page 3 goes to 1.
		if (inNumPage < 1)
		{
			// 下限以下は上限に繋げてあげる
			inNumPage = m_PageMax;
		}
		else if (inNumPage > m_PageMax)
		{
			// 上限以上は下限の1に繋げてあげる
			inNumPage = 1;
		}

		// ページ数更新
		m_NumPage = inNumPage;

		// 移動パネルをリセット
		DraggablePanelReset();

		// カテゴリーごとの生成実行(バーの数を計測しているので、移動パネルをリセットしているからといっても計測をリセットにしなくてもいけるはず)
		// 選択アイテムリセット
		m_SelectBag = null;
		// The selection is cleared so the rebuild selects the first bar of the new page.
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
	}

	// ページラベルの表記を更新
	private void PageLabelUpdate()
	{
		// ページラベル
		m_PageLabel.text = StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_PAGE ) + m_NumPage + "/" + m_PageMax;
		// ページインプット
		m_PageInput.text = m_NumPage.ToString();
	}

	// 移動パネルをリセット
	public void DraggablePanelReset()
	{
		// After ResetPosition, the panel's offset and clip range are put back to the fixed
		// defaults so the list starts at the top.
		m_DraggablePanel.ResetPosition();
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	// 移動パネルを選択アイテムを見えるようにしてセット
	public void DraggablePanelSet()
	{
		if (m_SelectBag == null)
		{
			// 未選択の場合
			DraggablePanelReset();
			return;
		}

		// 選択番号
		int selectNum = -1;

		// The selected item is located by unique number among the bars on the current page.
		for (int i = 0; i < m_BarList.Count; i++)
		{
			if (m_BarList[i].Bag.itemUniqueNo == m_SelectBag.Value.itemUniqueNo)
			{
				selectNum = i;
				break;
			}
		}

		// 見つからなかった時
		if (selectNum < 0)
		{
			// 見つからないので、リセット
			DraggablePanelReset();
			return;
		}
		
		// 作成されたバーのEnableの境目ギリギリ番号で見えるようにするので計算(作成されたバーの数の最大値の最大値-4のところ)
		if (selectNum > MAX_BAR_COUNT - 4)
		{
			selectNum = MAX_BAR_COUNT - 4;
		}

		// 通常表示にセット
		m_DraggablePanel.transform.localPosition = new Vector3(DEFAULT_PANEL_POS.x, DEFAULT_PANEL_POS.y + (selectNum * 100), 0f);

		// クリップはY軸にセット
		m_DraggablePanel.panel.clipRange = new Vector4(DEFAULT_PANEL_CLIPRANGE.x,
													   DEFAULT_PANEL_CLIPRANGE.y - (selectNum * 100),
													   DEFAULT_PANEL_CLIPRANGE.z,
													   DEFAULT_PANEL_CLIPRANGE.w);
	}

	// カテゴリーバー作成
	public void CategoryBarCreate()
	{
		// プレハブ
		GameObject prefab = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");

		// One bar is made per category name, with CategoryNo set to its index. CategorySort casts
		// that number to ItemCategory, so the name order must follow the enum order.
		for (int i = 0; i < m_CategoryBarArray.Length; i++)
		{
			// カテゴリーバー作成
			m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(prefab, m_CategoryGrid.transform).GetComponent<CategoryBar>();

			// 通常情報
			m_CategoryBarArray[i].CategoryNo = i;
			m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];

			// コールバック関係
			m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[i].transform.localScale = Vector3.one;
			// Selecting a bar calls CategorySort on this object by name, passing the bar.
			m_CategoryBarArray[i].eventReceiver = gameObject;
			m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
		}

		m_CategoryGrid.Reposition();

		// カテゴリー用インスタンス
		m_CatFocusCom.SetParts(GetCatFocusObjList(), true);
	}

	// カテゴリーソート
	private void CategorySort(CategoryBar bar)
	{
		// ボタンラベルを切り替える
		m_CategoryButtonLabel.text = bar.CategoryName;

		// 選択カテゴリー
		m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

		// カテゴリー展開実行
		CategoryOpen();

		// 移動パネルをリセット
		DraggablePanelReset();

		// カテゴリーごとの生成実行(バーの数を計測しているので、移動パネルをリセットしているからといっても計測をリセットにしなくてもいけるはず)
		// 選択アイテムリセット
		m_SelectBag = null;
		// ページ数はリセットする
		m_NumPage = 1;
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
	}

	// 展開
	public void CategoryOpen()
	{
		// The tween object is reactivated each time because Start and CategotyTweenEnd leave it or
		// its bars inactive.
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);

		m_TweenScale.Toggle();

		// The full-screen collider doubles as the open flag: enabled means open. A click on it
		// calls CategoryOpen again to close the panel.
		if (!m_FullCollider.enabled)
		{
			m_FullCollider.enabled = true;
		}
		else
		{
			m_FullCollider.enabled = false;
		}

		// Keyboard focus on the category bars is active only while the panel is open.
		m_CatFocusCom.enabled = m_FullCollider.enabled;
	}

	// TweenScaleのトゥイン終わったら非表示
	public void CategotyTweenEnd()
	{
		// バー群を表示しない
		if (!m_FullCollider.enabled)
		{
			// The bars are hidden only when the tween has ended in the closed state.
			foreach (CategoryBar bar in m_CategoryBarArray)
			{
				CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
			}
		}
	}

	// 子供クリック
	public override void	OnChildClick( GameObject component )
	{
		// 名前で分岐
		switch( component.name )
		{
		// The result is reported before destruction. The detail window is a separate object, so it
		// is destroyed on its own.
		case "BackButton":
			// タイトルに戻る
			m_Result( GameConstants.WindowResult.DOALIFE_RETURN_TITLE );
			// 詳細ビューウィンドウを解放
			DestroyImmediate(m_DetailWindow.gameObject);
			// 自分を解放
			DestroyImmediate( gameObject );
			break;
		case "CategoryButton":
			// 展開ボタンクリック時
			CategoryOpen();
			break;
		case "LeftButton":
			// ひだり方向
			PageUpdate( m_NumPage - 1 );
			break;
		case "RightButton":
			// みぎ方向
			PageUpdate( m_NumPage + 1 );
			break;
		case "Collider":
			// フルコライダークリック時
			CategoryOpen();
			break;
		default:
			break;
		}
	}

	// 子供入力決定
	public override void OnChildSubmit( GameObject component )
	{
		// 名前で分岐
		switch( component.name )
		{
		// ページインプット
		case "PageInput":
			// Submit送られたUIInputの値は実際に処理に渡す場合、CommonUtilを通す
			m_NumPage = CommonUtilBase.StringToInt( 1, m_PageMax, m_PageInput.text );
			// 入力不可能な文字種ならインプットフィールドを上書き
			m_PageInput.text = m_NumPage.ToString();

			// When there is only one page, PageUpdate returns at once, leaving m_NumPage at the
			// clamped input.
			PageUpdate( m_NumPage );
			break;
		default:
			break;
		}
	}

	// バックキー
	public override void OnBackKey()
	{
		// タイトルに戻る
		m_Result( GameConstants.WindowResult.DOALIFE_RETURN_TITLE );
		// 詳細ビューウィンドウを解放
		DestroyImmediate(m_DetailWindow.gameObject);
		// 自分を解放
		DestroyImmediate( gameObject );
	}

	// 破棄選択パケットの送信
	public Coroutine DestroySelect(InventoryListResponsePacket.Bag bag, int selectNum)
	{
		// This wraps the coroutine so a caller can yield on the returned Coroutine. The count is
		// cast to short for the request.
		return StartCoroutine(destroySelect(bag, selectNum));
	}
	public System.Collections.IEnumerator destroySelect(InventoryListResponsePacket.Bag bag, int selectNum)
	{
		// --- 接続ダイアログ生成
		CommonUtilBase.CreateConnectDialog();

		// 破棄選択パケットの受信
		InventoryDumpResponsePacket inventoryDumpResPacket = null;
		yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>(
			(dst) =>
			{
				inventoryDumpResPacket = dst;
			},
			new InventoryDumpRequestPacket(bag.itemUniqueNo, (short)selectNum));

		// --- 接続ダイアログ破棄
		CommonUtilBase.DeleteConnectDialog();

		// Results with no case below fall through without a dialog or refresh.
		switch (inventoryDumpResPacket.inResult)
		{
		//OK
		case InventoryDumpResponsePacket.Result.OK:
			{
				// 再起動ダイアログ線引き
				bool isRestart = false;
				ItemElement itemDetail = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

				// 捨てた結果復活アイテムを捨てなくていいのならも含む
				if (m_Wight - (itemDetail.weight * selectNum) <= m_Wight - m_RevivalItemEle.weight)
				{
					// Beyond the weight check, a restart also needs a free slot or the whole stack
					// to have been discarded.
					if (m_Frame < m_FrameMaxCount || bag.itemCount - selectNum <= 0)
					{
						isRestart = true;
					}
				}

				// 再起動線引きの有無
				if (isRestart)
				{
					// リターンデリゲート
					m_Result( GameConstants.WindowResult.DOALIFE_RETURN_CHOICE_WINDOW );
					// 詳細ビューウィンドウを解放
					DestroyImmediate(m_DetailWindow.gameObject);
					// 削除実行したウィンドウの削除
					DestroyImmediate(gameObject);
				}
				else
				{
					// すべて捨てた場合は選択を解除
					if (bag.itemCount - selectNum <= 0)
					{
						// With the stack gone, clearing the selection lets the rebuild select the
						// first bar instead.
						m_SelectBag = null;
					}
					// 再更新
					StartCoroutine(Init());
				}
			}
			break;

		//エラー：主人公を破棄しようとしている
		case InventoryDumpResponsePacket.Result.NG_DUMP_DISABLE:
			{
				// Each error result shows an OK dialog whose callback reruns Init to resync with
				// the server.
				OkWindowExec.Create((bool res) =>
				{
					StartCoroutine(Init());
				}, StringTable.GetStringTable( StringTable.TableData.I_GLOBAL_SYSTEM_TITLE ), StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_ERROR_DUMP_DISABLE ));
			}
			break;

		//エラー：指定されたアイテムが見つからない、もしくは指定された個数よりも持っている個数が少ない
		case InventoryDumpResponsePacket.Result.NOT_FOUND:
			{
				OkWindowExec.Create((bool res) =>
				{
					StartCoroutine(Init());
				}, StringTable.GetStringTable( StringTable.TableData.I_GLOBAL_SYSTEM_TITLE ), StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_ERROR_NOT_FOUND ));
			}
			break;

		//エラー：捨てる以外の用途で確保されている(鑑定中など)
		case InventoryDumpResponsePacket.Result.ERROR_KIND_EKIND:
			{
				OkWindowExec.Create((bool res) =>
				{
					StartCoroutine(Init());
				}, 
				StringTable.GetStringTable( StringTable.TableData.I_GLOBAL_SYSTEM_TITLE ), StringTable.GetStringTable( StringTable.TableData.I_ITEMBAG_ERROR_KIND_EKIND ));
			}
			break;
		}

		yield return null;
	}

	// フォーカス設定
	private void SetFocus()
	{
		// フォーカスコンポーネント
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// Submitting on the category button hands keyboard control to the category list.
		m_FocusCom.onSubmitKeyAction = (GameObject submitted) =>
		{
			if (submitted != null && submitted.name == "CategoryButton")
			{
				m_CatFocusCom.enabled = true;
			}
		};
			// カテゴリー用のフォーカスコンポーネント
		m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// After a category is chosen, its focus turns off while the close animation runs.
		m_CatFocusCom.onSubmitKeyAction = (GameObject obj) =>
		{
			// カテゴリボタンを押して演出中はカテゴリのボタンを増やさなくて済む
			m_CatFocusCom.enabled = false;
		};
		// 非アクティブに
		m_CatFocusCom.enabled = false;
	}

	// フォーカスオブジェクトの所得
	private List<GameObject> GetFocusObjList()
	{
		// 返却用のリスト
		List<GameObject> list = new List<GameObject>();

		// List order sets vertical navigation order: category button, item bars, left arrow, page
		// input, right arrow, back button, then the detail window's controls.
		list.Add(m_CategoryButtonLabel.transform.parent.gameObject);

		foreach (ItemInfoBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}

		// transform.Find by plain name looks only at direct children, so the arrow buttons must be
		// named and placed that way.
		list.Add(transform.Find("LeftButton").gameObject);
		list.Add(m_PageInput.gameObject);
		list.Add(transform.Find("RightButton").gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		if (m_DetailWindow != null)
		{
			list.AddRange(m_DetailWindow.GetFocusObjList());
		}
		return list;
	}
	private List<GameObject> GetCatFocusObjList()
	{
		// 返却用のリスト
		List<GameObject> list = new List<GameObject>();

		foreach (CategoryBar bar in m_CategoryBarArray)
		{
			// Null entries are skipped because this runs from Awake, before CategoryBarCreate
			// fills the array.
			if (bar != null)
			{
				list.Add(bar.gameObject);
			}
		}

		return list;
	}
}
