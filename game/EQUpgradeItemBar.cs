/*
 * Drives one selectable row in the upgrade list's draggable panel, covering icon, name, stats,
 * count, experience points and gauge, rank icons, lock and equipped marks. Assigning Item, or
 * calling SetWeapon or SetCloth, fills the row from the item data and the window manager's
 * per-item packets, then decides whether the row is bright or greyed. ChangeNormalBar and
 * ChangeDarkBar recolor the whole row and set isEnableSelect, so whichever runs last decides
 * selectability. NotExist and NormalBar empty the row for reuse.
 */
using UnityEngine;

public class EQUpgradeItemBar : MonoBehaviour {

	#region パスデータ

	public const string BarResourcePath = "ui/EquipUpgrade/EQUpgradeItemBar";

	const string FILL_SLOT_ICON = "Jewel_yellow";
	const string EMPTY_SLOT_ICON = "Jewel_space";

	readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	readonly string SELECT_SPRITE = "windowFrameWhite";

	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Alpha 80 of 255 makes the selected background a faint green tint.
	/// </summary>
	readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	readonly Color32 NORMAL_GREEN = new Color32(53, 255, 94, 255);
	readonly Color32 DARK_GREEN = new Color32(26, 128, 47, 255);
	readonly Color32 DARK_RED = new Color32(128, 0, 0, 255);
	readonly Color32 NORMAL_RED = new Color32(255, 80, 80, 255);

	#endregion

	#region 外部参照用
	/// <summary>
	/// True after ChangeNormalBar and false after ChangeDarkBar, so it follows the row's last
	/// coloring; NotExist also forces it false.
	/// </summary>
	public bool isEnableSelect { get; protected set; }

    //属性
    public InventoryListResponsePacket.Bag Item
    {
        get
        {
            return m_Item;
        }
        set
        {
            // Redraws the icon and the whole row; isCase must be set beforehand because the icon
            // choice reads it.
            m_Item = value;

			SetItemIcon();
			SetUniqueInfo();
        }
    }
    //装備用のランク表示のroot
    public UIGrid RankIconRoot
    {
        get
        {
            return m_RankRoot;
        }
        set
        {
            m_RankRoot = value;
        }
    }
	public bool ExpLabelEnable
	{
		set
		{
			m_ExpLabel.enabled = value;
		}
	}

	//アイテムがケースかのチェック
	public bool isCase
	{
		set
		{
			_isCase = value;
		}
	}

	//今選択してるかどうかの状態を決める
	public bool IsEquip
	{
		set
		{
			// True brightens and false greys the row. SetUniqueInfo does the reverse for an item
			// already in the equip list.
			m_isEquip = value;

			if(value)
			{
				m_EMark.enabled = true;
				ChangeNormalBar();
			}
			else
			{
				m_EMark.enabled = false;
				ChangeDarkBar();
			}
		}
		get
		{
			return m_isEquip;
		}
	}
	//強化可能かどうか判別する
	public bool IsUpg
	{
		set
		{
			// As with IsEquip, whichever setter or color call runs last decides the row color and
			// isEnableSelect.
			m_isUpg = value;
			
			if(value)
				ChangeNormalBar();
			else
				ChangeDarkBar();
		}
		get
		{
			return m_isUpg;
		}
	}

	public int Count { get { return m_Count; } }

	#endregion

	#region 内部制御用
	//アイテムアイコン設定	
	void SetItemIcon()
	{
		ItemElement data = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
		if (_isCase)itemIcon.SetIcon("crysta");
		else itemIcon.SetItemInfo(data);
	}

