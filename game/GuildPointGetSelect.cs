/*
 * Shows the hand-in options panel: four checkboxes loaded from and saved to PlayerPrefs, plus
 * buttons for normal or bulk hand-in. Create stores two callbacks. OK or the back key calls
 * result, the bulk button calls multiSale, each passing the four checkbox states, and the panel
 * then destroys itself. Destroying the panel triggers OnDestroy, which writes the current states
 * back so they return next time. The count checkbox starts greyed and unclickable; OnDetActivate
 * enables it when the detail checkbox is on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildPointGetSelect : UiPanelControl
{
	//ギルドポイント提示 選択用ウィンドウ
	[SerializeField]
	private UILabel m_TitleLabel;			// タイトルラベル
	[SerializeField]
	private UILabel m_OKLabel;				// OKボタンラベル
	[SerializeField]
	private UILabel m_BulkOKLabel;			// BulkOKボタンラベル
	[SerializeField]
	private UILabel m_GPDescLabel;			// ギルドポイントに関する説明ラベル
	[SerializeField]
	private UICheckbox m_DetCheck;			// アイテムのスペック表示チェックボックス
	[SerializeField]
	private UICheckbox m_CntCheck;			// 個別指定の選択状態
	[SerializeField]
	private UILabel m_CntLabel;				// チェックボックスのカテゴリ
	[SerializeField]
	private UICheckbox m_EQItemCheck;		// 強化済み装備品チェック
	[SerializeField]
	private UICheckbox m_RareItemCheck;		// レア品チェック
	[SerializeField]
	private UILabel m_DetCheckMsgLabel;		// スペック表示に関する無効時メッセージラベル
	[SerializeField]
	private UILabel m_CntCheckMsgLabel;		// 個別指定に関する無効時メッセージラベル
	[SerializeField]
	private UILabel m_AlreadyEQItemMsgLabel;// 強化済み装備品メッセージラベル
	[SerializeField]
	private UILabel m_RareItemMsgLabel;		// レア品メッセージラベル
	[SerializeField]
	private UILabel m_RareItemDescMsgLabel;	// レア品に関する無効時メッセージラベル
	[SerializeField]
	private UILabel m_SellOptionTitleLabel;	// チェックボックスカテゴリラベル

	/// <summary>
	/// Called for a normal hand-in with the detail, count, equipment and rare checkbox states, in
	/// that order.
	/// </summary>
	protected Action<bool, bool, bool, bool> result;
	/// <summary>
	/// Called for a bulk hand-in with the same four states in the same order.
	/// </summary>
	protected Action<bool, bool, bool, bool> multiSale;

	/// <summary>
	/// PlayerPrefs keys; each stores 1 for checked and 0 for unchecked.
	/// </summary>
	private const string GP_OP_ITEM_DETAIL = "GP_OP_ITEM_DETAIL";
	private const string GP_OP_EACH_SELECT = "GP_OP_EACH_SELECT";
	private const string GP_OP_NO_UPGRADE = "GP_OP_NO_UPGRADE";
	private const string GP_OP_NO_RARE = "GP_OP_NO_RARE";

	//====================================================
	// 生成
	//====================================================
	public static GuildPointGetSelect Create(Action<bool, bool, bool, bool> res, Action<bool, bool, bool, bool> mul)
	{
		GameObject windowObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildPointGetSelectWindow");
		GuildPointGetSelect setting = windowObject.GetComponent<GuildPointGetSelect>();
		
		setting.result = res;
		setting.multiSale = mul;
		return setting;
	}

	//====================================================
	// 初期処理
	//====================================================
	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	//====================================================
	// 初期処理
	//====================================================
	private void Start()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_751);
		m_OKLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_10);
		m_BulkOKLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_733);
		m_DetCheckMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1736);
		m_CntCheckMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1737);
		m_AlreadyEQItemMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1738);
		m_RareItemMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1743);
		m_RareItemDescMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1739);
		m_SellOptionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_827);
		m_GPDescLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_756) + "\n" + StringTable.GetStringTable(StringTable.TableData.ST_757);
		
		// The count checkbox starts grey and without a collider, so it cannot be toggled until
		// OnDetActivate enables it.
		m_CntLabel.color = Color.gray;
		m_CntCheck.checkSprite.color = Color.gray;
		m_CntCheck.GetComponent<Collider>().enabled = false;

		// Loading runs after the greying above, so a saved checked state is kept even while the
		// box is disabled.
		LoadCheckBoxOption();
	}

	//====================================================
	// 子供がタップされた
	//====================================================
	public override void OnChildClick(GameObject _component) {

		switch( _component.name ) {
		case "OKButton":		// 通常提示
			// OK takes the normal path, the same one the back key uses.
			Close();
			break;
		case "BulkOKButton":	// まとめて提示
			BulkGet();
			break;
		}

	}

	//====================================================
	// 閉じる
	//====================================================
	private void Close()
	{
		// The callback runs before Destroy, so the receiver gets the states first; OnDestroy then
		// saves them.
		result(m_DetCheck.isChecked, m_CntCheck.isChecked, m_EQItemCheck.isChecked, m_RareItemCheck.isChecked);
		Destroy(gameObject);
	}

	//====================================================
	// まとめて提示用の連絡
	//====================================================
	private void BulkGet()
	{
		multiSale(m_DetCheck.isChecked, m_CntCheck.isChecked, m_EQItemCheck.isChecked, m_RareItemCheck.isChecked);
		Destroy(gameObject);
	}

	#region オーバーライドメソッド
	
	//====================================================
	// バックキーがおされた
	//====================================================
	public override void OnBackKey()
	{
		
		Close();
		
	}

	#endregion

	#region フォーカス関係
	
	//フォーカスのセットアップを行う
	private void SetFocus() {
		
		var objList = GetFocusObjList();
		
		var focusComponent = UIFocusableComponent.CreateAndSetFocus(
			objList.ToArray(),
			UIFocusableComponent.OperationMode.CROSS_KEYS,
			gameObject);

		// Explicit links set cross-key moves between the buttons and checkboxes. OK leads on to
		// the bulk button, bulk leads to the detail checkbox, and the detail, equipment and rare
		// checkboxes each lead back to OK.
		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_OKLabel.transform.parent.gameObject, null, null, m_BulkOKLabel.transform.parent.gameObject, null));

		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_BulkOKLabel.transform.parent.gameObject, null, null, m_DetCheck.gameObject, null));

		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_DetCheck.gameObject, null, null, null, m_OKLabel.transform.parent.gameObject));

		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_EQItemCheck.gameObject, null, null, null, m_OKLabel.transform.parent.gameObject));

		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			m_RareItemCheck.gameObject, null, null, null, m_OKLabel.transform.parent.gameObject));
	}

	/// <summary>
	/// フォーカスを当てるボタンのリストを取得する
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// The count checkbox is in the focus list even while its collider is disabled.
		var list = new List<GameObject>();
		
		//OK
		list.Add(m_OKLabel.transform.parent.gameObject);
		//まとめて提示
		list.Add(m_BulkOKLabel.transform.parent.gameObject);
		//スペック
		list.Add(m_DetCheck.gameObject);
		//個別指定
		list.Add(m_CntCheck.gameObject);
		//装備品
		list.Add(m_EQItemCheck.gameObject);
		//レア
		list.Add(m_RareItemCheck.gameObject);
		
		return list;
	}

	#endregion

	#region チェックボックス処理

	//====================================================
	// チェックボックスの状態を読み込む
	//====================================================
	private void LoadCheckBoxOption()
	{
		// Missing keys default to checked for detail, no-upgrade and no-rare. The count option
		// defaults to unchecked, because GetInt returns 0 when no default is given.
		m_DetCheck.isChecked = PlayerPrefs.GetInt(GP_OP_ITEM_DETAIL, 1) == 1;
		m_CntCheck.isChecked = PlayerPrefs.GetInt(GP_OP_EACH_SELECT) == 1;
		m_EQItemCheck.isChecked = PlayerPrefs.GetInt(GP_OP_NO_UPGRADE, 1) == 1;
		m_RareItemCheck.isChecked = PlayerPrefs.GetInt(GP_OP_NO_RARE, 1) == 1;
	}

	//====================================================
	// [ 「アイテムのスペックを表示」]が有効になった
	//====================================================
	private void OnDetActivate()
	{
		// Turning detail on makes the count checkbox clickable with a red mark; turning it off
		// greys it and removes its collider.
		if(m_DetCheck.isChecked)
		{
			m_CntLabel.color = Color.white;
			m_CntCheck.GetComponent<Collider>().enabled = true;
			m_CntCheck.checkSprite.color = Color.red;
		}
		else
		{
			m_CntLabel.color = Color.gray;
			m_CntCheck.GetComponent<Collider>().enabled = false;
			m_CntCheck.checkSprite.color = Color.gray;
		}
		// The mark's alpha follows the count box's own state, so it stays hidden when unchecked
		// whatever its colour.
		m_CntCheck.checkSprite.alpha = (m_CntCheck.isChecked) ? 1 : 0;
	}

	//====================================================
	// 終了時、チェックボックスの値を保存
	//====================================================
	void OnDestroy()
	{
		// Runs when the panel is destroyed, whether by OK, bulk or the back key, so the states
		// chosen last are saved.
		PlayerPrefs.SetInt( GP_OP_ITEM_DETAIL, m_DetCheck.isChecked ? 1 : 0 );
		PlayerPrefs.SetInt( GP_OP_EACH_SELECT,  m_CntCheck.isChecked ? 1 : 0 );
		PlayerPrefs.SetInt( GP_OP_NO_UPGRADE,  m_EQItemCheck.isChecked ? 1 : 0 );
		PlayerPrefs.SetInt( GP_OP_NO_RARE,  m_RareItemCheck.isChecked ? 1 : 0 );
	}

	#endregion
}
