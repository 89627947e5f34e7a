/*
 * Shows the shop's item categories as a scrolling list of bars and lets the player pick one,
 * ending with Ok or Cancel. Awake wires bar clicks and focus. Start needs SetManager first,
 * because it sets the labels and builds one bar per key of the manager's m_CategoryItemDic, with
 * the first bar preselected. Clicking a bar moves the single highlight. OK writes the selected
 * category and its label text into the manager. IsEnd and SelectKind report the outcome until Boot
 * resets it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カテゴリ選択ウインドウ
/// </summary>
public class ShopCategorySelectWindow : UiPanelControl
{
	#region Enum

    /// <summary>
    /// 遷移先.
    /// </summary>
	public enum eSelect
	{
		/// <summary>
		/// Invalid means the window is still waiting; IsEnd compares against it.
		/// </summary>
		Invalid = 0,
		Ok = 1,
		Cancel = 2,
	}

    #endregion

	/// <summary>
	/// 遷移先.
	/// </summary>
	ShopCategorySelectWindow.eSelect m_Select;

	/// <summary>
	/// 管理クラス.
	/// </summary>
	ShopWindowManager m_Mane;

	/// <summary>
	/// 選択中のバー
	/// </summary>
	GameObject m_SelectBar;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollPanel;

    [SerializeField]
	private UILabel m_CategoryTitleLabel;

    [SerializeField]
    private UILabel m_DecideLabel;

    [SerializeField]
    private UILabel m_CloseLabel;

	// Barのリスト
	List<ShopCategoryBar> m_BarList;

    // フォーカス操作
    private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 終了してるか判定する
	/// </summary>
	public bool IsEnd
	{
		get {
			return (m_Select != eSelect.Invalid);
		}
	}
	/// <summary>
	/// 遷移先.
	/// </summary>
	public ShopCategorySelectWindow.eSelect SelectKind
	{
		get {
			return m_Select;
		}
	}

    /// <summary>
    /// 管理クラスを設定.
    /// </summary>
    public void SetManager(ShopWindowManager _manager)
    {
        m_Mane = _manager;
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<ShopCategoryBar>();
        GameObject barObj = CommonApiBase.CreateUi("UI Root (2D)/ShopCategorySelectWindow/BarDisp/Target", "ui/ShopWindow/ShopCategoryBar", true);
        // 終了
        DestroyImmediate(barObj);
        // Bar clicks from the scroll panel are routed to ClickBar, which moves the highlight.
        m_ScrollPanel.BarClickFunc = (GameObject bar) => { ClickBar(bar); };
        // m_BarList is still empty here, so focus starts with only the decide and close buttons
        // until CreateBar adds the bars.
        SetFocus();
    }
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
	{
		m_CategoryTitleLabel.text = m_Mane.m_TextDict[0];
        m_DecideLabel.text        = m_Mane.m_TextDict[9]; // label_9 これにする
        m_CloseLabel.text         = m_Mane.m_TextDict[10]; // label_10 買いものをやめる

		// カテゴリーの数だけシンプルカテゴリーバーを生成
		CreateBar();
	}
	
	/// <summary>
	/// 子要素クリック時の処理.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
        if (IsEnd)
        {
			return;
		}
		switch (component.name) {
		case "OKButton":
					// CreateBar always preselects the first bar, so m_SelectBar is set by the time
					// OK can be clicked.
					m_Select = eSelect.Ok;
					// 選ばれているカテゴリを選択中として保持しておく
					ShopCategoryBar barComp = m_SelectBar.GetComponent<ShopCategoryBar>();
			m_Mane.m_NowSelectCategory = barComp.Category;     
			// The bar's displayed label text is stored as well, so the manager gets the localized
			// name built by SetBarInfo.
			m_Mane.m_SelectCategoryName = m_SelectBar.GetComponent<ShopCategoryBar>().NameLabel.text;
			break;
		case "CloseButton":
					m_Select = eSelect.Cancel;
			break;

		}
	}

	/// <summary>
	/// バーをクリックしたとき.
	/// </summary>
	private void ClickBar(GameObject barObject)
	{
		// 今まで選択されていたにSelectを外して
		m_SelectBar.GetComponent<ShopCategoryBar>().NonSelect();
		// いま選ばれたのにSelect入れて
		barObject.GetComponent<ShopCategoryBar>().Select();

        // The old bar is cleared before this one is highlighted, which keeps exactly one bar
        // selected.
        m_SelectBar = barObject;
	}

	/// <summary>
	/// バックキー.
	/// </summary>
    public override void OnBackKey()
	{
		// The back key cancels without checking IsEnd, so it can overwrite an Ok that is already
		// pending.
		m_Select = eSelect.Cancel;
	}

	/// <summary>
	/// バーを作る処理.
	/// </summary>
	private void CreateBar()
    {
		// カテゴリー一覧の作成
        List<ShopWindowManager.ShopCategoryInfo> tmplist = new List<ShopWindowManager.ShopCategoryInfo>();
        // Bar index idx shows the key at tmplist[idx], so bars follow the dictionary's key
        // enumeration order.
        foreach (ShopWindowManager.ShopCategoryInfo key in m_Mane.m_CategoryItemDic.Keys)
        {
			tmplist.Add(key);
		}

        m_ScrollPanel.CreateAndSetBar<ShopCategoryBar>((bar, idx) => {
            TransformExtend.SetLocalPosZ(bar.transform, -1);        // 段差のため、コンポーネントにアクセスする前に設定する
            // Mane is set before Category because the Category setter reads m_Mane and the
            // localized CLOTH_NAME.
            bar.Mane = m_Mane;
            bar.Category = tmplist[idx];

            // The icon comes from the first item id of that category, so each category's list
            // needs at least one entry.
            bar.SetIconPath(GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Mane.m_CategoryItemDic[bar.Category][0]).iconPath);

        }, (list) => {
            m_BarList = list;

        }, tmplist.Count, "ui/ShopWindow/ShopCategoryBar");

        m_ScrollPanel.ScrollReset();
        // At least one category is required; with an empty dictionary, m_BarList[0] throws.
        m_SelectBar = m_BarList[0].gameObject;
        m_BarList[0].Select();

        // Focus is registered again now that the bars exist, so keyboard navigation reaches them.
        m_FocusCom.SetParts( GetFocusObjList(), true );
    }

    public void Boot()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, true);
        // Clears the previous result so the window accepts a new selection.
        m_Select = eSelect.Invalid;
    }

    public void End()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

    // ========== ========== ========== ========== ========== ========== ========== ========== 

    /// <summary>
    /// デフォルトのフォーカスを設定する.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.KEY_AND_TOUCH, gameObject);
        // Submitting on a bar named ShopCategoryBar moves focus to the decide button instead of
        // confirming at once.
        m_FocusCom.onSubmitKeyAction = (GameObject submitObject) => {
            if( submitObject != null ){
                switch (submitObject.name) {
                case "ShopCategoryBar":
                    // 決定ボタンにフォーカスを移す
                    m_FocusCom.SelectObject( m_DecideLabel.transform.parent.gameObject, false );
                    break;
                }
            }
        };
    }

    /// <summary>
    /// フォーカスされているものを取得
    /// </summary>
    /// <returns>フォーカスされているものたち</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // Bars come first, followed by the decide and close buttons.
        foreach (ShopCategoryBar bar in m_BarList)
        {
            list.Add(bar.gameObject);
        }

        list.Add(m_DecideLabel.transform.parent.gameObject);
        list.Add(m_CloseLabel.transform.parent.gameObject);
        return list;
    }
}