	void Awake()
	{
		m_NameLabel.text = string.Empty;
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		m_ElementIcon.enabled = false;

		// The icon is created here so it already exists when the color methods tint it.
		itemIcon = ItemIcon.Create(itemIconRoot);
	}
	//位置取得
	void Start()
	{
		//親のパネルを取得
		m_Panel = transform.parent.parent.gameObject.GetComponent<UIDraggablePanel>();

		// The panel is expected two levels up. The limits are its center plus and minus half of
		// clipRange.z: local y 0, clipRange.y 100 and z 400 give 300 and -100.
		float position = m_Panel.gameObject.transform.localPosition.y + m_Panel.panel.clipRange.y;
		m_PanelLimit.x = position + m_Panel.panel.clipRange.z/2;
		m_PanelLimit.y = position - m_Panel.panel.clipRange.z / 2;
	}
	//バーの状態をj変更する
	void SetUniqueInfo()
	{
		// Cleared and brightened first, so the checks below only need to grey the row.
		m_NameLabel.text = string.Empty;
		m_ParamLabel.text = string.Empty;
		m_CountLabel.text = string.Empty;
		m_ExpBar.sliderValue = 0;

		ChangeNormalBar();

        EQUpgradeWindowManager window = EQUpgradeWindowManager.inst;

        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

        int count = m_Item.itemCount;
        m_Count = count;

		// An item already in the window's equip list gets the equipped mark and is greyed.
		if(window.m_EquipUpgradeItemInfo.Contains(m_Item))
		{
			m_EMark.enabled = true;
			m_isEquip = true;
			ChangeDarkBar();
		}
		else
		{
			m_EMark.enabled = false;
			m_isEquip = false;
		}
		//強化用の経験値0の場合は強化にも変化にも属性変更にも使えない
		if(element.upgExp == 0)
		{
			// Greying from either check sticks, because nothing later in this method calls
			// ChangeNormalBar.
			m_isUpg = false;
			ChangeDarkBar();
		}
		else
		{
			m_isUpg = true;
		}

		//アイテムバー一番上のランク表示と強化度表示
		CommonParts.SetInfoEx(m_Item);
        //アイテムタイプ別ステータス表記
        if (element.itemKind == (int)CommonItemKind.WEAPON)
		{
			// Weapon and clothing packets are read from the window's dictionaries by unique item
			// number; clothing of subKind 42 takes the name-only branch.
			ItemInfoWeaponResponsePacket wepPacket = window.m_WeaponUniqueDict[m_Item.itemUniqueNo];
			SetWeaponUniqueInfo(ref m_Item, wepPacket, false);
		}
		else if (element.itemKind == (int) CommonItemKind.CLOTH && element.itemsubKind != 42)
		{
			ItemInfoClothingResponsePacket clothPacket = window.m_ClothUniqueDict[m_Item.itemUniqueNo];
			SetClothUniqueInfo(ref m_Item, clothPacket, false);
		}
		else
		{
			m_NameLabel.text = string.Format("{0}", element.jpName);
			m_ElementIcon.enabled = false;
		}

        //素材やアイテム系は個数の所にカウント
		if (element.itemKind == (int)CommonItemKind.STORY
		    || element.itemKind == (int)CommonItemKind.OTHER
		    || element.itemKind == (int)CommonItemKind.SKILL)
		{
			// Only story, other and skill items show a stack count; the rest keep the cleared
			// label.
			m_CountLabel.text = m_Count.ToString();
		}
		// Remembers whether the element icon is shown, so SwitchStatusDetail restores it only on
		// rows that have one.
		m_isElemant = m_ElementIcon.enabled;

        //経験値表記
        m_ExpLabel.text = string.Format("{0:#,0}pt", element.upgExp);
    }
    //武器ステータス設定
	public void SetWeapon(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weaponInfo, bool isEquip, bool isExpDisp) 
	{
		// The equip flag comes from the caller here, and the count and experience-point labels are
		// hidden.
		m_EMark.enabled = isEquip;
		m_isEquip = isEquip;
		m_LockIcon.enabled = item.locked;

		//アイテム共通情報
		CommonParts.SetInfoEx(item);
		//ユニーク情報
		int expRatio = SetWeaponUniqueInfo(ref item, weaponInfo, isExpDisp);

		m_CountLabel.enabled = false;

		m_isElemant = m_ElementIcon.enabled;

		m_ExpLabel.enabled = false;

		// Greyed when the gauge is full or a non-Astra item has reached upgMaxLv; an Astra item at
		// max level stays bright until its ratio reaches 100.
		if( expRatio >= 100 || (!item.itemElement.isAstra && (weaponInfo.inUpgradeCount >= item.itemElement.upgMaxLv))) {
			ChangeDarkBar();
			m_isUpg = false;
		}		
		else {
			ChangeNormalBar();
			m_isUpg = true;
		}
    }
    //武器ユニークステータス設定
    private int SetWeaponUniqueInfo(ref InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weaponInfo, bool isExpDisp)
    {
        // m_Item is set first because SetItemIcon looks the icon up from it.
        m_Item = item;
        SetItemIcon();

        CommonUtil.GetWeaponUniqueInfo(m_Item, weaponInfo, uniqueInfos =>
        {
            m_NameLabel.text = uniqueInfos.name;
            m_ParamLabel.text = uniqueInfos.param;
            if (uniqueInfos.ElementIconPath != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = uniqueInfos.ElementIconPath;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }


            CommonParts.SetSlotIcon(uniqueInfos);
        }, true);

        var arizeCnt = item.arousal_count ?? 0;
        // A percent: 45 sets the slider to 0.45 and, with isExpDisp, appends (45%) to the name. A
        // missing arousal count counts as 0.
        var expRatio = EQUpgradeWindowManager.GetExpRatio(weaponInfo.inUpgradeCount, weaponInfo.Exp, item.itemElement, arizeCnt);
        m_ExpBar.sliderValue = expRatio / 100f;

        if (isExpDisp)
        {
            m_NameLabel.text += "(" + expRatio + "%)";
        }
        return expRatio;
    }
    //防具ステータス設定
	public void SetCloth(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothInfo, bool isEquip, bool isExpDisp)
	{
		m_EMark.enabled = isEquip;
		m_isEquip = isEquip;
		m_LockIcon.enabled = item.locked;

		//アイテム共通情報
		CommonParts.SetInfoEx(item);
		//ユニーク情報
		int expRatio = SetClothUniqueInfo(ref item, clothInfo, isExpDisp);

		m_CountLabel.enabled = false;

		m_isElemant = m_ElementIcon.enabled;

		m_ExpLabel.enabled = false;


		
		if( expRatio >= 100 || (!item.itemElement.isAstra && (clothInfo.inUpgradeCount >= item.itemElement.upgMaxLv))) {
			ChangeDarkBar();
			m_isUpg = false;
		}		
		else {
			ChangeNormalBar();
			m_isUpg = true;
		}
	}
    //防具ユニークステータス設定
    private int SetClothUniqueInfo(ref InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothInfo, bool isExpDisp)
    {
        m_Item = item;
        SetItemIcon();

        //<:ユニーク情報のUI表示>
        CommonUtil.GetClothUniqueInfo(m_Item, clothInfo, uniqueInfos =>
        {
            m_NameLabel.text = uniqueInfos.name;
            m_ParamLabel.text = uniqueInfos.param;
            if (uniqueInfos.ElementIconPath != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = uniqueInfos.ElementIconPath;
            }
            else
            { 
                m_ElementIcon.enabled = false;
            }

            CommonParts.SetSlotIcon(uniqueInfos);
        }, true);
        //</:ユニーク情報のUI表示>


        //アイテム詳細
        var arizeCnt = item.arousal_count ?? 0;
        var expRatio = EQUpgradeWindowManager.GetExpRatio(clothInfo.inUpgradeCount, clothInfo.Exp, item.itemElement, arizeCnt);
        m_ExpBar.sliderValue = expRatio / 100f;

        if (isExpDisp)m_NameLabel.text += "(" + expRatio + "%)";
        return expRatio;
    }
    //通常バーに戻す	
	public void ChangeNormalBar()
	{
		// Also colors the equipped mark red, which ChangeDarkBar leaves unchanged.
		m_Back.color = Color.white;
		m_NameLabel.color = Color.white;
		m_EMark.color = NORMAL_RED;

		itemIcon.SetColor(Color.white);

		m_ParamLabel.color = Color.white;
		m_CountLabel.color = Color.white;
		m_ExpLabel.color = Color.white;
		m_ExpIcon.color = NORMAL_GREEN;

		m_ElementIcon.color = Color.white;

		RankIconsColorChange(Color.white);
		m_LockIcon.color = Color.white;

		isEnableSelect = true;
	}
	//暗くする
	void ChangeDarkBar()
	{
		m_Back.color = Color.black;
		m_NameLabel.color = Color.gray;

		itemIcon.SetColor(Color.gray);

		m_ParamLabel.color = Color.gray;
		m_CountLabel.color = Color.gray;
		m_ExpLabel.color = Color.gray;		
		m_ExpIcon.color = DARK_GREEN;

		m_ElementIcon.color = Color.gray;

		RankIconsColorChange(Color.gray);
		m_LockIcon.color = Color.gray;
		isEnableSelect = false;
	}

