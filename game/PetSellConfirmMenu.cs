/*
 * Confirmation dialog for selling a chosen set of monsters. Create builds the dialog, and Init
 * stores the list and callback, shows the total price, fills one bar per monster and sets up
 * focus. OK sends every pet_uid in one sell request under a connecting dialog, then shows a result
 * message and reports OK through the callback once that message is closed. Cancel and the back key
 * report CACEL.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// 売却確認UI
public class PetSellConfirmMenu : UiPanelControl {
	/// <summary>確認文のタイトル.</summary>
	[SerializeField] UILabel m_TitleLabel = null;
	/// <summary>モンスターリストの文言.</summary>
	[SerializeField] UILabel m_ListNameLabel = null;
	/// <summary>売却金額文のタイトル.</summary>
	[SerializeField] UILabel m_SellPriceNameLabel = null;
	/// <summary>売却金額の表示.</summary>
	[SerializeField] UILabel m_SellPriceValLabel = null;
	/// <summary>確認文.</summary>
	[SerializeField] UILabel m_MsgLabel = null;
	/// <summary>決定の文言.</summary>
	[SerializeField] UILabel m_OKButtonLabel = null;
	/// <summary>キャンセルの文言.</summary>
	[SerializeField] UILabel m_CancelButtonLabel = null;
	/// <summary>選択したモンスターが一覧で見られるパネル.</summary>
	[SerializeField] ScrollBarPanel_lambda m_SellListPanel = null;
	/// <summary>売却予定リスト.</summary>
	private List<PetData> m_SellPetList = null;
	/// <summary>結果返却コールバック.</summary>
	private Action<GameConstants.WindowResult> m_CallBack = null;
	/// <summary>バーが格納されたスクロールリスト.</summary>
	private List<PetSimpleBar> m_BarList;
	/// <summary>クリック調整用.</summary>
	bool m_isAlreadyClick = false;

	protected override void Awake() {
		base.Awake();
		SetText();
		// m_BarList starts empty so that focus setup works even before any bars are reported.
		m_BarList = new List<PetSimpleBar>();
	}
	
	/// <summary>
	/// テキストの初期化......
	/// </summary>
	private void SetText() {
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SELL_QUESTION);
		m_ListNameLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SELL_MOMENU_TITLE);
		m_SellPriceNameLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SELL_PRICE);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SELL_WARNING);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_SELL_YES);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
	}
	
	/// <summary>
	/// 生成.
	/// </summary>
	public static PetSellConfirmMenu Create(Action<GameConstants.WindowResult>
		callBack, List<PetData> sellList) {
		PetSellConfirmMenu menu = 
			CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetSellConfirmMenu")
			.GetComponent<PetSellConfirmMenu>();
		menu.Init(callBack, sellList);
		return menu;
		
	}
	
	/// <summary>
	/// 渡してきたデータを使って初期化......
	/// </summary>
	public void Init(Action<GameConstants.WindowResult> callBack, List<PetData> list) {
		// The list is kept as given; the bars and the sell request read it later.
		m_SellPetList = list;
		m_CallBack = callBack;
		int sellPrice = PetChooseMenu.CalcSellPrice(list);
		// The price gets thousands separators and a G suffix, so 12345 becomes 12,345G.
		m_SellPriceValLabel.text = string.Format("{0:#,0}G", sellPrice);
		CreateBar();
		// Focus must follow CreateBar because GetFocusObjList reads m_BarList, which the bar
		// callback replaces. Bars not yet reported are left out of focus.
		SetFocus();
	}

	/// <summary>
	/// バーをスクロールリストに表示......
	/// </summary>
	private void CreateBar() {
		m_SellListPanel.CreateAndSetBar<PetSimpleBar>(
		(bar, idx)=>{
			// Bar idx shows m_SellPetList[idx], giving one bar per monster.
			bar.PetData = m_SellPetList[idx];
		},
		(list)=>{
			m_BarList = list;
		},
		m_SellPetList.Count, PetSimpleBar.BAR_RES_PATH);
	}
	
	/// <summary>
	/// 子クリック時のアクション.
	/// </summary>
	public override void OnChildClick(GameObject component) {
		// Only the first click in a frame is handled; LateUpdate clears the flag.
		if (m_isAlreadyClick) {
			return;
		}
		m_isAlreadyClick = true;
		string name = component.name;
		switch (name) {
			case "OKButton":
				ClickOKButton();
			break;
			
			case "CancelButton":
				ClickCancelButton();
			break;
		}
	}

	/// <summary>
	/// ハードウェアバックが押されたら
	/// UIを閉じる.
	/// ただし接続中のダイアログが出ているならば、閉じない.
	/// </summary>
	public override void OnBackKey() {
		// The back key is ignored while a connecting dialog exists, as it does during the sell
		// request.
		if (ConnectingDialogBase.IsExist == false) {
			ClickCancelButton();
		}
	}

	/// <summary>
	/// OKボタンを押した時の動き.
	/// </summary>
	private void ClickOKButton() {
		StartCoroutine(ClickOKTask());
	}
	
	/// <summary>
	/// OKボタンを押した時の動き.
	/// </summary>
	private IEnumerator ClickOKTask() {
		
		// Stays FAIL if the request callback never sets it, which leads to the last branch's
		// message.
		var result = ServerApiResult.FAIL;
		var list = new List<long>();
		foreach (PetData a in m_SellPetList) {
			 list.Add(a.pet_uid);
		}
		CommonUtil.CreateConnectDialog();
		// All selected monsters go in one request; the returned sum_price is not used.
		yield return CommonApi.PetSellStart( (ServerApiResult res, int sum_price) => {
				result = res;
		}, list.ToArray());
		
		CommonUtil.DeleteConnectDialog();
		var title = StringTable.GetStringTable(StringTable.TableData.PET_SELL_COMPLETE);
		var msg = StringTable.GetStringTable(StringTable.TableData.S_1352_176);
		// SUCCESS and PET_SELL_SHOULD_HAVE_PET keep the completion title. OLD_DATA and every other value
		// switch to the failed title, each with its own message.
		if (result == ServerApiResult.SUCCESS || result == ServerApiResult.PET_SELL_SHOULD_HAVE_PET) {
			msg = StringTable.GetStringTable(StringTable.TableData.S_1352_176);
		} else if (result == ServerApiResult.OLD_DATA) {
			title = StringTable.GetStringTable(StringTable.TableData.COMMON_RESULT_FAILED);
			msg = StringTable.GetStringTable(StringTable.TableData.ERROR_0002);
		} else {
			title = StringTable.GetStringTable(StringTable.TableData.COMMON_RESULT_FAILED);
			msg = StringTable.GetStringTable(StringTable.TableData.S_85_23);
		}
		
		OkWindowExec.Create(
			delegate (bool res) {
				// OK is reported whatever the server result, so the caller's callback runs the
				// same way in every case.
				m_CallBack(GameConstants.WindowResult.OK);
			},
			title,
			msg
		);
		
		// 非表示.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// キャンセルボタンが押されたら
	/// 片付ける処理を返す.
	/// </summary>
	private void ClickCancelButton() {
		// Only reports the result; this method neither hides nor destroys the menu.
		m_CallBack(GameConstants.WindowResult.CACEL);
	}
		
	private void SetFocus() {
		UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UpDown, this.gameObject);
	}

	private List<GameObject> GetFocusObjList() {
		var list = new List<GameObject>();
		foreach (var ele in m_BarList) {
			list.Add(ele.gameObject);
		}
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}

	protected override void LateUpdate() {
		base.LateUpdate();
		// Re-arms click handling for the next frame.
		m_isAlreadyClick = false;
	}
}
