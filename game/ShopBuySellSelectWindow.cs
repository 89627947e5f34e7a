/*
 * Runs the shop's first menu, where the player picks Buy, Sell, Bulk Sale or Close, and holds the
 * sale-option checkboxes. SetManager must run before Start, because Start reads the manager's NPC
 * type and text table to fill the labels. Start also restores the checkbox states from PlayerPrefs
 * and sets up the help-book button. Boot resets the choice to Invalid. After that, a single click
 * or back key records the choice, and Sell and Bulk Sale also copy checkbox states into the
 * manager. IsEnd and SelectKind report the result, and OnDestroy writes the checkbox states back
 * to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 売買選択ウインドウ.
/// </summary>
public class ShopBuySellSelectWindow : UiPanelControl
{

	#region 定数.

    /// <summary>
    /// 一括売却での項目詳細確認フラグのPlayerPrefs保存名.
    /// </summary>
    private const string SHOP_OP_ITEM_DETAIL = "SHOP_OP_ITEM_DETAIL";

    /// <summary>
    /// 一括売却での個数選択フラグのPlayerPrefs保存名.
    /// </summary>
    private const string SHOP_OP_EACH_SELECT = "SHOP_OP_EACH_SELECT";

    /// <summary>
    /// 一括売却での装備者がいる強装備を売却しないフラグのPlayerPrefs保存名
    /// </summary>
    private const string SHOP_OP_NO_UPGRADE = "SHOP_OP_NO_UPGRADE";

    /// <summary>
    /// 一括売却でのレアアイテムを売却しないフラグのPlayerPrefs保存名
    /// </summary>
    private const string SHOP_OP_NO_RARE = "SHOP_OP_NO_RARE";

    #endregion

	#region Enum.

    /// <summary>
    /// 遷移先.
    /// </summary>
	public enum eSelect
	{
		/// <summary>
		/// Invalid means no choice has been made yet; IsEnd tests against it and Boot resets to it.
		/// </summary>
		Invalid  = 0,
		Buy      = 1,
		Sell     = 2,
		BulkSale = 3,
		Close    = 4,
	}

    #endregion

	#region field.

    /// <summary>
    /// Start sets this title from the manager's NPC type; other NPC types leave it unchanged.
    /// </summary>
    [SerializeField]
	private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_BuyLabel;

    [SerializeField]
    private UILabel m_SellLabel;

	[SerializeField]
	private UILabel m_BulkSaleButtonLabel;

	[SerializeField]
	private UILabel m_CloseLabel;

	/// <summary>
	/// マネージャー.
	/// </summary>
	ShopWindowManager m_Manager;

	/// <summary>
	/// 選択内容確認用Enum.
	/// </summary>
	ShopBuySellSelectWindow.eSelect m_Select;

    /// <summary>
    /// 今回のNPC種類に関連するヘルプ要素
    /// </summary>
    HelpBookElement m_helpBookElement;

    #region 項目追加時追加3（共通項目の変数宣言）.

    //項目確認.
    [SerializeField]
    private UICheckbox m_DetCheck;

    //個数指定.
    [SerializeField]
    private UICheckbox m_CntCheck;

    /// <summary>
    /// OnDetActivate turns this label white or gray depending on whether the detail checkbox is on.
    /// </summary>
    [SerializeField]
    private UILabel m_CntLabel;

    //装備者がいる強装備の一括売却しない表示.
    [SerializeField]
    private UICheckbox m_EQItemCheck;

    //レアアイテムの一括売却しない表示.
    [SerializeField]
    private UICheckbox m_RareItemCheck;

    //項目確認表示.
    [SerializeField]
    private UILabel m_DetCheckMsgLabel;

    //個数指定表示.
    [SerializeField]
    private UILabel m_CntCheckMsgLabel;

    //装備者がいる強装備のメッセージ
    [SerializeField]
    private UILabel m_AlreadyEQItemMsgLabel;

    //レアアイテム表示
    [SerializeField]
    private UILabel m_RareItemMsgLabel;

    //レアアイテム説明表示
    [SerializeField]
    private UILabel m_RareItemDescMsgLabel;

    //売却オプションタイトル
    [SerializeField]
    private UILabel m_SellOptionTitleLabel;


    /// <summary>
    /// This button may be unassigned; GetFocusObjList adds it to focus only when it is not null.
    /// </summary>
    [SerializeField]
    private GameObject m_BulkSaleButton;

    /// <summary>
    /// SetHelpBookElement shows this button only when a help element is found; Boot and the
    /// unsupported-NPC branch hide it.
    /// </summary>
    [SerializeField]
    private GameObject m_helpBookButton;

    #endregion

    #endregion

    #region property.

    /// <summary>
    /// 終了しているか判定.
    /// </summary>
    public bool IsEnd
    {
        get
        {
            // Becomes true as soon as any choice is stored, and OnChildClick then ignores further
            // clicks until Boot resets m_Select.
            return m_Select != eSelect.Invalid;
        }
    }

    /// <summary>
    /// 遷移先.
    /// </summary>
    public ShopBuySellSelectWindow.eSelect SelectKind
    {
        get
        {
            return m_Select;
        }
    }

    #endregion

    /// <summary>
    /// Awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Runs in Awake, before Start, so the focus list relies only on serialized references and
        // not on the manager.
        SetFocus();
    }

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
    {
        // m_Manager must already be set through SetManager, or this dereference fails.
        switch (m_Manager.NpcType)
        {
            case NPCType.WeaponAndArmorShop:
                m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.VillageName_LocalPlayerMyTown_WeaponAndArmor_ShopTitle);
                break;
            case NPCType.ItemShop:
                m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.VillageName_LocalPlayerMyTown_Item_ShopTitle);
                break;
            case NPCType.Casino:
                m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.VillageName_LocalPlayerMyTown_Casino_ShopTitle);
                break;
        }
        m_BuyLabel.text              = m_Manager.m_TextDict[13]; // label_13 買い物
        m_SellLabel.text             = m_Manager.m_TextDict[12]; // label_12 品物を売り払う
        m_CloseLabel.text            = m_Manager.m_TextDict[10]; // label_10 買いものをやめる
        // Null-checked because the bulk-sale label is not assigned on every prefab.
        if (m_BulkSaleButtonLabel != null) { m_BulkSaleButtonLabel.text = m_Manager.m_TextDict[69]; }   // label_69　まとめて売る

        #region 項目追加時追加3（共通表示項目の代入）.

        m_DetCheckMsgLabel.text = m_Manager.m_TextDict[75]; //項目確認表示.
        m_CntCheckMsgLabel.text = m_Manager.m_TextDict[76]; //個数指定表示.
        m_AlreadyEQItemMsgLabel.text = m_Manager.m_TextDict[77];//装備者がいる強装備のメッセージ
        m_RareItemMsgLabel.text = m_Manager.m_TextDict[79];// レアアイテムのメッセージ
        m_RareItemDescMsgLabel.text = m_Manager.m_TextDict[78];// レアアイテム説明のメッセージ
        m_SellOptionTitleLabel.text = m_Manager.m_TextDict[66];// 売却オプション

        // Overwrites the checkboxes with saved states each time Start runs, before the player can
        // touch them.
        LoadCheckBoxOption();

        #endregion

        SetHelpBookElement();        

    }

	/// <summary>
	/// 子要素クリック時の処理.
	/// </summary>
	public override void OnChildClick(GameObject _component)
	{
		// Only one choice is accepted per Boot; later clicks are dropped while a choice is
		// pending.
		if (IsEnd) { return; }

		// Dispatches on the clicked object's name, and an unlisted name leaves m_Select at
		// Invalid.
		switch (_component.name) {
			case "ButtonBuy": m_Select = eSelect.Buy;      break;
			case "ButtonSell":
                // Sell copies all four checkbox states into the manager before setting m_Select,
                // so they are in place once IsEnd turns true.
                m_Manager.IsNoDetailCheck = m_DetCheck.isChecked;                // 項目確認必須のチェック
                m_Manager.IsCntCheck      = m_CntCheck.isChecked;                // 個数指定
                m_Manager.IsNoUpgradeItemCheck = m_EQItemCheck.isChecked;        // 装備者がいる強装備の一括売却しないをチェック
                m_Manager.IsNoRareItemCheck = m_RareItemCheck.isChecked;         // レアアイテムの一括売却しないをチェック
                m_Select                  = eSelect.Sell;
            break;
			case "ButtonBulkSell":
                // 基本、売却オプション状況を記憶する
                m_Manager.IsNoUpgradeItemCheck = m_EQItemCheck.isChecked;        // 装備者がいる強装備の一括売却しないをチェック
                m_Manager.IsNoRareItemCheck = m_RareItemCheck.isChecked;         // レアアイテムの一括売却しないをチェック
                m_Select = eSelect.BulkSale;
                break;
			case "ButtonClose": m_Select = eSelect.Close;  break;
            // Opening help leaves m_Select at Invalid, so the window stays open and still accepts
            // a choice.
            case "ButtonHelpBook": OnClickHelpBook(); break;
		}
	}

    /// <summary>
    /// 管理クラスを設定.
    /// </summary>
    public void SetManager(ShopWindowManager _manager)
    {
        // Must be called before Start, because Start and SetHelpBookElement read this manager.
        m_Manager = _manager;
    }

    /// <summary>
    /// ヘルプ要素を設定
    /// </summary>
    private void SetHelpBookElement()
    {        
        // Each supported NPC type maps to a window name that is used only as the lookup key into
        // contentInviteData.
        UiWindowNameEnum targetHelpBookWindowName;
        switch( m_Manager.NpcType ){
        case NPCType.WeaponAndArmorShop:
            targetHelpBookWindowName = UiWindowNameEnum.CasinoTokenExchangeWindow;
            break;
        case NPCType.ItemShop:
            targetHelpBookWindowName = UiWindowNameEnum.ShopGrassExchangeWindow;
            break;
        case NPCType.Casino:
            targetHelpBookWindowName = UiWindowNameEnum.ShopExchangeFrameWindow;
            break;
        default:
            //今はこれらのNPCだけ対応
            m_helpBookButton.SetActive(false);
            return;
        }

        // Find returns a nullable element; null means no entry exists for that window name.
        ContentInviteElement? result = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(targetHelpBookWindowName);

        if (result != null) {
            ContentInviteElement elem = (ContentInviteElement)result;
            // A disabled entry leaves m_helpBookElement unset, so the button stays in whatever
            // state it was in.
            if (elem.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(elem.help_book_id);
            }
        }


        // This only shows the button; hiding it for a missing element happens in Boot.
        if (m_helpBookElement != null)
        {           
            m_helpBookButton.SetActive(true);
        }
    }

    /// <summary>
    /// ブート処理.
    /// </summary>
    public void Boot()
    {
        // Reactivates the whole hierarchy and clears the last choice so the window can accept a
        // new one.
        CommonUtilBase.SetActiveRecursively(gameObject, true);
        m_Select = eSelect.Invalid;

        // The recursive activation above also turns the help button on, so it is hidden again here
        // when no help element was found.
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false); 
        }
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    public void End()
    {
        // Hides the whole hierarchy without resetting m_Select, so SelectKind can still be read
        // after End.
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

	/// <summary>
	/// バックキー.
	/// </summary>
    public override void OnBackKey()
	{
		// Acts like Close, but unlike OnChildClick it does not check IsEnd and can overwrite an
		// earlier choice.
		m_Select = eSelect.Close;
	}

    /// <summary>
    /// ヘルプを表示し、閉じたらウインドウを再表示する.
    /// </summary>
    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;    
        }

        // Hides this window while help is shown; the callback reactivates it whatever result it
        // receives.
        gameObject.SetActive(false);

        HelpContentExec execInstance = HelpContentExec.Create(( bool res ) => {
            gameObject.SetActive(true);        
        }, m_helpBookElement);
    }

    #region 項目追加時追加4（フォーカス系処理）.

    /// <summary>
    /// デフォルトのフォーカスを設定する.
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.KEY_AND_TOUCH, gameObject);
        // The Buy button and the detail checkbox are linked to each other, with each pointing at
        // the other from a different link slot.
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(m_BuyLabel.transform.parent.gameObject, null, null, m_DetCheck.gameObject, null));
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(m_DetCheck.gameObject, null, null, null, m_BuyLabel.transform.parent.gameObject));

        // The Sell button and the equipped-upgrade checkbox are linked both ways in the same
        // pattern.
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(m_SellLabel.transform.parent.gameObject, null, null, m_EQItemCheck.gameObject, null));
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(m_EQItemCheck.gameObject, null, null, null, m_SellLabel.transform.parent.gameObject));

        // The rare-item checkbox links back to the Sell button, but no link leads into it from
        // Sell.
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(m_RareItemCheck.gameObject, null, null, null, m_SellLabel.transform.parent.gameObject));
    }

    /// <summary>
    /// フォーカスされているものを取得
    /// </summary>
    /// <returns>フォーカスされているものたち</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_BuyLabel.transform.parent.gameObject);
        list.Add(m_SellLabel.transform.parent.gameObject);
        // Skips the bulk-sale button when it is not assigned, so the list holds seven or eight
        // objects.
        if (m_BulkSaleButton != null) { list.Add(m_BulkSaleButton); }
        list.Add(m_CloseLabel.transform.parent.gameObject);
        list.Add(m_DetCheck.gameObject);
        list.Add(m_CntCheck.gameObject);
        list.Add(m_EQItemCheck.gameObject);
        list.Add(m_RareItemCheck.gameObject);
        return list;
    }

    #endregion

    #region 追加5（売却オプション）.

    /// <summary>
    /// チェックボックスの選択状態読み込み.
    /// </summary>
    private void LoadCheckBoxOption()
    {
        // Missing keys default differently. Detail, no-upgrade and no-rare pass a default of 1 and
        // start checked, while count-select has no default, reads 0 and starts unchecked.
        m_DetCheck.isChecked = (PlayerPrefs.GetInt(SHOP_OP_ITEM_DETAIL, 1) == 1) ? true : false;
        m_CntCheck.isChecked = (PlayerPrefs.GetInt(SHOP_OP_EACH_SELECT   ) == 1) ? true : false;
        m_EQItemCheck.isChecked = (PlayerPrefs.GetInt(SHOP_OP_NO_UPGRADE, 1) == 1) ? true : false;
        m_RareItemCheck.isChecked = (PlayerPrefs.GetInt(SHOP_OP_NO_RARE, 1) == 1) ? true : false;
    }

    /// <summary>
    /// 項目確認表示の有効・無効の処理.
    /// </summary>
    private void OnDetActivate()
    {
        //項目確認表示の有効
        if (m_DetCheck.isChecked == true)
        {
            // When detail checking is on, the count checkbox becomes clickable with a white label
            // and a red check sprite.
            m_CntLabel.color = Color.white;
            m_CntCheck.GetComponent<Collider>().enabled = true;
            m_CntCheck.checkSprite.color = Color.red;
        }
        //項目確認表示の無効
        else
        {
            // When it is off, the count checkbox is grayed out and its collider is disabled so it
            // cannot be clicked.
            m_CntLabel.color = Color.gray;
            m_CntCheck.GetComponent<Collider>().enabled = false;
            m_CntCheck.checkSprite.color = Color.gray;
        }

        // In both cases the check mark is shown at alpha 1 only if the count checkbox itself is
        // checked, and hidden at 0 otherwise.
        m_CntCheck.checkSprite.alpha = m_CntCheck.isChecked == true ? 1 : 0;
    }

    /// <summary>
    /// チェックボックスの選択状態保存.
    /// </summary>
    private void OnDestroy()
    {
        // States are stored as 1 or 0 to match the == 1 test in LoadCheckBoxOption. They are saved
        // only when the object is destroyed.
        PlayerPrefs.SetInt(SHOP_OP_ITEM_DETAIL, (m_DetCheck.isChecked == true) ? 1 : 0);
        PlayerPrefs.SetInt(SHOP_OP_EACH_SELECT, (m_CntCheck.isChecked == true) ? 1 : 0);
        PlayerPrefs.SetInt(SHOP_OP_NO_UPGRADE, (m_EQItemCheck.isChecked == true) ? 1 : 0);
        PlayerPrefs.SetInt(SHOP_OP_NO_RARE, (m_RareItemCheck.isChecked == true) ? 1 : 0);
    }

    #endregion

}