	//有効な要素である事を通知する
	public void EnableSelect()
	{
		ChangeNormalBar();
		m_DisableSelectLabel.enabled = false;
	}

	//無効な要素なのでグレイ状態にする
	public void DisableSelect(string reason)
	{
		ChangeDarkBar();
		m_DisableSelectLabel.enabled = true;
		m_DisableSelectLabel.text = reason;
		m_DisableSelectLabel.color = Color.cyan;
	}

	//ステータス表示を切り替える
	public void SwitchStatusDetail(bool isViewStatus)
	{
		// Rows with no stats text, such as those from the name-only branch, keep their current
		// view.
		if (string.IsNullOrEmpty(m_ParamLabel.text))
			return;

		m_ParamLabel.enabled = isViewStatus;
		m_ExpLabel.enabled = !isViewStatus;
		// The detail view shows stats; the other view shows experience points, rank icons and the
		// element icon if the row has one.
		m_ElementIcon.enabled = m_isElemant && !isViewStatus;
		m_RankRoot.gameObject.SetActive(!isViewStatus);
	}

	//ランク表示の色の変更	
	void RankIconsColorChange(Color32 color)
	{
		CommonParts.ChangeColor(color);
	}

	//生成後の文字列の変更
	public void SetText(string text)
	{
		m_NameLabel.text = text;
	}
	//未所持のときの表記
	public void NotExist(string str)
	{

		//ただのバーに戻す
		ChangeNormalBar();
		//重ねがけされてたら強制解除

		m_EMark.enabled = false;

		// Shows str in white in the reason label and empties the row. ChangeNormalBar runs first
		// for its colors, then isEnableSelect is set false and the collider turned off, so the row
		// cannot be picked.
		m_Item.itemNo = 0;
		itemIcon.NonItemState();

		m_ElementIcon.enabled = false;

		m_DisableSelectLabel.enabled = true;
		m_DisableSelectLabel.color = Color.white;
		m_DisableSelectLabel.text = str;

		m_NameLabel.text = string.Empty;
		m_ParamLabel.text = string.Empty;
		m_CountLabel.text = string.Empty;
		m_ExpLabel.text = string.Empty;

		m_ExpBar.sliderValue = 0;

		//ランクやエンチャント
		CommonParts.Reset();

		m_LockIcon.enabled = false;

		//コライダ殺す
		m_collider.enabled = false;
		isEnableSelect = false;
	}

