/*
 * Asks how many of one material to add to or remove from the upgrade's material list, like the
 * count-only window, but also shows the item's description text and fixes the minimum count at 1.
 * The caller sets ItemBar, then MaxCnt, then calls Init: the MaxCnt setter reads the item cached
 * from the bar, and Init starts an add at MaxCnt. OK passes the bag with the chosen count to the
 * item select window's MaterialAdd or MaterialRemove; Cancel and the back key return to the item
 * select window unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class EQUpgradeCountWindow : UiPanelControl
{
	public enum WINDOW_MODE
	{
		ADD = 0,
		DEL,
	}

	private enum BUTTON_KIND
	{
		UP = 0,
		DOWN
	}

	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";
	private const string BLUE_COLOR = "[4CCCFF]";
	public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	public const float COUNT_INTERVAL_TIME_FAST = 0.05f;


	/// <summary> タイトル文言 </summary>
	[SerializeField]
	private UILabel m_TitleLabel;

	/// <summary> OKボタンの文言</summary>
	[SerializeField]
	private UILabel m_OKLabel;

	/// <summary> キャンセルボタンの文言 </summary>
	[SerializeField]
	private UILabel m_CancelLabel;

	/// <summary> 数値文言 </summary>
	[SerializeField]
	private UILabel m_CountLabel;

	/// <summary> アイテム説明パネル </summary>
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	/// <summary> アイテムベースディスプレイ </summary>
	[SerializeField]
	private DispItemBarBase m_DispItemBarBase;

	/// <summary> カウント用ボタン </summary>
	[SerializeField]
	private CountInput m_CountInput;

	/// <summary> EQUpgradeItemBarのインスタンス </summary>
	private EQUpgradeItemBar m_itemBar;

	/// <summary> 情報を使い必要なアイテムを表示したもの </summary>
	public EQUpgradeItemBar ItemBar
	{
		get { return m_itemBar; }
		set
		{
			m_itemBar = value;
			// Caches the bar's bag, which MaxCnt, DescSet and ClickOK read; set this before
			// anything else.
			m_Item = m_itemBar.Item;
		}
	}

	/// <summary> インベントリ情報 </summary>
	private InventoryListResponsePacket.Bag m_Item;

	/// <summary>
	/// 最大数を返す
	/// </summary>
	public int MaxCnt
	{
		get { return m_CountInput.MaxCnt; }
		set
		{
			// Clamped to the item's maxStack: a request for 150 with maxStack 99 stores 99.
			m_CountInput.MaxCnt = value;
			var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
			if (ele.maxStack < m_CountInput.MaxCnt)
			{
				m_CountInput.MaxCnt = ele.maxStack;
			}
		}
	}
	/// <summary> 動作モード </summary>
	WINDOW_MODE m_Mode = WINDOW_MODE.ADD;

	/// <summary> 経験値バー </summary>
	[SerializeField]
	private UISlider m_ExpBar = null;

	/// <summary>
	/// Holds the most recently loaded description; it stays null until the DescSet callback runs.
	/// </summary>
	private ItemDescription.ItemDescInfo m_ItemDescInfo = null;

	private readonly string WAKU_WHITE = "waku";
	private readonly string WAKU_BLUE = "waku_blue";

	protected override void Awake()
	{
		base.Awake();

		SetFocus();
	}
	private void Start()
	{
		SetText();
	}

	/// <summary>
	/// 文言の設定
	/// </summary>
	private void SetText()
	{
		var mane = EQUpgradeWindowManager.inst;
		m_TitleLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_TITLE);
		m_CancelLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_CANCEL);
		m_CountLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_COUNT);
	}

	/// <summary>
	/// ウィンドウ初期化
	/// </summary>
	/// <param name="mode">追加削除モード</param>
	public void Init( WINDOW_MODE mode )
	{
		var mane = EQUpgradeWindowManager.inst;
		m_Mode = mode;
		// The minimum is forced to 1, so the picker can never submit a count of zero.
		m_CountInput.MinCnt = 1;
		// An add starts at MaxCnt and a removal at 1, so MaxCnt must already be set when Init
		// runs.
		m_CountInput.NowCnt = ( mode == WINDOW_MODE.ADD ) ? m_CountInput.MaxCnt : 1;

		if ( m_Mode == WINDOW_MODE.DEL )
		{
			m_OKLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_DELETE);
		}
		else
		{
			m_OKLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_SELECT);
		}

		DescSet();
	}

	/// <summary>
	/// 説明文設定
	/// </summary>
	private void DescSet()
	{
		// The description loads asynchronously; the panel text, stat bar and exp slider are filled
		// only when the callback runs.
		StartCoroutine(
			ItemDescription.SetDescription(
				m_Item, 
				0, 
				descInfo =>
			{
				m_ItemDescInfo = descInfo;
				//説明テキスト設定
				m_ItemDescPanel.DescText = descInfo.desc;

				var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
				m_DispItemBarBase.SetItemDescInfo(descInfo, ele);

				// exp_per is a percentage: 80 gives a slider value of 0.8.
				m_ExpBar.sliderValue = (float)(descInfo.exp_per) / 100f;
			}
			)
			);
	}

	/// <summary>
	/// ボタンイベント
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick( GameObject component )
	{
		// Buttons are matched by GameObject name, so they must stay named OKButton and
		// CancelButton.
		switch ( component.name )
		{
			case "OKButton":
				{
					ClickOK();
					break;
				}
			case "CancelButton":
				{
					EQUpgradeWindowManager.inst.ChangeItemSelectWindow( false );
					break;
				}
			default:
				break;
		}
	}

	/// <summary>
	/// バックボタン処理
	/// </summary>
	public override void OnBackKey()
	{
		EQUpgradeWindowManager.inst.ChangeItemSelectWindow( false );
	}

	/// <summary>
	/// 確定時処理
	/// </summary>
	private void ClickOK()
	{
		var mane = EQUpgradeWindowManager.inst;
		// The select window is active only while MaterialAdd or MaterialRemove runs, then hidden
		// before ChangeItemSelectWindow(true).
		mane.ItemSelectWindow.gameObject.SetActive(true);
		InventoryListResponsePacket.Bag trg = m_Item;
		// Only the count changes; the unique number and item number come from the cached bag.
		trg.itemCount = m_CountInput.NowCnt;

		if ( m_Mode == WINDOW_MODE.ADD )
		{
			mane.ItemSelectWindow.MaterialAdd(trg);
		}
		else
		{
			mane.ItemSelectWindow.MaterialRemove(trg);
		}
		
		
		mane.ItemSelectWindow.gameObject.SetActive( false );
		mane.ChangeItemSelectWindow(true);
	}


    #region フォーカス処理

    /// <summary>
    /// フォーカス設定
    /// </summary>
    private void SetFocus()
    {
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.FIRST_OBJECT_ACTIVE, this.gameObject);
	}
    /// <summary>
    /// フォーカスで受け取るゲームオブジェクトリストの作成
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();

        //表示する内容ごとにフォーカスするオブジェクトを取得
        focusObjList.AddRange(m_ItemDescPanel.GetFocusObjList());
        focusObjList.AddRange(m_CountInput.GetFocusObjList());
        focusObjList.Add(m_OKLabel.transform.parent.gameObject);
        focusObjList.Add(m_CancelLabel.transform.parent.gameObject);

        return focusObjList;
    }
    #endregion フォーカス処理
}
