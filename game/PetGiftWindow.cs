/*
 * Lets a player choose one free starter pet and claim it. Init splits a comma-separated constant
 * of pet numbers, builds one bar per known pet in the scroll panel, and selects the first bar,
 * which fills the embedded status window. Enter opens a separate confirmation status window and
 * hides this one. OK there runs the claim request on the caller-given MonoBehaviour, and Cancel
 * shows this window again. Every close reports through m_Result and destroys the window, while
 * m_isClickTask and isCanClose block repeat clicks and closing during the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペット贈り物画面
/// </summary>
public class PetGiftWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_TitleLabel;				//タイトル
	[SerializeField]
	private UILabel m_TextLabel;				//ベーステキスト
	[SerializeField]
	private UILabel m_CancelButtonLabel;		//キャンセルボタンテキスト
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;	//スクロールバー
	[SerializeField]
	private PetStatusWindow m_StatusWindow;		//ペットステータス

	private List<PetBar> m_PetBarList;			//ペットバーリスト
	private GameObject m_BarPrefab;				//バープレハブ
	private PetBar m_SelectBar;					//選択中ペットバー
	/// <summary>
	/// The claim coroutine runs here because this window stays inactive during the request, and a
	/// coroutine on an inactive object would stop.
	/// </summary>
	private MonoBehaviour m_ParentMono;			//コルーチン用親MonoBehaviour
	private System.Action<GameConstants.WindowResult> m_Result;//結果返すアクション

	private UIFocusableComponent m_FocusCom;//フォーカスコンポネート
	/// <summary>
	/// Set by a bar click and cleared only by the status window's InitAction, so clicks in between
	/// are dropped.
	/// </summary>
	private bool m_isClickTask;	// クリック後の連続クリック防止フラグ

	/// <summary>
	/// False only while PetGainTask waits on the server, and CloseWindow does nothing during that
	/// time.
	/// </summary>
	private bool isCanClose = true;						// 通信中に画面外しても大丈夫かどうかのフラグ

	/// <summary>
	/// ペット贈り物画面作成
	/// </summary>
	/// <returns>ペット贈り物画面</returns>
	/// <param name="result">結果返すアクション</param>
	/// <param name="parent_mono">コルーチン用親MonoBehaviour</param>
	public static PetGiftWindow Create(System.Action<GameConstants.WindowResult> result, MonoBehaviour parent_mono) {
		GameObject prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetGiftWindow");
		PetGiftWindow cs = prefab.GetComponent<PetGiftWindow>();
		cs.m_Result = result;
		cs.m_ParentMono = parent_mono;
		CommonApiBase.AddDeleteUIObject(cs.gameObject);
		return cs;
	}

	protected override void Awake () {
		base.Awake();
		// The list and bar prefab are prepared in Awake so that Init, called from Start, can build
		// bars.
		m_PetBarList = new List<PetBar>();

		//バープレハブロード
		m_BarPrefab = Resources.Load<GameObject>("ui/PetWindow/PetBar");

		//テキスト設定
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PetGiftTitle);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetGiftMessage);

		//ボタンテキスト設定
		m_StatusWindow.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonWordOption3);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonWordOption1);

		//キャンセルボタンにコンポーネント
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//ステータスウィンドウメッセージテキスト設定
		m_StatusWindow.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetGiftNotificationMessage);

		//バークリック時処理
		m_ScrollBarPanel.BarClickFunc = bar => {
			// A click that arrives before the previous selection finished initializing the status
			// window is ignored.
			if(m_isClickTask){
				return;
			}
			m_isClickTask = true;
			this.ClickBar(bar);
		};

		//ステータスウィンドウアクション設定
		m_StatusWindow.Action = action => {
			// EnterButton leads to the confirmation step and CancelButton closes the whole window.
			// Any other action name is ignored.
			if(action == "EnterButton"){
				this.EntarTask();
			}
			else if(action == "CancelButton"){
				this.CloseWindow();
			}
		};

		//ステータスウィンドウ初期化後処理
		m_StatusWindow.InitAction = () => {
			// The flag is cleared once the status window finishes Init, which re-enables bar
			// clicks.
			m_isClickTask = false;	//クリック可能に
		};
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start () {
		this.Init ();
	}

	/// <summary>
	/// ウィンドウ初期化
	/// </summary>
	private void Init(){
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.FIRST_GIFT_PET_NO);
		// With no constant entry, no bars are built and neither the scroll reset nor focus runs.
		if(constElement == null){
			return;
		}

		//カンマ区切りで分割
		string[] petNoList = constElement.value[0].Split(',');


		//ペットNoをループ
		foreach (var no in petNoList) {
			int _petNo = 0;
			// A non-numeric entry stops the whole loop and skips the scroll reset and focus,
			// whereas an unknown pet number only skips that entry. For example, "3,x,5" builds at
			// most the bar for 3 and returns.
			if(!int.TryParse(no, out _petNo)){
				return;
			}
			PetsElement petElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(_petNo);
			if(petElement == null){
				continue;
			}

			//バー生成/
			PetBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();
			//親のスクロールビューからスクロールを反映できるように
			UIDragPanelContents contents = bar.gameObject.AddComponent<UIDragPanelContents>();
			// Drags on a bar scroll the shared panel instead of being swallowed by the bar.
			contents.draggablePanel = m_ScrollBarPanel.draggablePanel;

			m_ScrollBarPanel.AddBar(bar.gameObject);
			m_PetBarList.Add(bar);

			//バー情報設定
			bar.PetData = new PetData {pet_no = _petNo, st_lv = 1};
			// The bar shows a level-1 preview built from the pet number alone, with its level,
			// taking and key markers hidden.
			bar.LvLabel.enabled = false;
			bar.TakingLabel.enabled = false;
			bar.KeySprite.enabled = false;

			//初回クリック
			if(m_SelectBar == null){
				// Only the first built bar is auto-selected. It calls ClickBar directly, bypassing
				// the m_isClickTask guard.
				ClickBar(bar.gameObject);
			}
		}

		//スクロールを上に戻す
		m_ScrollBarPanel.ScrollReset();

		//フォーカスを設定
		this.SetFocus();
	}

	/// <summary>
	/// バークリック処理
	/// </summary>
	/// <param name="obj">バー</param>
	private void ClickBar(GameObject barObject){
		if(barObject == null){
			return;
		}
		PetBar bar = barObject.GetComponent<PetBar>();
		if(bar == null){
			return;
		}

		//すでに選択しているバーがあるとき
		if(m_SelectBar != null){
			// Unhighlights the previous bar so that only one bar stays highlighted.
			m_SelectBar.ChangeColor(false);
		}

		bar.ChangeColor(true);
		//選択バー更新
		m_SelectBar = bar;

		// Refreshing the status window also triggers its InitAction, which clears m_isClickTask.
		m_StatusWindow.Init(bar.PetData);
	}

	/// <summary>
	/// 決定タスク
	/// </summary>
	private void EntarTask(){
		PetStatusWindow status = null;
		// status is declared before Create so the callback can destroy that window. The callback
		// fires later, after the assignment.
		status = PetStatusWindow.Create(
			(action) => {
				// The confirmation window is destroyed in both branches. On OK this window stays
				// hidden through the request, and on anything else it is shown again.
				Destroy(status.gameObject);
				if(action == "OkButton")
				{
					m_ParentMono.StartCoroutine(this.PetGainTask());
				}
				else
				{
					this.gameObject.SetActive(true);
				}

		}, m_SelectBar.PetData, m_SelectBar.Element);
		//進化の説明
		status.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PetGiftWindowMessageOk);
		status.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonWordOption3);
		status.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonWordCancel);
		status.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetGiftNotificationMessage);
		//贈り物ペットなので「エサ」は表示しない
		status.ToFeedButtonObj.SetActive(false);


		status.SetFocus();

		// Hidden only after the confirmation window has been set up and focused.
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// ペット獲得タスク
	/// </summary>
	private IEnumerator PetGainTask(){
		CommonUtilBase.CreateConnectDialog();
		this.isCanClose = false;
		// The callback removes the connect dialog and always ends in an OK popup. Closing that
		// popup reports Cancel and destroys this window whether the claim succeeded or failed;
		// only the message differs.
		yield return CommonApi.PetDrawFromSpecialEventStart((result) => {
			CommonUtilBase.DeleteConnectDialog();
			if (result == ServerApiResult.Success) {
				OkWindowExec.Create(
					(res) => {
						m_Result(GameConstants.WindowResult.Cancel);
						Destroy(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.PetGiftWindowMessageGainSuccessTitle),
					StringTable.GetStringTable(StringTable.TableData.PetGiftWindowMessageGainSuccessMessage));

			}else{
				OkWindowExec.Create(
					(res) => {
						m_Result(GameConstants.WindowResult.Cancel);
						Destroy(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.PetGiftWindowMessageGainSuccessTitle),
					StringTable.GetStringTable(StringTable.TableData.PetGiftWindowMessageGetvanish));
			}
		}, m_SelectBar.Element.pet_no);
		// Closing is allowed again once the request coroutine returns.
		this.isCanClose = true;
	}

	#region boilerplate

	/// <summary>
	/// 子コンポーネントクリック時処理.
	/// </summary>
	/// <param name="component">クリックされた子コンポーネント</param>
	public override void OnChildClick(GameObject component) {
		switch (component.name) {
		case "CancelButton":
			this.CloseWindow();
			break;		
		}
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void CloseWindow(){
		// During the request, Back and Cancel do nothing. Otherwise closing reports DecideButton,
		// unlike the Cancel reported after a claim.
		if(isCanClose){
			m_Result(GameConstants.WindowResult.DecideButton);
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// バックキー処理.
	/// </summary>
	public override void OnBackKey() {
		CloseWindow();
	}

	/// <summary>
	/// フォーカスをセットする.
	/// </summary>
	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), 
			UIFocusableComponent.OperationMode.Vertical, this.gameObject);
	}

	/// <summary>
	/// フォーカスオブジェクトリストを取得する.
	/// </summary>
	/// <returns>フォーカスオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> buttonList = new List<GameObject>();

		//バーリスト
		foreach (var item in m_PetBarList) {
			// Focus order runs through the bars in creation order, then the Cancel button, then
			// the status window's own targets.
			buttonList.Add(item.gameObject);
		}
		//キャンセルボタン
		buttonList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		//ステータスウィンドウ
		buttonList.AddRange(m_StatusWindow.GetFocusObjList());

		return buttonList;
	}
	#endregion
}
