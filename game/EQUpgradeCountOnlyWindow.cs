/*
 * Asks how many of one material to add to or remove from the upgrade's material list, showing the
 * item's stat bar but no description text. The caller must set ItemBar, then MaxCnt, then call
 * Init: MaxCnt looks up the item taken from the bar, and Init starts an add at MaxCnt. OK writes
 * the chosen count into the cached bag and hands it to the item select window's MaterialAdd or
 * MaterialRemove. Cancel and the back key just return to the item select window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EQUpgradeCountOnlyWindow : UiPanelControl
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

	/// <summary> EQUpgradeItemBarのインスタンス </summary>
	private EQUpgradeItemBar m_itemBar;

	/// <summary> 情報を使い必要なアイテムを表示したもの </summary>
	public EQUpgradeItemBar ItemBar
	{
		get { return m_itemBar; }
		set
		{
			m_itemBar = value;
			// The bag is cached here; MaxCnt, the description lookup and ClickOK all read it, so
			// ItemBar must be set first.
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
		get { return m_CountIntput.MaxCnt; }
		set
		{
			// Capped by the item's stack limit: asking for 150 with maxStack 99 leaves 99, while
			// asking for 20 keeps 20.
			m_CountIntput.MaxCnt = value;
			var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
			if (ele.maxStack < m_CountIntput.MaxCnt)
			{
				m_CountIntput.MaxCnt = ele.maxStack;
			}
		}
	}

	/// <summary> 動作モード </summary>
	WINDOW_MODE m_Mode = WINDOW_MODE.ADD;

	/// <summary> 性格ボタン種別 </summary>
	BUTTON_KIND m_ButtonKind = BUTTON_KIND.UP;

	/// <summary> 経験値バー </summary>
	[SerializeField]
	private UISlider m_ExpBar = null;

	/// <summary> 個数入力 </summary>
	[SerializeField]
	private CountInput m_CountIntput = null;

	/// <summary> アイテムバーベースオブジェクト </summary>
	[SerializeField]
	private DispItemBarBase m_ItemBarBase = null;
	/// <summary>フォーカス管理コンポーネント</summary>
	private UIFocusableComponent m_FocusCom;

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

		// An add starts at the full allowed count and a removal starts at 1; no minimum is set
		// here, so CountInput keeps its own MinCnt.
		m_CountIntput.NowCnt = ( mode == WINDOW_MODE.ADD ) ? m_CountIntput.MaxCnt : 1;

		if ( m_Mode == WINDOW_MODE.DEL )
		{
			m_OKLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_DELETE);
		}
		else
		{
			m_OKLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_SELECT);
		}

		// 経験値バーの上に貢献開発Lv記載部分が浮いてしまうので取り除く
		CommonUtilBase.SetActiveRecursively(m_ExpBar.gameObject, false);

		// The description loads in a coroutine, and its callback fills the bar after Init has
		// returned.
		StartCoroutine(BarParamSet());
	}
	/// <summary>
	/// 表示恵率用設定
	/// </summary>
	/// <returns></returns>
	private IEnumerator BarParamSet()
	{
		yield return ItemDescription.SetDescription(
			m_Item,
			0,
			descInfo =>
			{
				var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
				m_ItemBarBase.SetItemDescInfo(descInfo, ele);

				// exp_per is a percentage: 45 becomes a slider value of 0.45.
				m_ExpBar.sliderValue = (float)(descInfo.exp_per) / 100f;
			},
			false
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
		// The select window is activated around MaterialAdd or MaterialRemove and deactivated
		// again before ChangeItemSelectWindow(true) is called.
		mane.ItemSelectWindow.gameObject.SetActive(true);
		InventoryListResponsePacket.Bag trg = m_Item;
		// Only the count is replaced; the unique number and item number come from the cached bag.
		trg.itemCount = m_CountIntput.NowCnt;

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
		focusObjList.AddRange(m_CountIntput.GetFocusObjList());
		focusObjList.Add(m_OKLabel.transform.parent.gameObject);
		focusObjList.Add(m_CancelLabel.transform.parent.gameObject);

		return focusObjList;
	}

	#endregion フォーカス処理
}