	//初期化の為の通常バー
	public void NormalBar()
	{
		ChangeNormalBar();
		//重ねがけされてたら強制解除
		
		m_EMark.enabled = false;

		// Empties the row like NotExist, but hides the reason label and turns the collider and
		// selection back on so the row can be filled again.
		m_Item.itemNo = 0;
		itemIcon.NormalState();

		m_ElementIcon.enabled = false;

		m_DisableSelectLabel.enabled = false;
		m_DisableSelectLabel.color = Color.white;

		m_NameLabel.text = string.Empty;
		m_ParamLabel.text = string.Empty;
		m_CountLabel.text = string.Empty;
		m_ExpLabel.text = string.Empty;

        m_ExpBar.sliderValue = 0;

        //ランクやエンチャント
        CommonParts.Reset();

		m_LockIcon.enabled = false;

		//コライダ戻す
		m_collider.enabled = true;
		isEnableSelect = true;
	}

	public void SelectState()
	{
		// Only the background changes; a later ChangeNormalBar or ChangeDarkBar overwrites this
		// tint with white or black but keeps the sprite.
		m_Back.spriteName = SELECT_SPRITE;
		m_Back.color = SELECT_COLOR;
	}
	public void NonSelectState()
	{
		m_Back.spriteName = NON_SELECT_SPRITE;
		m_Back.color = NON_SELECT_COLOR;
	}
	#endregion
	
	#region 文字列データ
	//アイテム名
	[SerializeField]
	UILabel m_NameLabel;
    //ステータス一覧
	[SerializeField]
	UILabel m_ParamLabel;
    //個数
	[SerializeField]
	UILabel m_CountLabel;
	//経験値
	[SerializeField]
	UILabel m_ExpLabel;	

	//選択不能のときの理由
	[SerializeField]
	UILabel m_DisableSelectLabel;

	[SerializeField]
	UISlicedSprite m_Back;
	[SerializeField]
	UILabel m_EMark;

	[SerializeField]
	BoxCollider m_collider;

	[SerializeField]
	UISlider m_ExpBar;
	[SerializeField]
	UIFilledSprite m_ExpIcon;
	[SerializeField]
	UILabel m_SlashLabel;
	//レアリティ
	[SerializeField]
	UIGrid m_RankRoot;
	[SerializeField]
	UISprite m_ElementIcon;


	[SerializeField]
	UISprite m_LockIcon;

	[SerializeField]
	Transform itemIconRoot;

    #endregion
    #region 内部変数

    //親につけてあるパネル
    UIDraggablePanel m_Panel;
    //アイテム情報
    InventoryListResponsePacket.Bag m_Item;

    //属性状態
    bool m_isEquip;
    bool m_isUpg;
    bool m_isElemant;

    int m_Count;

    //スクロールの許容範囲を作る為の変数
    //y軸の最大値と最低を足したもの
    Vector2 m_PanelLimit;

	ItemIcon itemIcon;
	protected ItemBarCommonParts CommonParts; // モード切替のランク個数調整対応(セット中強化一覧で表示される)

	bool _isCase;
    #endregion
}
