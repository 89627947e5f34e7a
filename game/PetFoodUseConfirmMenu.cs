/*
 * Shows a confirmation popup before the listed inventory items are fed to the pet that
 * StatusWindowManager holds as taken, or before a lock change on those items. Create instantiates
 * the prefab and stores the callback, mode and item list, then Init fills the labels, the item
 * list, the pet bar's previewed level and the focus order. In normal mode, OK sends the items to
 * the server, refetches pet info, hides this panel and opens a before/after result window. In lock
 * mode, OK only reports DecideButton to the caller. Every exit goes through CallBack, and this
 * panel never destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペットエサ使用確認メニュー.
/// </summary>
public class PetFoodUseConfirmMenu : UiPanelControl {
	#region フィールド

	[SerializeField]
	private SynthesisPetBar barEnhancePet = null; // ペットバー
	[SerializeField]
	private UILabel m_TitleLabel = null; // タイトルラベル
	[SerializeField]
	private UILabel m_MsgLabel2 = null; // メッセージラベル2
	[SerializeField]
	private UILabel m_ExpNameLabel = null; // 経験値項目名ラベル
	[SerializeField]
	private UILabel m_ExpValLabel = null; // 経験値ラベル
	[SerializeField]
	private UILabel m_OKButtonLabel = null; // OKボタンラベル
	[SerializeField]
	private UILabel m_CancelButtonLabel = null; // ボタンのテキストラベル
	[SerializeField]
	private ItemDescPanel m_NameListPanel = null; // アイテム名リスト情報パネル

	[SerializeField]
	private UISprite m_OKSprite = null;				//OKライン
	[SerializeField]
	private UISprite m_UnderLine = null;			//下線

	/// <summary>
	/// Awake gives an empty list, and Create then replaces it with the caller's list. CreateList
	/// displays it and ClickOKTask sends it, so what is shown always matches what is fed.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_UseItemList; // 使用アイテムリスト

	/// <summary>
	/// モード列挙.
	/// </summary>
	public enum Mode {
		NormalConfirm, // 通常確認ポップアップ
		LockConfirm    // ロック確認ポップアップ
	}

	#endregion

	#region プロパティ

	/// <summary>
	/// 決定時、キャンセル時のコールバック.
	/// </summary>
	public System.Action<GameConstants.WindowResult> CallBack { get; set; }

	/// <summary>
	/// メニューモード
	/// </summary>
	public PetFoodUseConfirmMenu.Mode MenuMode { get; set; }

	#endregion

	#region メソッド

	/// <summary>
	/// スタート時処理.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		this.m_UseItemList = new List<InventoryListResponsePacket.Bag>();
	}

	/// <summary>
	/// ペットエサ使用確認メニューを作成.
	/// </summary>
	/// <returns>ペットエサ使用確認メニューのGameObject</returns>
	public static PetFoodUseConfirmMenu Create(System.Action<GameConstants.WindowResult> callBack, PetFoodUseConfirmMenu.Mode mode, List<InventoryListResponsePacket.Bag> useItemList, PetData petData, int exp) {
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetFoodUseConfirmMenu");
		PetFoodUseConfirmMenu menu = obj.GetComponent<PetFoodUseConfirmMenu>();
		menu.CallBack = callBack;
		menu.MenuMode = mode;
		menu.m_UseItemList = useItemList;
		// Init must follow the assignments above, because SetText branches on MenuMode and
		// CreateList iterates m_UseItemList.
		menu.Init(petData, exp);

		return menu;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="petData">ペットデータ</param>
	/// <param name="exp">経験値</param>
	public void Init(PetData petData, int exp) {
		/* テキスト */
		SetText();
		/* リスト */
		CreateList();
		/* バー */
		this.barEnhancePet.PetData = petData;

		// 仮合成Lv
		barEnhancePet.CalculateSynthesisLv( exp );

		/* 経験値テキスト */
		m_ExpValLabel.text = string.Format("{0} Exp", exp);

		/* フォーカス */
		SetFocus();
	}

	/// <summary>
	/// 文字列をセットする
	/// </summary>
	private void SetText() {
		// LockConfirm hides both experience labels and the underline. NormalConfirm enables the
		// value label, which Init later fills with the exp number.
		switch (this.MenuMode) {
		case Mode.NormalConfirm:
			/* ペットのエサ使用 */
			this.m_TitleLabel.text = StringTable.GetStringTable (StringTable.TableData.PetFeedTitle);
			// XPの獲得量
			this.m_ExpNameLabel.text = StringTable.GetStringTable (StringTable.TableData.PetFeedLabelEXP);
			this.m_ExpValLabel.enabled = true;
			// エサ使用時のLvUPに関してのメッセージ
			this.m_MsgLabel2.text = StringTable.GetStringTable (StringTable.TableData.PetFeedMes9);
			this.m_OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.PetFeedOption3);
			this.m_CancelButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.CommonWordCancel);
			break;
		case Mode.LockConfirm:
			// 「１個以上の選択」にロック確認ポップアップのタイトルラベルになる
			this.m_TitleLabel.text = StringTable.GetStringTable (StringTable.TableData.PetFeedSwitchLockTitle);

			// 取得XP量非表示
			this.m_ExpNameLabel.enabled = false;
			this.m_ExpValLabel.enabled = false;

			this.m_MsgLabel2.text = StringTable.GetStringTable (StringTable.TableData.PetFeedSwitchLockMes2);
			// 以下は既存処理流用
			this.m_OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.PetFeedOption3);
			this.m_CancelButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.CommonWordCancel);

			// 「以下のアイテムをロックしようとしていますが合ってます？」の時、線不要
			this.m_UnderLine.enabled = false;
			break;
		}
	}

	/// <summary>
	/// リストを作る.
	/// </summary>
	private void CreateList() {
		// The list is cleared first because the loop only appends. With an empty item list the
		// panel stays blank.
		this.m_NameListPanel.DescText = string.Empty;

		foreach (var item in this.m_UseItemList) {
			// アイテム名とアイテム個数
			// "●●x11"の形式
			string name = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo).jpName;
			// For example, three of an item named A give the line "Ax3" followed by a newline, so
			// each bag gets its own line.
			this.m_NameListPanel.DescText += string.Format("{0}x{1}\n", name, item.itemCount);
		}
	}

	/// <summary>
	/// 子コンポーネントクリック時処理.
	/// </summary>
	/// <param name="component">クリックされた子コンポーネント</param>
	public override void OnChildClick(GameObject component) {
		// Dispatch is by the clicked child's GameObject name, so the prefab buttons must keep the
		// names OKButton and CancelButton. Other children are ignored.
		switch (component.name) {
		case "OKButton":
			// OKボタン
			this.ClickOK();
			break;
		case "CancelButton":
			// キャンセルボタン
			this.ClickCancel();
			break;
		}
	}

	/// <summary>
	/// バックキー処理.
	/// </summary>
	public override void OnBackKey() {
		// 通信ダイアログが出ているときは何もしない 
		if (!ConnectingDialogBase.IsExist) {
			// Back is ignored while the connect dialog exists, so Cancel cannot fire during the
			// feed request.
			this.ClickCancel();
		}
	}

	/// <summary>
	/// OKボタンクリック時処理.
	/// </summary>
	private void ClickOK() {
		// The coroutine runs on StatusWindowManager because this GameObject is deactivated
		// mid-task, and Unity stops coroutines on an inactive object.
		if (this.MenuMode == Mode.NormalConfirm) {
			// XP使用の取り組み（API繋げて飛ばす）
			StatusWindowManager.Inst.StartCoroutine (this.ClickOKTask ());
		} 
		else {
			// OKされてたらここで終了
			// (ロックON処理、ロックOFF処理は外部で処理)
			this.CallBack(GameConstants.WindowResult.DecideButton);
		}
	}

	/// <summary>
	/// OKボタンを押してペットエサを使用.
	/// </summary>
	/// <returns>コルーチン用</returns>
	private IEnumerator ClickOKTask() {
		// Each bag becomes one MinimumItemInfo holding its unique number, item number and count,
		// in list order.
		List<MinimumItemInfo> itemList = new List<MinimumItemInfo> ();

		foreach (var item in this.m_UseItemList) {
			MinimumItemInfo setItemInfo = new MinimumItemInfo ();
			setItemInfo.item_uid = item.itemUniqueNo;
			setItemInfo.item_no = item.itemNo;
			setItemInfo.item_amount = item.itemCount;
			itemList.Add (setItemInfo);
		}

		// Starts as Error, so the failure branch runs unless the callback reports Success.
		ServerApiResult result = ServerApiResult.Error;
		// 通信ダイアログ作成
		CommonUtilBase.CreateConnectDialog();
		// The pet fed is the one StatusWindowManager holds as taken, not the petData passed to
		// Init.
		yield return CommonApi.PetFeedStart(res => result = res,
			// 親のユニークNO
			StatusWindowManager.Inst.TakingPetData.Value.pet_uid, 
			// エサの情報
			itemList.ToArray());
		// The dialog is removed before branching, so the result window or error popup appears
		// without it.
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.Success) {

			// ペットのレベルアップがあるかどうか調べるために、進化前のデータをとっとく(親)
			PetData befolreData = StatusWindowManager.Inst.TakingPetData.Value;

			// ペットデータを再取得するとArrayIndexOutOfRangeExceptionがでるので、before, afterそれぞれのデータは別で取得
			yield return StatusWindowManager.Inst.StartCoroutine(StatusWindowManager.Inst.
				GetPetInfo());

			// This is read after GetPetInfo refreshed TakingPetData, while befolreData was read
			// before, so the result window can compare levels.
			PetData afterData = StatusWindowManager.Inst.TakingPetData.Value;

			this.gameObject.SetActive(false);
			// The result window reports Yes when closed; the failure path reports DecideButton,
			// the same result (WindowResult.OK), so the caller reloads the pet either way.
			PetSynthesisResultWindow.Create(_ => {
				this.CallBack(GameConstants.WindowResult.Yes);
			}, befolreData, afterData, false);

		}
		else {
			// 失敗
			this.gameObject.SetActive(false);
			// エサ投与に失敗しました。
			OkWindowExec.Create(res => {
				// ボタンを操作できるよう戻す
				this.CallBack(GameConstants.WindowResult.DecideButton);
			}, StringTable.GetStringTable (StringTable.TableData.PetFeedFaild2), StringTable.GetStringTable (StringTable.TableData.PetFeedFaild));
		}
		yield break;
	}

	/// <summary>
	/// キャンセルボタンクリック時処理.
	/// </summary>
	private void ClickCancel() {
		// This only reports Cancel. The panel is neither hidden nor destroyed here.
		this.CallBack(GameConstants.WindowResult.Cancel);
	}

	/// <summary>
	/// フォーカスをセットする.
	/// </summary>
	private void SetFocus() {
		// Focus moves vertically through the list entries first, then OK, then Cancel.
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Vertical,
			this.gameObject);
	}

	/// <summary>
	/// フォーカスオブジェクトリストを取得する.
	/// </summary>
	/// <returns>フォーカスオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> buttonList = new List<GameObject>();

		// リスト
		buttonList.AddRange(this.m_NameListPanel.GetFocusObjList());
		// 決定ボタン
		buttonList.Add(this.m_OKButtonLabel.transform.parent.gameObject);
		// キャンセルボタン
		buttonList.Add(this.m_CancelButtonLabel.transform.parent.gameObject);

		return buttonList;
	}

	#endregion
}
