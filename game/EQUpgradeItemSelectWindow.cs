/*
 * Lets the player pick material items for upgrading the target item held by
 * EQUpgradeWindowManager. Items from the bag or the warehouse are filtered into m_CurrentItemList.
 * Clicking a bar moves a stack, or part of one, into m_MaterialItemList, and clicking a material
 * bar moves it back the same way. Each move ends with WindowUpdate, which recomputes experience,
 * cost and the level-max flag before it refills both recycled bar lists. The target item, the
 * source lists, the config flags and the pricing are all read from EQUpgradeWindowManager.inst.
 * Awake must run before Start and Init, because they rely on the lists, constants and focus
 * component that Awake creates.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EQUpgradeItemSelectWindow : UiPanelControl
{

	#region Category

	/// <summary>
	/// Pairs each pull-down CATEGORY with the item kind that belongs to it, and cateName is the
	/// display text filled in Awake. The struct is held in an array, so entries are changed in
	/// place through the array index, while a foreach over the array gets copies.
	/// </summary>
	struct CategoryConvert
	{
		public CATEGORY category;
		public ItemElementBase.NewItemKind itemElemKind;
		public string cateName;

		public CategoryConvert(CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind)
		{
			category = _category;
			itemElemKind = _itemElemKind;
			cateName = string.Empty;
		}
	}

	public enum CATEGORY
	{
		ALL = 0,
		USE,
		WEAPON,
		ARMOR,
		COLLECT,
		AVA_WEAPON,
		AVA_ARMOR,
		UNIQUE,
		SORT_FILTER,		//	新フィルタ＆ソートのカテゴリ
	}

	/// <summary>
	/// Entry order matters: Awake fills names by index, the pull-down lists them in this order, and
	/// GetCategoryFromItemElementKind returns the first entry whose kind matches. So an item of
	/// kind NONE resolves to ALL, never to UNIQUE or SORT_FILTER.
	/// </summary>
	CategoryConvert[] m_CategoryConvert = new CategoryConvert[]
	{
		new CategoryConvert(CATEGORY.ALL, ItemElementBase.NewItemKind.NONE),				//	199
		new CategoryConvert(CATEGORY.USE, ItemElementBase.NewItemKind.ITEM),				//	200
		new CategoryConvert(CATEGORY.WEAPON, ItemElementBase.NewItemKind.WEAPON),			//	201
		new CategoryConvert(CATEGORY.ARMOR, ItemElementBase.NewItemKind.ARMOR),				//	202
		new CategoryConvert(CATEGORY.COLLECT, ItemElementBase.NewItemKind.HAVE_ITEM),		//	205
		new CategoryConvert(CATEGORY.AVA_WEAPON, ItemElementBase.NewItemKind.AVA_WEAPON),	//	203
		new CategoryConvert(CATEGORY.AVA_ARMOR, ItemElementBase.NewItemKind.AVA_ARMOR),		//	204
		new CategoryConvert(CATEGORY.UNIQUE, ItemElementBase.NewItemKind.NONE),				//	214
		new CategoryConvert(CATEGORY.SORT_FILTER, ItemElementBase.NewItemKind.NONE),		//	4633
	};

	#endregion

	/// <summary>
	/// NGUI inline colour markup put in front of label text; red marks a limit that has been
	/// reached or a cost above the money held.
	/// </summary>
	readonly string RED_COLOR = "[FF0000]";
	readonly string WHITE_COLOR = "[FFFFFF]";

	#region Member

	/// <summary>
	/// 左上タイトル
	/// </summary>
	[SerializeField]
	protected UILabel m_LeftTitleLabel;

	// Bag
	[SerializeField]
	protected UILabel m_BagNameLabel;
	[SerializeField]
	protected UILabel m_BagButtonLabel;
	/// <summary>
	/// True while the bag is the source list and false for the warehouse. ClickBagButton flips it,
	/// and CreateCurrentItemList and MaterialRemove read it to pick both the source list and its
	/// sort-filter settings.
	/// </summary>
	private bool isBagList;

	// Pulldown
	[SerializeField]
	protected UILabel m_CategoryNameLabel;
	[SerializeField]
	protected PullDownListButton m_PullDownListButton;
	/// <summary>
	/// Pull-down category applied to the source list; SORT_FILTER hands the selection to the saved
	/// sort-filter settings instead of the kind table.
	/// </summary>
	private CATEGORY m_NowCategory;

	// Equip
	[SerializeField]
	protected UILabel m_EquipInfoButtonLabel;
	[SerializeField]
	protected UILabel m_EquipInfoNameLabel;
	/// <summary>
	/// Shared by both bar lists: every bar, including those refilled on scroll, gets
	/// SwitchStatusDetail with this value.
	/// </summary>
	private bool m_EquipInfoStatus;

	/// <summary>
	/// バースクロールパネル情報
	/// </summary>
    [SerializeField]
	protected ScrollBarPanelInfo m_BagBarScrollPanel;
	/// <summary>
	/// バーリスト
	/// </summary>
	private ScrollBarList<EQUpgradeItemBar> m_BagBarList;

	/// <summary>
	/// Source items shown on the left, built by CreateCurrentItemList; their counts go down as
	/// stacks move into the material list. Bag is a value type (it is used as Bag?), so entries are
	/// copied out, changed and written back.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_CurrentItemList;

	/// <summary>
	/// Placeholder bar shown when the source list is empty; while it exists UpdateBagPanel does
	/// nothing.
	/// </summary>
	private EQUpgradeItemBar m_NotExistBar;

	/// <summary>
	/// 右上タイトル
	/// </summary>
	[SerializeField]
	protected UILabel m_RightTitleLabel;

	// SelectedMaterial
	[SerializeField]
	protected UILabel m_SelectMaterialLabel;

	/// <summary>
	/// バースクロールパネル情報
	/// </summary>
    [SerializeField]
	protected ScrollBarPanelInfo m_MatBarScrollPanel;
	/// <summary>
	/// バーリスト
	/// </summary>
	private ScrollBarList<EQUpgradeItemBar> m_MaterialBarList;

	/// <summary>
	/// Selected materials, one entry per itemUniqueNo; picking the same stack again adds to its
	/// itemCount instead of adding a second entry.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_MaterialItemList;

	/// <summary>
	/// Placeholder for an empty material list; while it is set, UpdateMaterialPanel returns early.
	/// </summary>
	private EQUpgradeItemBar m_NotSelectedBar;

	[SerializeField]
	protected UILabel m_MaterialCountLabel;

	// UpgradeInfo
	[SerializeField]
	protected UILabel m_UpgradeItemLabel;
	[SerializeField]
	protected EQUpgradeDispItemBar m_DispBar;
	[SerializeField]
	protected UILabel m_ExpLabel;
	/// <summary>
	/// Holds the corrected experience total from CalculateExpAndCost, which includes the same-item
	/// and same-kind bonuses and the materials' own growth.
	/// </summary>
	private int sumExp = 0;			//強化アイテム選択数の和
	/// <summary>
	/// Set in Init from CalcExpToMax; ClickBagBar and MaterialAdd cap the count taken from a stack
	/// against maxLvExp minus sumExp.
	/// </summary>
	private int maxLvExp = 0;       //次レベル必須累積経験値
	private int nextLvExp = 0;      //レベルアップまでに必要な経験値
	private int baseLv = 0;
	/// <summary>
	/// Level just above the preview level, written by the callback in UpdateEQUpgradeDispBarExp and
	/// read by CalcExpToNext. A value of zero, or one equal to baseLv, makes CalcExpToNext fall
	/// back to baseLv + 1.
	/// </summary>
	private int compareLv = 0;
	/// <summary>
	/// Experience reported with the preview level by the same callback; CalcExpToNext subtracts it.
	/// </summary>
	private int attachedExp = 0;
	[SerializeField]
	protected UILabel m_CostNameLabel;
	[SerializeField]
	protected UILabel m_CostLabel;
	/// <summary>
	/// Price of the current selection, from PriceCalc on the uncorrected experience; ExcecDecide
	/// passes it to the check window.
	/// </summary>
	private int sumPrice = 0;

	[SerializeField]
	protected UILabel m_HaveMoneyNameLabel;
	[SerializeField]
	protected UILabel m_HaveMoneyLabel;

	[SerializeField]
	protected UIButton m_OKButton;
	[SerializeField]
	protected UILabel m_OKButtonLabel;
	[SerializeField]
	protected BoxCollider m_OKButtonColider;
	[SerializeField]
	protected UISlicedSprite m_OKButtonSprite;

	[SerializeField]
	protected UILabel m_BackButtonLabel;

    private bool m_isBackKey; // BackKeyで閉じれるかフラグ

	/// <summary>
	/// Set by UpdateEQUpgradeDispBarExp when the selection already reaches the target's top level,
	/// or fills the Astra stock. While true it stops picks in ClickBagBar and disables the bag
	/// bars.
	/// </summary>
	private bool isLvMax = false;

	#region Upgrade & Return

	/// <summary>
	/// Limits loaded in Awake from constant data; each stays 0 when its entry is missing or is not
	/// a number.
	/// </summary>
	int maxMaterialCount = 0;
	/// <summary>
	/// Plain sum of upgExp × itemCount over the materials, with no bonuses; pricing uses this
	/// value, not sumExp.
	/// </summary>
	int nonCorrectionMaterialExp = 0;
	int maxMaterialExp = 0;
	long maxMoneyValue = 0;

	#endregion

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// バッグのフィルタソートの設定
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;
	/// <summary>
	/// ガレージのフィルタソートの設定
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;

	#endregion

	#region Property

	/// <summary>
	/// 素材リスト
	/// </summary>
	public List<InventoryListResponsePacket.Bag> MaterialList
	{
		// Returns the live list, so callers see later changes and can alter it.
		get { return m_MaterialItemList; }
	}

	#endregion

	#region Callback

	protected override void Awake()
	{
		// The bar lists must exist before Start assigns their callbacks and before SetFocus asks
		// them for focus targets.
		base.Awake();

		//バー管理クラス
		m_BagBarList = new ScrollBarList<EQUpgradeItemBar>();
		m_CurrentItemList = new List<InventoryListResponsePacket.Bag>();
		m_BagBarList.Initialize(m_BagBarScrollPanel);

		m_MaterialBarList = new ScrollBarList<EQUpgradeItemBar>();
		m_MaterialItemList = new List<InventoryListResponsePacket.Bag>();
		m_MaterialBarList.Initialize(m_MatBarScrollPanel);

		isBagList = true;
        m_isBackKey = true;

		m_NowCategory = CATEGORY.ALL;

		{	//カテゴリテキスト
			// Indices follow the order of m_CategoryConvert (6 is AVA_ARMOR, 5 is AVA_WEAPON).
			// Index 8 stays empty unless the new sort-filter mode sets it below.
			m_CategoryConvert[0].cateName = StringTable.GetStringTable( 199);
			m_CategoryConvert[1].cateName = StringTable.GetStringTable( 200);
			m_CategoryConvert[2].cateName = StringTable.GetStringTable( 201);
			m_CategoryConvert[3].cateName = StringTable.GetStringTable( 202);
			m_CategoryConvert[4].cateName = StringTable.GetStringTable( 205);
			m_CategoryConvert[6].cateName = StringTable.GetStringTable( 204);
			m_CategoryConvert[5].cateName = StringTable.GetStringTable( 203);
			m_CategoryConvert[7].cateName = StringTable.GetStringTable( 214);
		}

		{	//素材アイテムの最大数
			// Only the first value string of the entry is parsed. If this limit stays 0,
			// UpdateBagPanel disables every bag bar and ClickBagBar always returns, since any list
			// count is >= 0.
			ConstElement elem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_UPGRADE_SELECT_ITEM_MAX);
			if(elem != null)
			{
				int itemMax = 0;
				if(int.TryParse(elem.value[0], out itemMax))
				{
					maxMaterialCount = itemMax;
				}
			}
		}

		{	//強化アイテムを最大レベルにする為に必要な経験値最大数
			ConstElement elem = GlobalResources.GLOBAL_RESOURCES.constData.Find("BuildupMaxExperience");

			if(elem != null)
			{
				int exp = 0;
				if(int.TryParse(elem.value[0], out exp))
				{
					maxMaterialExp = exp;
				}
			}
		}

		{	//所持金最大
			ConstElement elem = GlobalResources.GLOBAL_RESOURCES.constData.Find("MoneyMax");
			if(elem != null)
			{
				long money = 0;
				if(long.TryParse(elem.value[0], out money))
				{
					maxMoneyValue = money;
				}
			}
		}

		// Bag and warehouse keep separate sort-filter settings; ChangeSortFilter writes back to
		// whichever source is showing.
		m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
		m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
		if (EQUpgradeWindowManager.inst.IsUseNewFilterSort)
		{
			//	新フィルタ＆ソートの場合は表示テキストが違うので上書き
			m_CategoryConvert[8].cateName = StringTable.GetStringTable( 4633);
		}

		SetFocus();
	}

	void Start()
	{
		// Attaches to each button's parent object a UiComponentControl that points at this panel;
		// OnChildClick then dispatches on those object names.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BagButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_EquipInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		SetText();

		// Scroll callbacks receive the data index of the topmost visible bar and refill the
		// recycled bars from there.
		m_BagBarScrollPanel.BarScrollFunc = UpdateBagPanel;
		m_MatBarScrollPanel.BarScrollFunc = UpdateMaterialPanel;

		// Bag clicks run as a coroutine because ClickBagBar may wait on a dialog; material clicks
		// never wait.
		m_BagBarList.BarClickFunc = (bar) => { StartCoroutine(ClickBagBar(bar)); };
		m_MaterialBarList.BarClickFunc = (bar) => { ClickMatbar(bar); };

		{	// pull down
			List<string> cateList = new List<string>();
			foreach (var item in m_CategoryConvert)
			{
				cateList.Add(item.cateName);
			}
			if (m_PullDownListButton != null)
			{
				// The pull-down reports the chosen display text, which is mapped back to a
				// category through the first entry with an equal cateName. Text that matches no
				// entry falls back to ALL.
				m_PullDownListButton.Init(cateList, (name) =>
				{
					CATEGORY cat = CATEGORY.ALL;
					foreach (var item in m_CategoryConvert)
					{
						if (item.cateName == name)
						{
							cat = item.category;
							break;
						}
					}

					// In the new mode the SORT_FILTER entry opens the filter window instead of
					// filtering by kind.
					if (EQUpgradeWindowManager.inst.IsUseNewFilterSort && cat == CATEGORY.SORT_FILTER)
					{
						//	新フィルタ＆ソートならフィルタが開く
						SortFilterClick();
					}
					else
					{
						//	そうでないならカテゴリで振り分ける
						ClickCategory(cat);
					}
				});
				//	新フィルタ＆ソートの場合、同じカテゴリで開けるように
				m_PullDownListButton.PermitSameSelect = EQUpgradeWindowManager.inst.IsUseNewFilterSort;
			}
		}

		SetFocus();
	}

	//テキスト表示
	void SetText()
	{
		// Fills the fixed labels from the manager's text keys and the string table; labels that
		// follow the selection are set again in Init and WindowUpdate.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		if (m_CategoryNameLabel != null)
		{
			m_CategoryNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_CAT_NAME);
		}

		m_LeftTitleLabel.text = StringTable.GetStringTable( 1708);
		m_RightTitleLabel.text = StringTable.GetStringTable( 4542);

		m_BackButtonLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CANCEL);

		m_OKButtonLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_OK);

		//	素材装備のステータスを表示します
		m_EquipInfoButtonLabel.text = StringTable.GetStringTable( 1705);

		m_EquipInfoNameLabel.text = StringTable.GetStringTable(1704);

		m_UpgradeItemLabel.text = StringTable.GetStringTable( 1653);

		m_CostNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_COST_NAME);

		m_SelectMaterialLabel.text = StringTable.GetStringTable( 1645);

		//	「XX/XX」表示
		m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable( 1707), m_MaterialItemList.Count, maxMaterialCount);

		m_BagNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_BAG);

		m_BagButtonLabel.text = StringTable.GetStringTable( 1629);

		m_BagNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_BAG);

		m_HaveMoneyNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_HAVE_MONEY);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		// Resets the panel for a new upgrade target: money label, empty material list, bag as the
		// source, rebuilt source list, placeholder bar and target preview.
		m_HaveMoneyLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(mane.HaveMoney) + " G";	//	所有ぜに表記

		m_MaterialBarList.AllBarDestroy();			//	消すべ
		m_MaterialItemList.Clear();					//	消すべ

		// ClickBagButton flips the flag, so calling it only while the warehouse is shown always
		// lands back on the bag and rebuilds the list.
		if (!isBagList)
		{
			ClickBagButton();
		}

		// Must follow the clearing of the material list, because CreateCurrentItemList hides
		// stacks that are wholly in that list.
		CreateCurrentItemList();

		CreateNoSelectedBar();

		mane.SetUpgradeItemInfoDispBar(m_DispBar);

		// baseLv is read from the preview bar after SetUpgradeItemInfoDispBar fills it, and
		// maxLvExp depends on baseLv, so these steps must stay in this order.
		baseLv = m_DispBar.CurrentLv;
		maxLvExp = mane.CalcExpToMax(mane.upgradeTargetItem.itemNo, mane.upgradeTargetItem.arousal_count ?? (byte)0, baseLv);

		m_BagBarList.ScrollReset();
		WindowUpdate();

		// Focus targets are rebuilt because the bar lists were recreated.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Returns the experience still missing to pass compareLv or, for Astra items beyond upgMaxLv,
	/// the room left in the stock. It reads baseLv, compareLv, attachedExp and sumExp, so it must
	/// run after UpdateEQUpgradeDispBarExp has refreshed them in the same CalculateExpAndCost pass.
	/// </summary>
	int CalcExpToNext(int itemNo, byte arousal_count)//総合強化前経験値と素材から必要経験値計算
	{
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

		ItemLevelElement baseLvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(baseLv);
		// With no preview level above the base, it aims at the next level.
		if(compareLv <= 0 || compareLv == baseLv)
		{
			compareLv = baseLv + 1;
		}
		ItemLevelElement comparelvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(compareLv);

		// Missing level data yields 0.
		if(baseLvElem == null || comparelvElem == null)
			return 0;

		// Past the item's upgrade cap only Astra items can still take experience; all other items
		// return 0.
		if(compareLv > item.upgMaxLv)
		{
			if(item.isAstra)
			{
				ItemAstraStockExpElement astraExp = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.Find((int)item.itemLv);
				ItemLevelElement maxLvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find((int)item.upgMaxLv);

				// When the item is already at the cap, the room left is the stock maximum minus
				// the current and added experience, never below 0. Example: exp_max 500, bar Exp
				// 120 and sumExp 200 give 180.
				if(baseLv == item.upgMaxLv)
				{
					return Mathf.Max(astraExp.exp_max - m_DispBar.Exp - sumExp, 0);
				}

				// Otherwise part of sumExp is first spent climbing to the cap. restLvExp is the
				// level-table gap between the base and the start of the cap level, and what
				// remains spills into the stock.
				int restLvExp = Mathf.Max(maxLvElem.exp - maxLvElem.needExp - baseLvElem.exp, 0);

				return Mathf.Max(astraExp.exp_max - (sumExp - restLvExp - (maxLvElem.needExp - m_DispBar.Exp)), 0);
			}

			return 0;
		}

		// Each arousal multiplies the level gap by 1.2. Example: with arousal 2 and a gap of 500,
		// (int)(500 × 1.44) = 720, from which attachedExp and sumExp are taken.
		float multiplier = 1;
		if (arousal_count > 0)
		{
			multiplier = Mathf.Pow(1.2f, (float)arousal_count);
		}

		int ret = (int)((comparelvElem.exp - baseLvElem.exp) * multiplier) - attachedExp - sumExp;

		return ret;
	}

	#region Scroll

	/// <summary>
	/// Refills the visible recycled material bars with entries starting at startIndex, one entry
	/// per bar.
	/// </summary>
	private void UpdateMaterialPanel(int startIndex)
	{
		if (m_NotSelectedBar != null)
		{
			return;
		}
		
		foreach (EQUpgradeItemBar bar in m_MaterialBarList.list)
		{
			bar.Item = m_MaterialItemList[startIndex];

			//	ステータス情報表示

			bar.SwitchStatusDetail(m_EquipInfoStatus);


			//--- データ表示終わり

			startIndex++;
		}
	}

	/// <summary>
	/// Does the same refill for the source bars, and also decides for each bar whether it can be
	/// picked.
	/// </summary>
	public void UpdateBagPanel(int startIndex)
	{
		if(m_NotExistBar != null)
		{
			return;
		}

		foreach(EQUpgradeItemBar bar in m_BagBarList.list)
		{
			bar.Item = m_CurrentItemList[startIndex];

			//	装備情報表示
			//	装備のステータス情報表示　表示非表示

			bar.SwitchStatusDetail(m_EquipInfoStatus);

			//--- データ表示終わり


			if(m_MaterialItemList.Count >= maxMaterialCount )	//	最大数より多かったら不可に
			{
				// The count limit is checked before the level cap, so when both hold, the bar
				// shows the count message.
				bar.DisableSelect(StringTable.GetStringTable( 342));
			}
			else if(isLvMax)
			{
				bar.DisableSelect(StringTable.GetStringTable( 1648));
			}
			else
			{
				bar.EnableSelect();
			}

			startIndex++;
		}
	}

	/// <summary>
	/// バッグのバーをクリックしたとき
	/// </summary>
	/// <param name="barObject"></param>
	/// <returns></returns>
	private IEnumerator ClickBagBar(GameObject barObject)
	{
		//	最大数　最大経験値　数オーバーしたら出来ない

		if(isLvMax || maxMaterialExp < sumExp || maxMaterialCount <= m_MaterialItemList.Count)
			yield break;

		// The guard above stops picks when the level cap is reached, when the experience limit is
		// already passed or when the material list is full.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		EQUpgradeItemBar bar = barObject.GetComponent<EQUpgradeItemBar>();

		// Equipped or non-upgradable items only get an information dialog, and nothing is added.
		if(bar.IsEquip)
		{
			//	ここに装備のチェック
			//	選ばれたアイテムは装備中ですと
			yield return CreateOKWindow(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MATD_TITLE), mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_EQUIP_MSG));
		}
		else if(!bar.IsUpg)
		{
			//	ここに強化不可のチェック
			//	選ばれたアイテムは使用できません
			yield return CreateOKWindow(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MATD_TITLE), mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_NOT_USE));
		}
		else
		{
			int maxCount = bar.Count;

			// Limits the count to what still fits below maxLvExp, rounded up. Example: maxLvExp
			// 1000, sumExp 700 and 5 items of upgExp 80 give 400 > 300, so maxCount = ceil(3.75) =
			// 4.
			int restExp = maxLvExp - sumExp;

			if(restExp < bar.Count * bar.Item.itemElement.upgExp)
			{
				maxCount = Mathf.CeilToInt((float)restExp / (float)bar.Item.itemElement.upgExp);
			}

			// With isDetCheck off, the choice goes to the count window, capped at maxCount, and
			// this method ends there.
			if(!mane.isDetCheck)//コンフィグで１件ずつチェックを外してあったら件数指定無しで確定
			{
				//１件指定
				mane.ChangeCountWindow(bar, maxCount, EQUpgradeCountWindow.WINDOW_MODE.ADD);
			}
			else
			{
				//複数

				if(mane.isCntCheck )
				{//一個ずつ追加
					//1だったら追加しない
					//0はありえない
					//1より大きかったら
					if(1 < bar.Item.itemCount )
					{
						// Stacks of more than one go to the count-only window; single items fall
						// through and are added directly.
						mane.ChangeCountOnlyWindow(bar ,maxCount ,EQUpgradeCountOnlyWindow.WINDOW_MODE.ADD);

						yield break;
					}
				}

				//最大経験値と最大所持金のチェック
				int totalExp = sumExp + mane.CalcurateUpgradeExp(bar.Item) * maxCount;

				// totalExp uses CalcurateUpgradeExp for maxCount items. Going over maxMaterialExp,
				// or a price on raw experience above maxMoneyValue, shows a dialog instead of
				// adding; the price check uses the full bar.Count.
				if(maxMaterialExp < totalExp)
				{	//	超えるよ　怒られる
					// CreateOKFrameWindow hides this panel, and this click action shows it again.
					yield return CreateOKFrameWindow(() => { gameObject.SetActive(true); } ,StringTable.GetStringTable( 1646) ,string.Format(StringTable.GetStringTable( 1647) ,maxMaterialExp));
				}
				else if(maxMoneyValue < EQUpgradeWindowManager.inst.PriceCalc(nonCorrectionMaterialExp + bar.Item.itemElement.upgExp * bar.Count))
				{
					yield return CreateOKFrameWindow(() => { gameObject.SetActive(true); } ,StringTable.GetStringTable( 1649) ,string.Format(StringTable.GetStringTable( 1650) ,maxMoneyValue));
				}
				else
				{
					MaterialAdd(bar);
				}

				// Runs after every outcome, so the labels and bar states match the list.
				WindowUpdate();
			}
		}
	}

	/// <summary>
	/// 素材リストのバーをクリックしたとき
	/// </summary>
	private void ClickMatbar(GameObject component)
	{
		// Removes a picked material, either through a count window or directly.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		EQUpgradeItemBar bar = component.GetComponent<EQUpgradeItemBar>();

		if(bar == null)
		{
			return;
		}

		if(!mane.isDetCheck)//コンフィグで１件ずつチェックを外してあったら件数指定無しで確定
		{//個別だったら件数指定しない。一件だけ削除する
			// Without isDetCheck the delete count window opens with the bar's whole count.
			mane.ChangeCountWindow(bar, bar.Count, EQUpgradeCountWindow.WINDOW_MODE.DEL);
		}
		else
		{//複数
			if(mane.isCntCheck )
			{//一個ずつ削除
				//1だったら
				//0はありえない
				//1より大きかったら
				if(1 < bar.Item.itemCount )
				{
					// Stacks of more than one ask how many to remove; single items are removed at
					// once.
					mane.ChangeCountOnlyWindow(bar ,bar.Count,EQUpgradeCountOnlyWindow.WINDOW_MODE.DEL);
					return;
				}
			}

			MaterialRemove(bar);
			WindowUpdate();
		}
	}

	#endregion

	#region Material

	public void MaterialAdd(InventoryListResponsePacket.Bag item)
	{
		// Entry point taking a Bag whose itemCount is the amount to move. It finds the source bar
		// with the same itemUniqueNo, loads the given item into it and reuses the bar-based add,
		// so it relies on such a bar existing in m_BagBarList.
		int itemIndex = m_CurrentItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
		EQUpgradeItemBar bar = m_BagBarList.Find(it => it.Item.itemUniqueNo == item.itemUniqueNo);
		bar.Item = item;

		this.MaterialAdd(bar);
	}

	private void MaterialAdd(EQUpgradeItemBar bar)
	{
		//	NoSelectedBarを消す
		DestroyNoSelectedBar();

		// The item data supplies maxStack for the cap below; the placeholder was removed just
		// above because a material is about to be listed.
		ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(bar.Item.itemNo);
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		//複数の選択点一個
		var selectItem = bar.Item;
		// Entries in each list are matched by itemUniqueNo.
		int selectedListIndex = m_CurrentItemList.FindIndex(it => it.itemUniqueNo == selectItem.itemUniqueNo);
		int materialIndex = m_MaterialItemList.FindIndex(it => it.itemUniqueNo == selectItem.itemUniqueNo);

		// The amount moved is capped at the item's maxStack, then at the remaining room below
		// maxLvExp, rounded up as in ClickBagBar.
		if(bar.Count > itemElem.maxStack)
		{
			selectItem.itemCount = itemElem.maxStack;
		}

		int rest = maxLvExp - sumExp;

		if(rest < selectItem.itemCount * selectItem.itemElement.upgExp)
		{
			selectItem.itemCount = Mathf.CeilToInt((float)rest / (float)selectItem.itemElement.upgExp);
		}

		// A new unique number adds an entry and a bar at the bottom; a known one only adds to its
		// count.
		if(materialIndex < 0)
		{
			m_MaterialItemList.Add(selectItem);
			//	bar追加
			m_MaterialBarList.CreateAddBar("ui/EquipUpgrade/EQUpgradeItemBar");
			m_MaterialBarList.RepositionBottom();
		}
		else
		{
			InventoryListResponsePacket.Bag materialItem = m_MaterialItemList[materialIndex];
			materialItem.itemCount += selectItem.itemCount;
			m_MaterialItemList[materialIndex] = materialItem;
		}

		// Remaining source count. At zero the stack leaves the source list and its bar is
		// destroyed while the scroll position is held. Example: 5 held and 3 moved leave 2.
		int itemCnt = m_CurrentItemList[selectedListIndex].itemCount - selectItem.itemCount;		//選択したアイテムの総数から選択したアイテムの数を引く

		if(itemCnt == 0)		// 残数がなくなったら
		{
			m_CurrentItemList.RemoveAt(selectedListIndex);
			//	bar破棄
			m_BagBarList.DestroyBar(bar);
			m_BagBarList.RepositionHoldScroll();
		}
		else
		{
			InventoryListResponsePacket.Bag item = m_CurrentItemList[selectedListIndex];
			item.itemCount = itemCnt;
			m_CurrentItemList[selectedListIndex] = item;
		}

		// An emptied source list shows the placeholder, which also clears the remaining bars.
		if(m_CurrentItemList.Count <= 0)
		{
			CreateNotExistBar();
		}
	}

	public void MaterialRemove(InventoryListResponsePacket.Bag item)
	{
		// Mirror of the Bag-based MaterialAdd: the given item's count is the amount to take back.
		int itemIndex = m_MaterialItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
		EQUpgradeItemBar bar = m_MaterialBarList.Find(it => it.Item.itemUniqueNo == item.itemUniqueNo);
		bar.Item = item;

		this.MaterialRemove(bar);
	}

	private void MaterialRemove(EQUpgradeItemBar bar)
	{
		//	B(bar.obj)を消して アイテム返す
		InventoryListResponsePacket.Bag selectItem = bar.Item;
		// Returns a material to the source list: its count is added to an existing entry, or the
		// item is re-inserted when the whole stack had left the list.
		int bagListIndex = m_CurrentItemList.FindIndex(it => it.itemUniqueNo == selectItem.itemUniqueNo);		//所持リスト
		int materialListIndex = m_MaterialItemList.FindIndex(it => it.itemUniqueNo == selectItem.itemUniqueNo);//素材リスト


		// Re-insertion happens only when the item belongs to the source being shown and passes the
		// current category or filter; otherwise the item simply leaves the material list.
		if(bagListIndex < 0)
		{
			bool isExistList = false;
			EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

			ItemSortFilterWindow.SortFilterSettings sortFilterSettings;
			if (isBagList)
			{
				isExistList = mane.bagList.FindIndex(it => it.itemUniqueNo == selectItem.itemUniqueNo) >= 0;
				sortFilterSettings = m_bagSortFilterSettings;
			}
			else
			{
				isExistList = mane.warehouseList.FindIndex(it => it.itemUniqueNo == selectItem.itemUniqueNo) >= 0;
				sortFilterSettings = m_garageSortFilterSettings;
			}

			if (isExistList)
			{
				bool isCategory = false;

				// ALL accepts everything, SORT_FILTER asks the settings of the active source, and
				// the other categories compare the item's kind with the table.
				switch(m_NowCategory)
				{
					case CATEGORY.ALL:
					{
						isCategory = true;
						break;
					}
					case CATEGORY.SORT_FILTER:
					{
						if (sortFilterSettings.isEnableItemKindFilter(selectItem.itemElement))
						{
							isCategory = true;
						}
						break;
					}
					default:
					{
						// GetCategoryFromItemElementKind gives null for kinds missing from the
						// table, and null never matches.
						int? nowCategory = (mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER)
											? -1
											: GetCategoryFromItemElementKind(selectItem.itemElement.itemKind);
						if (nowCategory.HasValue && m_NowCategory == (CATEGORY)nowCategory.Value)
						{
							isCategory = true;
						}
						break;
					}
				}

				// The returned item is placed by SortUpgExp, and one more bar is created so that
				// the bar count follows the list length.
				if (isCategory)		//今見てるページの時だけ。見てなかったらリストに戻さない
				{										
					DestroyNotExistBar();							//アイテムが空だったときに作られるバーを消す

					m_CurrentItemList.Add(bar.Item);				//所持リストに素材リストから外したアイテムを追加
							
					SortUpgExp();									//表示バーソート

					//	bar追加
					m_BagBarList.CreateAddBar("ui/EquipUpgrade/EQUpgradeItemBar");
					m_BagBarList.RepositionHoldScroll();
				}
			}
		}
		else
		{
			// The source still holds part of the stack, so only bar.Count is added back.
			InventoryListResponsePacket.Bag item = m_CurrentItemList[bagListIndex];
			item.itemCount += bar.Count;
			m_CurrentItemList[bagListIndex] = item;
		}

		// Subtracts the amount taken back from the material entry. At zero the entry and its bar
		// go, and an empty list brings the placeholder back.
		int itemCnt = m_MaterialItemList[materialListIndex].itemCount - selectItem.itemCount;

		if(itemCnt == 0)		// 素材の数が0になったら
		{
			m_MaterialItemList.Remove(bar.Item);
			//	bar破棄
			m_MaterialBarList.DestroyBar(bar);
			m_MaterialBarList.RepositionHoldScroll();
		}
		else
		{
			InventoryListResponsePacket.Bag item = m_MaterialItemList[materialListIndex];
			item.itemCount = itemCnt;
			m_MaterialItemList[materialListIndex] = item;
		}

		if(m_MaterialItemList.Count <= 0)
		{
			CreateNoSelectedBar();
		}
	}

	/// <summary>
	/// BagBarにNotExistBarを作る
	/// </summary>
	private void CreateNotExistBar()
	{
		// Destroys all source bars first, then shows the single placeholder bar; later calls only
		// refresh its message.
		m_BagBarList.AllBarDestroy();

		if(m_NotExistBar == null)
		{
			m_NotExistBar = CommonApiBase.CreateUi(
				m_BagBarScrollPanel.BarRoot.gameObject,
				m_BagBarScrollPanel.BarRoot.name,
				"ui/EquipUpgrade/EQUpgradeItemBar",
				true
			).GetComponent<EQUpgradeItemBar>();
			m_NotExistBar.gameObject.name = "NotExistBar";
			m_BagBarList.AddBar(m_NotExistBar);

			m_NotExistBar.NotExist(StringTable.GetStringTable( 343));
			// The placeholder is visible only when the list is really empty.
			m_NotExistBar.gameObject.SetActive(m_CurrentItemList.Count <= 0);

			m_BagBarScrollPanel.ScrollReset();
		}
		else
		{
			m_NotExistBar.NotExist(StringTable.GetStringTable( 343));
		}

	}

	/// <summary>
	/// Clearing the reference is what lets UpdateBagPanel fill bars again.
	/// </summary>
	private void DestroyNotExistBar()
	{
		if(m_NotExistBar != null)
		{
			m_BagBarList.DestroyBar(m_NotExistBar);
			m_NotExistBar = null;
		}
	}

	/// <summary>
	/// Material-side twin of CreateNotExistBar.
	/// </summary>
	private void CreateNoSelectedBar()
	{
		m_MaterialBarList.AllBarDestroy();

		if(m_NotSelectedBar == null)
		{
			m_NotSelectedBar = CommonApiBase.CreateUi(
				m_MatBarScrollPanel.BarRoot.gameObject,
				m_MatBarScrollPanel.BarRoot.name,
				"ui/EquipUpgrade/EQUpgradeItemBar",
				true
			).GetComponent<EQUpgradeItemBar>();
			m_NotSelectedBar.gameObject.name = "NotSelectedBar";
			m_MaterialBarList.AddBar(m_NotSelectedBar);

			m_NotSelectedBar.NotExist(StringTable.GetStringTable( 343));
			m_NotSelectedBar.gameObject.SetActive(m_MaterialItemList.Count <= 0);

			m_MatBarScrollPanel.ScrollReset();
		}
		else
		{
			m_NotSelectedBar.NotExist(StringTable.GetStringTable( 343));
		}
	}

	/// <summary>
	/// Clearing the reference lets UpdateMaterialPanel run again.
	/// </summary>
	private void DestroyNoSelectedBar()
	{
		if(m_NotSelectedBar != null)
		{
			m_MaterialBarList.DestroyBar(m_NotSelectedBar);
			m_NotSelectedBar = null;
		}
	}

	#endregion
	
	/// <summary>
	/// 表示の更新
	/// </summary>
	public void WindowUpdate()
	{
		// Recalculation comes first because UpdateBagPanel reads isLvMax and the totals that this
		// call sets.
		CalculateExpAndCost();

		UpdateBagPanel(m_BagBarList.topIndex);
		UpdateMaterialPanel(m_MaterialBarList.topIndex);

		// The count label turns red once the limit is reached, which is the same point where bag
		// bars are disabled.
		m_MaterialCountLabel.text = ((m_MaterialItemList.Count >= maxMaterialCount) ? RED_COLOR : WHITE_COLOR) +
			string.Format(StringTable.GetStringTable( 1707), m_MaterialItemList.Count, maxMaterialCount);						//	「20/20」表記

		// OK can be pressed only when at least one material is selected.
		EnableOKButton(m_MaterialItemList.Count > 0);
		UpdateFocus();
	}

	private void EnableOKButton(bool enable)
	{
		// Disabling the collider is what blocks clicks; the colours only show the state.
		m_OKButtonColider.enabled = enable;
		Color c = enable ? UnityEngine.Color.white : UnityEngine.Color.gray;
		m_OKButtonLabel.color = c;
		m_OKButtonSprite.color = c;
		m_OKButton.defaultColor = UnityEngine.Color.white;
	}

	#endregion

	/// <summary>
	/// Rebuilds the source list from the manager's bag or warehouse list. It applies the
	/// exclusions, the category or sort filter and the optional config filters, then sorts the list
	/// and resizes the bar list.
	/// </summary>
	private void CreateCurrentItemList()
	{
		// The previous length decides below whether the bar list needs resizing.
		int nowListNum = m_CurrentItemList.Count;

		m_CurrentItemList.Clear();
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		List<InventoryListResponsePacket.Bag> all = new List<InventoryListResponsePacket.Bag>();
		List<InventoryListResponsePacket.Bag> default_record = new List<InventoryListResponsePacket.Bag>();

		ItemSortFilterWindow.SortFilterSettings sortFilterSettings = m_bagSortFilterSettings;

		// The upgrade target is always excluded, and bag items are also matched against
		// m_EquipAllItemList by unique number.
		if(isBagList)
		{
			foreach(var item in mane.bagList)
			{
				if(item.itemUniqueNo == mane.upgradeTargetItem.itemUniqueNo)
				{
					continue;
				}

				if(mane.m_EquipAllItemList.FindIndex(check => check.itemUniqueNo == item.itemUniqueNo) >= 0)
				{
					continue;
				}

				all.Add(item);
			}
			sortFilterSettings = m_bagSortFilterSettings;
		}
		else
		{
			foreach(var item in mane.warehouseList)
			{
				if(item.itemUniqueNo == mane.upgradeTargetItem.itemUniqueNo)
				{
					continue;
				}

				all.Add(item);
			}
			sortFilterSettings = m_garageSortFilterSettings;
		}

		for(int listIndex = 0;listIndex < all.Count;listIndex++)
		{
			// Locked items, items contained in m_EquipAllItemList and items with upgExp 0 never
			// reach the list.
			if (all[listIndex].locked)
				continue;

			int exp = GlobalResources.GLOBAL_RESOURCES.itemData.find(all[listIndex].itemNo).upgExp;         // 素材の経験値取得

			// 強化中の素材があったら素材に使えない
			if(mane.m_EquipAllItemList.Contains(all[listIndex]) || exp == 0)
			{
				continue;
			}

			// 売却アイテムに入っているアイテムは、素材に使えない(売却専用画面に移る)
			int sellItemCount = SellItem_GetCount(all[listIndex].itemUniqueNo);

			// SellItem_GetCount returns how many of this stack are already in the material list,
			// and a stack whose whole count is there is hidden. Partly used stacks are added with
			// the count from the source list.
			if(sellItemCount == all[listIndex].itemCount)
			{
				continue;
			}

			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(all[listIndex].itemNo);

			// In the new sort-filter mode the kind check is bypassed with -1; otherwise kinds not
			// in the table (null) are dropped next.
			int? nowCategory = (mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER)
								? -1
								: GetCategoryFromItemElementKind(item.itemKind);

			// カテゴリ選択

			if(nowCategory == null)
			{
				continue;
			}

			// カテゴリリスト :	強化石
			if (m_NowCategory == CATEGORY.UNIQUE)
			{
				// UNIQUE shows only enhance stones, whatever their kind.
				if (!all[listIndex].itemElement.isEnhanceStoneItem)
				{
					continue;
				}
			}
			// カテゴリリスト :	　選択したやつ
			else if ((nowCategory != (int)m_NowCategory || nowCategory == null) && m_NowCategory != CATEGORY.ALL &&
					!(mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER))
			{
				// Other categories need the kind's category to equal the chosen one, except for
				// ALL and the new sort-filter mode.
				continue;
			}

			// フィルタリスト

			if(mane.isEQItemCheck)
			{
				// With isEQItemCheck on, weapons and non-accessory clothing are kept only when
				// their own Exp is 0 and inUpgradeCount is 1. The dictionaries are indexed
				// directly, so every such item needs an entry there.
				if(item.itemKind == (int)CommonItemKind.WEAPON)		//	武器フィルタ
				{
					ItemInfoWeaponResponsePacket weaponBuf = mane.m_WeaponUniqueDict[all[listIndex].itemUniqueNo];

					//	武器経験地と使用状態
					if((weaponBuf.Exp != 0) || (weaponBuf.inUpgradeCount != 1))
					{
						continue;
					}
				}
				else if(item.itemKind == (int)CommonItemKind.CLOTH && item.itemsubKind != (int)ItemElement.ClothingSubKind.ACCESSORY)		//	防具フィルタ
				{
					ItemInfoClothingResponsePacket clothBuf = mane.m_ClothUniqueDict[all[listIndex].itemUniqueNo];

					if((clothBuf.Exp != 0) || (clothBuf.inUpgradeCount != 1))
					{
						continue;
					}
				}
			}


			// With isRareItemCheck on, an item is dropped when rare >= 3 and it is not an enhance
			// stone, or when arousal_count > 0 or monster_type > 0 (&& binds before ||). A weapon
			// or clothing item is also dropped when it has an element or any filled slot.
			if(mane.isRareItemCheck)
			{
				//レア度・進化・作成・インライン・エレメントがついているやつはみれない
				if(item.rare >= 3 && !all[listIndex].itemElement.isEnhanceStoneItem || (all[listIndex].arousal_count ?? (byte)0) > 0 || all[listIndex].monster_type > 0)
				{
					continue;
				}

				if(item.itemKind == (int)CommonItemKind.WEAPON)
				{
					ItemInfoWeaponResponsePacket weaponBuf = mane.m_WeaponUniqueDict[all[listIndex].itemUniqueNo];

					if(weaponBuf.element_no > 0)
					{
						continue;
					}

					bool isSlot = false;

					for(int i = 0;i < weaponBuf.slot_item_no.Length; i++)
					{
						if(weaponBuf.slot_item_no[i] > 0)
						{
							isSlot = true;
							break;
						}
					}

					if(isSlot)
					{
						continue;
					}
				}
				else if(item.itemKind == (int)CommonItemKind.CLOTH)
				{
					ItemInfoClothingResponsePacket clothBuf = mane.m_ClothUniqueDict[all[listIndex].itemUniqueNo];

					if(clothBuf.element_no > 0)
					{
						continue;
					}

					bool isSlot = false;

					for(int i = 0;i < clothBuf.slot_item_no.Length; i++)
					{
						if(clothBuf.slot_item_no[i] > 0)
						{
							isSlot = true;
							break;
						}
					}

					if(isSlot)
					{
						continue;
					}
				}
			}

			// In the new mode the settings decide which kinds pass.
			if (mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER)
			{
				if (!sortFilterSettings.isEnableItemKindFilter(item))
				{
					// カテゴリも、フィルタ＆ソートもどっちもif文を抜けたら
					continue;
				}
			}

			m_CurrentItemList.Add(all[listIndex]);			// リストに追加
		}

		// In sort-filter mode items are wrapped with their index and element, then filtered and
		// sorted by ExecFilterSort and unwrapped from metaData. Entries whose metaData is not a
		// Bag are dropped.
		if (mane.IsUseNewFilterSort && m_NowCategory == CATEGORY.SORT_FILTER)
		{
			//	フィルタソート
			List<SortFilterUtil.SortItemInfo> sortItemInfo = new List<SortFilterUtil.SortItemInfo>();
			foreach (var item in m_CurrentItemList)
			{
				sortItemInfo.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, (object)item));
			}
			SortFilterUtil.ExecFilterSort(ref sortItemInfo, sortFilterSettings);

			m_CurrentItemList.Clear();
			foreach (var item in sortItemInfo)
			{
				var bagItem = item.metaData as InventoryListResponsePacket.Bag?;
				if (bagItem.HasValue)
				{
					m_CurrentItemList.Add(bagItem.Value);
				}
			}

			// The OLDER sort mode is replaced by the upgExp order.
			if (sortFilterSettings.SortMode == SortFilterUtil.SortKind.OLDER)
			{
				//	デフォルトの並び順なら指定並び
				SortUpgExp();
			}

			//	プルダウンのテキストを変えちゃう
			m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(sortFilterSettings);
		}
		else
		{
			SortUpgExp();									//表示バーソート
		}

		// An empty list gets the placeholder. A changed length removes the placeholder and sizes
		// the bar list to the new count, and with an equal length the existing bars are reused.
		if(m_CurrentItemList.Count <= 0)
		{
			CreateNotExistBar();
		}
		else if(Mathf.Abs(nowListNum - m_CurrentItemList.Count) >= 1 ||
			(nowListNum == 0 && m_CurrentItemList.Count == 1))	//バーの数を調整
		{
			DestroyNotExistBar();
			m_BagBarList.SetBarSpaceSize("ui/EquipUpgrade/EQUpgradeItemBar", m_CurrentItemList.Count);
		}
	}

	/// <summary>
	/// Linear lookup from item kind to category number through the conversion table; the first
	/// match wins, and it returns null when nothing matches.
	/// </summary>
	private int? GetCategoryFromItemElementKind(byte _kind)
	{
		for (int i = 0; i < m_CategoryConvert.Length; i++)
		{
			if ((int)m_CategoryConvert[i].itemElemKind == _kind)
			{
				return (int)m_CategoryConvert[i].category;
			}
		}

		return null;

	}

	/// <summary>
	/// Counts how many of a stack sit in the material list, or 0 when the stack is not there.
	/// </summary>
	private int SellItem_GetCount(long _itemUniqueNo)
	{
		int itemIndex = m_MaterialItemList.FindIndex(item => item.itemUniqueNo == _itemUniqueNo);

		if(itemIndex < 0)
		{
			return 0;
		}

		return m_MaterialItemList[itemIndex].itemCount;
	}

	/// <summary>
	/// 獲得経験値と必要コストの計算
	/// </summary>
	public void CalculateExpAndCost()
	{
		// Recomputes sumExp, nonCorrectionMaterialExp, the preview, sumPrice and the next-level
		// label from scratch on each call.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		sumExp = nonCorrectionMaterialExp = 0;


		foreach(var elem in m_MaterialItemList)
		{
			var element = GlobalResources.GLOBAL_RESOURCES.itemData.find(elem.itemNo);
			int addExp = 0;

			// Base value is upgExp per item × count, and both totals start from it.
			addExp = element.upgExp * elem.itemCount; 

			//補正計算前のぶん

			nonCorrectionMaterialExp += element.upgExp * elem.itemCount;

			//無強化補正とシリーズ補正
			var upgItem = mane.upgradeTargetItem.itemElement;

			// An item with the same number as the target gets ×1.5, and one of the same kind and
			// sub-kind gets ×1.25, floored. Example: upgExp 100 × 2 = 200 becomes 250 for a
			// same-kind item.
			if(elem.itemNo == mane.upgradeTargetItem.itemNo)
			{//自分は素材に出来ないがまぁ、判定してやれ
				//1.5倍
				addExp = Mathf.FloorToInt(addExp * 1.5f);
			}
			else if(element.itemKind == upgItem.itemKind && element.itemsubKind == upgItem.itemsubKind)
			{//1.25倍
				addExp = Mathf.FloorToInt(addExp * 1.25f);
			}
			
			//経験値
			if(element.itemKind == (byte)ItemElementBase.ItemKind.WEAPON)
			{
				// Weapons and clothing also pass on a third of their own growth: (Exp +
				// level-table exp at inUpgradeCount) / 3, floored. It is added once per entry,
				// whatever the itemCount; for example, Exp 30 and table exp 60 add 30.
				int totalExp = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(mane.m_WeaponUniqueDict[elem.itemUniqueNo].inUpgradeCount).exp;

				addExp += Mathf.FloorToInt((mane.m_WeaponUniqueDict[elem.itemUniqueNo].Exp + totalExp) / 3f);
			}
			else if(element.itemKind == (byte)ItemElementBase.ItemKind.CLOTHING)
			{
				int totalExp = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(mane.m_ClothUniqueDict[elem.itemUniqueNo].inUpgradeCount).exp;

				addExp += Mathf.FloorToInt((mane.m_ClothUniqueDict[elem.itemUniqueNo].Exp + totalExp) / 3f);
			}

			sumExp += addExp;
		}

		// Must come before CalcExpToNext, which reads the compareLv and attachedExp set through
		// the preview callback.
		UpdateEQUpgradeDispBarExp(sumExp);

		//	価格計算
		sumPrice = mane.PriceCalc(nonCorrectionMaterialExp);

		// The arousal count defaults to 0 when it is absent.
		nextLvExp = CalcExpToNext(mane.upgradeTargetItem.itemNo, mane.upgradeTargetItem.arousal_count ?? (byte)0);

		m_ExpLabel.text = string.Format(StringTable.GetStringTable( 1651), CommonUtil.GetTextOfMoneyAmount(nextLvExp));

		// The cost turns red when it is above the money held, and the trailing white tag resets
		// the colour.
		if(sumPrice <= mane.HaveMoney)
		{
			m_CostLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(sumPrice) + " G";
		}
		else
		{
			m_CostLabel.text = RED_COLOR + CommonUtil.GetTextOfMoneyAmount(sumPrice) + " G" + WHITE_COLOR;
		}
	}

	/// <summary>
	/// 強化素材による経験値変化を表示
	/// </summary>
	/// <param name="UpgradeExp"></param>
	void UpdateEQUpgradeDispBarExp(long UpgradeExp)
	{
		// Updates the preview bar with the added experience and sets isLvMax.
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		int upgradeLv = 0;
		// The callback records the resulting level and experience, and compareLv becomes that
		// level + 1.
		mane.SetUpgradeItemInfoDispBar(m_DispBar, (int)UpgradeExp, (lv,exp) =>
		{
			upgradeLv = compareLv = lv;
			compareLv++;
			attachedExp = exp;
		});

		// Reaching upgMaxLv counts as maxed for normal items; Astra items count as maxed only once
		// their experience stock is full as well.
		if(mane.upgradeTargetItem.itemElement.upgMaxLv <= upgradeLv)
		{
			if(mane.upgradeTargetItem.itemElement.isAstra)
			{
				ItemAstraStockExpElement exp = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.Find((int)mane.upgradeTargetItem.itemElement.itemLv);

				// Example for an item already at the cap: exp_max 500, bar Exp 200 and sumExp 300
				// give 0, so isLvMax is true.
				if(baseLv == mane.upgradeTargetItem.itemElement.upgMaxLv)
				{
					isLvMax = (exp.exp_max - (m_DispBar.Exp + sumExp)) <= 0;
				}
				else
				{
					ItemLevelElement baseLvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(baseLv);

					ItemLevelElement maxLvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(
						(int)mane.upgradeTargetItem.itemElement.upgMaxLv);

					// Same split as in CalcExpToNext: experience is first spent reaching the cap,
					// and the rest fills the stock.
					int restLvExp = Mathf.Max((maxLvElem.exp - maxLvElem.needExp) - baseLvElem.exp, 0);

					isLvMax = ((exp.exp_max) - (sumExp - restLvExp - (maxLvElem.needExp - m_DispBar.Exp))) <= 0;
				}
			}
			else
			{
				isLvMax = true;
			}
		}
		else
		{
			isLvMax = false;
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name; unknown names do nothing.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
			case "BagButton":			//	バッグに切り替える押下
				ClickBagButton();
				break;
			case "EquipInfoButton":		//　素材装備情報表示
				ClickEquipInfoButton();	
				break;
			case "BackButton":			//	戻る押下
				// The Back button and the back key both leave through ChangeUpgradeSelectWindow
				// with the same arguments.
				EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(false, true);
				break;
			case "OKButton":			//	決定押下
				StartCoroutine(ClickDecideButton());
				break;
		}
	}

    /// <summary>
    /// Ignored while the sort-filter window is open, because m_isBackKey is false then.
    /// </summary>
    public override void OnBackKey()
	{
        if (m_isBackKey)
        {
            EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(false, true);
        }
	}

	/// <summary>
	/// カテゴリボタン
	/// </summary>
	/// <param name="cat"></param>
	private void ClickCategory(CATEGORY cat)
	{
		// Rebuilds the list, then resets the scroll and refills from the top.
		m_NowCategory = cat;
		CreateCurrentItemList();
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel(m_BagBarScrollPanel.BarRoot.topIndex);
	}


	/// <summary>
	/// バッグボタン
	/// </summary>
	private void ClickBagButton()
	{
		isBagList = !isBagList;

		if(isBagList)									//	バッグの方を向いていたら倉庫に行くテキスト
		{
			m_BagButtonLabel.text = StringTable.GetStringTable( 1629);
		}
		else
		{
			m_BagButtonLabel.text = StringTable.GetStringTable( 1630);
		}

		// Switching source rebuilds the list with that source's sort-filter settings, and the
		// material list is kept.
		CreateCurrentItemList();
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel(m_BagBarScrollPanel.BarRoot.topIndex);

	}

	/// <summary>
	/// 素材装備情報ボタン
	/// </summary>
	private void ClickEquipInfoButton()
	{
		// Flips the detail display on every bar in both lists; bars refilled later read the same
		// flag.
		m_EquipInfoStatus = !m_EquipInfoStatus;

		if(m_EquipInfoStatus)									//	ステータスを向いていたら表示テキストに
		{
			m_EquipInfoButtonLabel.text = StringTable.GetStringTable( 1706);
		}
		else
		{
			m_EquipInfoButtonLabel.text = StringTable.GetStringTable( 1705);
		}



		foreach (var item in m_BagBarList.list)
		{
			item.SwitchStatusDetail(m_EquipInfoStatus);
		}

		foreach (var item in m_MaterialBarList.list)
		{
			item.SwitchStatusDetail(m_EquipInfoStatus);
		}
	}

	private IEnumerator ClickDecideButton()
	{
		yield return ExcecDecide();
	}

	/// <summary>
	/// The price is recomputed from raw experience, while the check window receives sumPrice and
	/// sumExp from the last CalculateExpAndCost.
	/// </summary>
	public IEnumerator ExcecDecide()
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		int price = mane.PriceCalc(nonCorrectionMaterialExp);

		//	強化に必要な量のぜにを持っていたら
		//	確認ウィンドウへ
		if(price <= mane.HaveMoney)
		{
			mane.ChangeUpgradeCheckWindow(sumPrice, sumExp);
		}
		else
		{//	そこそこのお金を持ってないと強化できへんねん。。。
			yield return CreateOKWindow(StringTable.GetStringTable( 1663), mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_MONEY_LOW));
		}
	}

	private void SortFilterClick()
	{
		// Opens the sort-filter window with the settings of the source being shown. This panel and
		// the back key stay off until the window returns.
		ItemSortFilterWindow.SortFilterSettings setting = (isBagList ? m_bagSortFilterSettings : m_garageSortFilterSettings);

		gameObject.SetActive(false);
		m_isBackKey = false;
		ItemSortFilterWindow.Create((ItemSortFilterWindow.SortFilterSettings ret) =>
			{
				gameObject.SetActive(true);
				m_isBackKey = true;
				ChangeSortFilter(ret);
			}, setting);
	}

	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		// Stores the result for the source being shown and switches to SORT_FILTER, so that
		// CreateCurrentItemList applies it.
		if (isBagList)
		{
			m_bagSortFilterSettings = settings;
		}
		else
		{
			m_garageSortFilterSettings = settings;
		}

		m_NowCategory = CATEGORY.SORT_FILTER;
		CreateCurrentItemList();
		UpdateBagPanel(m_BagBarScrollPanel.BarRoot.topIndex);
		m_BagBarScrollPanel.ScrollReset();
	}

	/// <summary>
	/// 経験値とアイテム名で並び替える
	/// </summary>
	private void SortUpgExp()
	{
		// Highest upgExp comes first, and ties are ordered by jpName in descending order (b
		// compared with a).
		m_CurrentItemList.Sort((a, b) =>
			{
				//	経験値
				int result = b.itemElement.upgExp.CompareTo(a.itemElement.upgExp);
				if (result == 0)
				{
					//	アイテム名
					result = b.itemElement.jpName.CompareTo(a.itemElement.jpName);
				}
				return result;
			});
	}

	/// <summary>
	/// Shows a modal OK dialog, hides this panel and waits frame by frame until the dialog
	/// deactivates, then destroys it. The panel comes back through the dialog's callback, except
	/// during a bulk upgrade.
	/// </summary>
	private IEnumerator CreateOKWindow(string title, string message)
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		OkWindowExec okw = OkWindowExec.Create(responce =>
		{
			if (!mane.isBulkUpgrade)
				gameObject.SetActive(true);
		}, title, message);

		gameObject.SetActive(false);

		while (okw.gameObject.activeSelf)
		{
			yield return null;
		}

		DestroyImmediate(okw.gameObject);
	}

	/// <summary>
	/// Same wait pattern with a framed dialog; unlike CreateOKWindow, the panel reappears only
	/// through act.
	/// </summary>
	private IEnumerator CreateOKFrameWindow(System.Action act ,string message ,string frameMessage)
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;

		OKWindowWithFrame okWindow = OKWindowWithFrame.Create(false);

		okWindow.SetModal();

		okWindow.SetMsg(StringTable.GetStringTable( 1708), message, frameMessage);

		okWindow.ClickAction = act;

		gameObject.SetActive(false);

		while (okWindow.gameObject.activeSelf)
		{
			yield return null;
		}

		DestroyImmediate(okWindow.gameObject);
	}

	#region Focus

	/// <summary>
	/// Builds the focus component over the current targets and lets both bar lists move focus
	/// through it.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Window, this.gameObject);
		m_BagBarList.SetFocusMoveAction(m_FocusCom);
		m_MaterialBarList.SetFocusMoveAction(m_FocusCom);
	}

	/// <summary>
	/// Called from WindowUpdate because bars are added and removed; both bar lists are linked to
	/// the bag button and the OK button.
	/// </summary>
	private void UpdateFocus()
	{
		m_FocusCom.SetParts(GetFocusObjList(), true);
		m_FocusCom.ResetItemLinkElem();
		m_BagBarList.SetFocusLink(m_FocusCom, m_BagButtonLabel.transform.parent.gameObject, m_OKButton.gameObject);
		m_MaterialBarList.SetFocusLink(m_FocusCom, m_BagButtonLabel.transform.parent.gameObject, m_OKButton.gameObject);
	}

	/// <summary>
	/// Collects the focus targets in this order: bag button, pull-down, detail button, source bars,
	/// material bars, OK, back.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();
		ret.Add(m_BagButtonLabel.transform.parent.gameObject);
		ret.AddRange(m_PullDownListButton.GetFocusObjList());
		ret.Add(m_EquipInfoButtonLabel.transform.parent.gameObject);
		ret.AddRange(m_BagBarList.GetFocusList());
		ret.AddRange(m_MaterialBarList.GetFocusList());
		ret.Add(m_OKButton.gameObject);
		ret.Add(m_BackButtonLabel.transform.parent.gameObject);

		return ret;
	}

	#endregion Focus
}
