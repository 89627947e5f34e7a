/*
 * Window for moving stored market items back to the player. Awake builds a fixed set of ten
 * reusable bars and wires page changes and bar clicks. Start runs Init, which reloads player
 * status and the market list from the manager, then SetFocus builds keyboard/pad focus. UpdateBar
 * fills the bars for the current page and auto-selects one, and ClickBar shows that item's
 * description and stats on the right. Pressing the retrieve button asks the manager to move the
 * selected entry by serial code, then reloads the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アソビマーケットのアイテムを引き出す用のUI
/// </summary>
public class SyvoDexRetrieveWindow : UiPanelControl
{
	/// <summary>表示されるアイテムバーの最大数</summary>
	readonly int MAX_BAR_COUNT = 10;
	/// <summary>ドラッグスクロールするアイテムバーの数 3つ以下は不本意な挙動のため無効</summary>
	readonly int DRAGGABLE_BAR_COUNT = 4;

	//プレハブ
	readonly string CREATE_BAR_PREFAB_NAME = "ui/SyvoDex/SyvoDexInfoBar";


	/// <summary>マーケットの管理クラス</summary>
	SyvoDexUIManager manager;
	/// <summary>左側のタイトルラベル</summary>
	[SerializeField]
	UILabel leftTitleLabel;
	/// <summary>右側のタイトルラベル</summary>
	[SerializeField]
	UILabel rightTtitleLabel;
	/// <summary>閉じるボタンのラベル</summary>
	[SerializeField]
	UILabel closeButtonLabel;
	/// <summary>引き出すボタンのラベル</summary>
	[SerializeField]
	UILabel retieveButtonLabel;
	/// <summary>引き出しボタンの説明を表示するラベル</summary>
	[SerializeField]
	UILabel retieveDescLabel;
	/// <summary>引き出しボタンのオブジェクト</summary>
	[SerializeField]
	GameObject retrieveButtonObj;
	/// <summary>閉じるボタンのオブジェクト</summary>
	[SerializeField]
	GameObject closeButtonObj;
	/// <summary>ページ管理用クラス</summary>
	[SerializeField]
	BarPageControl barPageCtrl;
	/// <summary>アイテムの説明文</summary>
	[SerializeField]
	ItemDescPanel itemDescPanel;
	/// <summary>アイテムリストの表示用</summary>
	[SerializeField]
	ScrollBarPanel_lambda scrollBarPanel;
	/// <summary>リストのポジションを維持するためのView</summary> 
	[SerializeField]
	UIViewport draggableCamera;

	/// <summary>カバンの表示用のバーリスト</summary>
	List<SyvoDexInfoBar> barList;
	/// <summary>カバンのバーのプレハブ</summary>
	GameObject m_BarPrefab;
	/// <summary>引き出しできるカバンの情報達</summary>
	List<SyvoDexUIManager.SyvoDexData> selectList;

	/// <summary>
	/// フォーカスを送る順番のリスト
	/// </summary>
	List<GameObject> focusList = null;

	List<GameObject> itemDetailList = null;

	/// <summary>
	/// ページ操作系のオブジェクトリスト
	/// </summary>
	GameObject[] a_page_ctrl = null;

	/// <summary>選択されたバー情報</summary>
	SyvoDexInfoBar selectBar;
	/// <summary>選択されたかばん</summary>
	SyvoDexUIManager.SyvoDexData? selectBag;
	/// <summary>選択されたカバンが検索結果の何番目だったか を保存しておく変数</summary>
	int selectBagPegeNum;
	/// <summary>終了時の処理</summary>
	System.Action<GameConstants.WindowResult> result;

	/// <summary>focus管理クラス</summary>
	UIFocusableComponent focusCom = null;

	/// <summary>detail用focus管理クラス</summary>
	UIFocusableComponent detailFocusCom = null;

	/// <summary>操作不可状態中か判別する</summary>
	bool isUpdateInfo = false;

	/// <summary>ボタンアニメーション中なのか判定する</summary>
	bool isTaskRun = false;

	/// <summary>アイテムバーの開始番号</summary>
	int barListCountStart = -1;

	/// <summary>アイテムバーの最後番号</summary>
	int barListCountEnd = -1;

	/// <summary>
	/// 移動先のviewを作る
	/// </summary>
	public static SyvoDexRetrieveWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		// The window is spawned under the 2D UI root and registered with AddDeleteUIObject;
		// manager and result must be set here because Awake has already run and Start has not yet.
		SyvoDexRetrieveWindow window = CommonApiBase
			.CreateUi("UI Root (2D)", "ui/SyvoDex/SyvoDexRetrieveWindow")
			.GetComponent<SyvoDexRetrieveWindow>();

		window.manager = SyvoDexUIManager.inst;

		window.result = res;
		CommonApiBase.AddDeleteUIObject(window.gameObject);

		return window;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		rightTtitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_019);
		leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_019);
		retieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_021);
		retieveDescLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_020);

		barList = new List<SyvoDexInfoBar>();

		// The prefab is loaded once here and used by CreateBar further down in Awake, so this load
		// must stay ahead of that call.
		m_BarPrefab = Resources.Load(CREATE_BAR_PREFAB_NAME) as GameObject;

		// 閉じるボタンの文言
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.General_Close);

		// ビューポートにカメラを渡す
		GameObject uiroot = GameObject.Find("UI Root (2D)");
		if (uiroot != null)
		{
			Transform tf = uiroot.transform.Find("Camera");
			if (tf != null)
			{
				Camera camera = tf.gameObject.GetComponent<Camera>();
				draggableCamera.sourceCamera = camera;
				// The viewport size is the camera's orthographic size divided by its viewport-rect
				// height, which scales it to the part of the screen the camera covers.
				draggableCamera.fullSize = camera.orthographicSize / camera.rect.height;
			}
		}

		// 一覧作成
		CreateBar();

		// ページ更新
		barPageCtrl.UpdateFunc = (page) =>
			{
				// 選択バー情報を初期化する
				if (selectBar != null)
				{
					// A page change drops the selection, and UpdateBar then selects a bar on the
					// new page.
					selectBar.ChangeColor(false);
				}
				// 選択された値を初期化
				selectBar = null;
				// バッグの情報
				selectBag = null;

				//データの更新
				UpdateBar();
			};

		// isUpdateInfo is true while Init is loading, so clicks on bars are ignored until the list
		// is ready.
		scrollBarPanel.BarClickFunc = (bar) =>
		{
			//情報更新中はクリックを受け付けない
			if (isUpdateInfo)
			{
				return;
			}
			ClickBar(bar);
		};
	}

	/// <summary>
	/// ウィンドウ接続処理を呼ぶ
	/// </summary>
	IEnumerator Start()
	{
		// Init runs before SetFocus so the bars already hold data when focus is built. Detail
		// focus is then turned off so that only the main focus works until an item bar is
		// submitted.
		yield return Init();
		SetFocus();
        if (detailFocusCom != null)
        {
            detailFocusCom.enabled = false;
        }
	}

	/// <summary>
	/// 再読み込みが発生した場合は呼ぶことで最新の情報に更新できる
	/// </summary>
	public IEnumerator Init()
	{
        if (detailFocusCom != null)
        {
            detailFocusCom.enabled = false;
        }
        // A connection dialog is shown for the whole reload and removed at the end of Init.
        CommonUtilBase.CreateConnectDialog();
		//一覧の作成
		isUpdateInfo = true;

		//サーバからの情報を取得
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket status) =>
			{
				// The player's status is refreshed from the server before the market list is read
				// from the manager.
				PlayerController.inst.playerStatus.UpdateStatus(status);
			}, new ChrStatRequestPacket());

		ReloadList();

		// 選択バー情報を初期化する
		if (selectBar != null)
		{
			selectBar.ChangeColor(false);
		}
		// 選択された値を初期化
		selectBar = null;
		// バッグの情報
		selectBag = null;

        //選択肢をつくる
		UpdateBar(true);
		isUpdateInfo = false;

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Reads the list again from the manager and recomputes the pages, clamping the page.
	/// </summary>
	void ReloadList()
	{
		selectList = manager.GetSyvoDexData();

		//ページ情報の読み込み
		barPageCtrl.CalcMaxPage(selectList.Count, MAX_BAR_COUNT);

		//ページの最大値が変わってしまっている場合は、補正する
		if (barPageCtrl.NowPage > barPageCtrl.MaxPage)
		{
			// If the list shrank so that the current page no longer exists, the page is moved back
			// to the new last page. For example, 20 entries on page 3 gives a max page of 2, so
			// the page becomes 2.
			barPageCtrl.NowPage = barPageCtrl.MaxPage;
		}
	}

   

	#region プレハブ作成

	/// <summary>
    /// バーの作成処理
    /// </summary>
    void CreateBar()
    {
        // All MAX_BAR_COUNT bars are made once and then reused for every page; UpdateBar only
        // fills, shows or hides them.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            SyvoDexInfoBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, scrollBarPanel.BarRoot.transform).GetComponent<SyvoDexInfoBar>();
            bar.gameObject.name = "ItemBar";
			//ドラッグ用のコンポーネントを付ける
			UIDragPanelContents cont = bar.gameObject.AddComponent<UIDragPanelContents>();
			// Each bar gets a drag component tied to the list's draggable panel, so dragging on a
			// bar scrolls the list.
			cont.draggablePanel = scrollBarPanel.draggablePanel;
			scrollBarPanel.AddBar(bar.gameObject);
			//基本的には見えないようにしておく
			bar.gameObject.SetActive(false);
			barList.Add(bar);
        }
		//情報更新
		scrollBarPanel.BarRoot.Reposition();
    }

	#endregion

    /// <summary>
    /// 各バーの表示を更新する
    /// </summary>
    void UpdateBar(bool scrollHold = false)
    {
		// barIndex is the index in selectList of the first bar on this page. For example, page 2
		// gives (2-1)*10 = 10.
		int barIndex = (barPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		//ドラッグ可能かを判定する

		bool dragable = selectList.Count - barIndex >= DRAGGABLE_BAR_COUNT;

		barPageCtrl.CalcMaxPage(selectList.Count, MAX_BAR_COUNT);

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int item = barIndex + i;
			// Drag is turned on or off for every bar, hidden or not, so the whole page behaves the
			// same way.
			barList[i].gameObject.GetComponent<UIDragPanelContents>().enabled = dragable;

			// バーにアイテム情報をセットする
			if (item < selectList.Count)
			{
				barList[i].gameObject.SetActive(true);

				ItemData data = GlobalResources.GLOBAL_RESOURCES.itemData;
				ItemElement element;
				SyvoDexUIManager.SyvoDexData marketdata = selectList[item];

				if ((element = data.find(marketdata.bag.itemNo)) == null)
				{
					//アイテムが見つからない場合は飛ばす
					continue;
				}

				barList[i].SetBag(selectList[item].bag);
				barList[i].SerialCode = selectList[item].serialCode;
				barList[i].SetLabel(element.JpNameWithColor, string.Empty);
				barList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
			}
			else if (item == 0)
			{
				barList[i].gameObject.SetActive(true);
				// 空のバー
				barList[i].SetOffMode();
			}
			else
			{
				//非表示にする
				barList[i].gameObject.SetActive(false);
			}
		}

		//アイテムリストが更新されたので、ボタンを更新する
		update_button_link();

		//原因不明のスクロールバーバグ
		float initScrollValue = 0.001f;

		//データを保存していたから元にもどす
		int barNum = 0;
		if (scrollHold && selectList.Count > 0)
		{
			//表示箇所が下なのかだけ判定し、それ以外は最初に戻す
			if (dragable)
			{
				// The old scroll value is kept only when the page is draggable; otherwise the
				// default value is used.
				initScrollValue = scrollBarPanel.ScrollBar.scrollValue;
			}

			//最後にクリックしたバーがあったページの何番目なのか
			barNum = selectBagPegeNum % MAX_BAR_COUNT;

			// 再表示された際、選択された項目個数が減少しているため、選択されたアイテムナンバーを補正する
			if (selectList.Count - 1 < selectBagPegeNum)
			{
				if (barNum == 0)
				{
					initScrollValue = 1;
				}

				// ページ内のアイテム個数を取得し、その最後の要素を選択する
				int itemCount = Mathf.Clamp(selectList.Count - barIndex, 0, MAX_BAR_COUNT);
				barNum = itemCount - 1;

			}
		}
		// A bar is always auto-selected so the right panel shows an item. On an empty list, row 0
		// is in off mode and ClickBar returns without selecting anything.
		ClickBar(barList[barNum].gameObject);
		scrollBarPanel.ScrollReset();
		// The scroll value is written after ScrollReset, so the kept or default position is the
		// last one applied.
		scrollBarPanel.ScrollBar.scrollValue = initScrollValue;

	}

    /// <summary>
    /// バーを押した時の処理
    /// </summary>
    /// <param name="barObject">クリックされたバー</param>
    void ClickBar(GameObject barObject)
    {
		// Clicks are ignored while the manager is waiting or a button task is running.
		if (manager.IsWait || isTaskRun) { return; }

        SyvoDexInfoBar clickBar = barObject.GetComponent<SyvoDexInfoBar>();

		//アイテムがない場合は処理を中止する
        if (clickBar == null || clickBar.IsOffMode) { return; }
        // A missing bar, a blank bar or an unknown item number stops here, before the current
        // selection is changed.
        ItemElement data = GlobalResources.GLOBAL_RESOURCES.itemData.find(clickBar.Bag.itemNo);
        if (data == null) { return; }

		//待機状態にする
		manager.IsWait = true;

        // 選択バー情報を初期化する
        if (selectBar != null)
        {
            selectBar.ChangeColor(false);
        }
        //クリックされた要素選択を知らせる
        clickBar.ChangeColor(true);
		//情報更新
		SyvoDexUIManager.SyvoDexData value = new SyvoDexUIManager.SyvoDexData();
		value.bag = clickBar.Bag;
		value.serialCode = clickBar.SerialCode;
		selectBag = value;
		selectBar = clickBar;
		
        //選択されたのは何番目なのか取得する
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            if (barList[i] == clickBar)
            {
                // The saved index is the entry's position across all pages. For example, page 2
                // and row 3 gives (2-1)*10+3 = 13; UpdateBar uses it to restore the selection.
                selectBagPegeNum = ((barPageCtrl.NowPage - 1) * MAX_BAR_COUNT) + i;
                break;
            }
        }

        // ウィンドウの右側の更新を行う
        rightTtitleLabel.text = data.jpName;
        // The description panel shows the item's description followed by its status text from
        // ItemBagUIManager.
        itemDescPanel.DescText = data.jpDescription + "\n" + ItemBagUIManager.ItemStatusText(data, null, null, null, null, 0);

		manager.IsWait = false;
    }

	/// <summary>
	/// 選択された時に呼ばれる
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
        //選択状態の連投はできない
        if (isTaskRun || manager.IsWait) { return; }
        //条件判定
        //当たり判定が無効になっている場合は、押せないように
        if (!component.GetComponent<Collider>().enabled) { return; }

        //処理中とする
        isTaskRun = true;
        //アニメーション管理
        StartCoroutine(OnClickTask((bool result) => { isTaskRun = result; }, component));
	}

	/// <summary>
	/// 処理は完了したので削除する
	/// </summary>
	void Close()
	{
		//削除時にNowConnectが落ちてしまうので、生成中に終了したときように接続待機を取り除く
		CommonUtilBase.DeleteConnectDialog();
		// Closing always reports Cancel to the caller, then destroys the window at once.
		CommonApi.ActionInspectionNotifyStart();
		result(GameConstants.WindowResult.Cancel);
		Object.DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// BACK操作
	/// </summary>
	public override void OnBackKey()
	{
		this.Close();
	}

	#region フォーカス

	/// <summary>
	/// フォーカスの設定
	/// </summary>
	void SetFocus()
	{
		//通常メニューのフォーカス
		this.focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.ENABLE_BUTTON, this.gameObject);
		// Submitting on an item bar turns on the detail focus and moves it to itemDetailList[1].
		this.focusCom.onSubmitKeyAction = delegate (GameObject submitObject)
		{
			if (submitObject != null && submitObject.name == "ItemBar")
			{
				this.detailFocusCom.enabled = true;
				this.detailFocusCom.SelectReset();
				this.detailFocusCom.SelectObjectWithCheck(this.itemDetailList[1]);
			}
		};
		focusCom.disableDefaultLRMove = true;
		focusCom.SetCancelButtonChange(closeButtonObj);
		// Default moves are ignored for entries at or after barListCountEnd, which are the page
		// controls and the close button. Objects not in focusList give -1 and are not ignored.
		focusCom.defaultMoveIgnoreCond = delegate (GameObject _selobj)
		{
			int idx = focusList.IndexOf(_selobj);
			return barListCountEnd <= idx;
		};
		// This is the first call that does anything, because focusCom and a_page_ctrl have only
		// just been set.
		update_button_link();
		//サブメニュー用フォーカス類
		this.detailFocusCom = UIFocusableComponent.CreateAndSetFocus(GetDetailFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.ENABLE_BUTTON, this.gameObject);
		// Cancel in detail focus turns it off and gives control back to the main focus.
		this.detailFocusCom.onCancelKeyAction = delegate ()
		{
			this.detailFocusCom.enabled = false;
		};
		this.detailFocusCom.disableDefaultMove = true;
		this.detailFocusCom.enableDisabledColMove = true;
		// The first two focus objects are linked to each other in every direction, so detail focus
		// only switches between them.
		this.detailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.itemDetailList[0], this.itemDetailList[1], this.itemDetailList[1], this.itemDetailList[1], this.itemDetailList[1]));
		this.detailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.itemDetailList[1], this.itemDetailList[0], this.itemDetailList[0], this.itemDetailList[0], this.itemDetailList[0]));
	}

    /// <summary>
    /// ボタンのリンク情報を再作成する
    /// </summary>
    void update_button_link()
    {
		// This returns until SetFocus has built focusCom; the reload inside Start's Init reaches
		// here before that.
		if (null == focusCom) { return; }

        focusCom.ResetItemLinkElem();

		GameObject GO_B02_01 = null;
		GameObject GO_B02_02 = null;
		// Walks the bars in order to find the first and the last active bar; the last one is
		// passed to FormatPageCtrl.
		foreach (ItemInfoBar ITEM_B in barList)
		{
			if (null != ITEM_B && null != ITEM_B.gameObject && ITEM_B.gameObject.activeInHierarchy)
			{
				if (null == GO_B02_01)
				{
					GO_B02_01 = GO_B02_02 = ITEM_B.gameObject;
				}
				else
				{
					GO_B02_02 = ITEM_B.gameObject;
				}
			}
		}

		UIFocusableItemLinkUtility.FormatPageCtrl(focusCom, GO_B02_02, a_page_ctrl[1], a_page_ctrl);

		

		// Extra links tie page control [1] to the first bar and the close button to page control
		// [1], on top of the page-control layout.
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.a_page_ctrl[1], this.a_page_ctrl[1], this.barList[0].gameObject, this.a_page_ctrl[1], null));
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.a_page_ctrl[1], this.a_page_ctrl[1], this.barList[0].gameObject, null, this.a_page_ctrl[1]));
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.closeButtonObj, this.a_page_ctrl[1], this.a_page_ctrl[1], null, this.a_page_ctrl[1]));
    }

    /// <summary>
    /// フォーカスを送るオブジェクトのリスト
    /// </summary>
    /// <returns>すべてのフォーカス対象</returns>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> tList = new List<GameObject>();

        // The order is description-panel objects, retrieve button, the bars, page controls, then
        // the close button. For example, with two description objects the bars sit at indices 3 to
        // 12, so barListCountStart is 3 and barListCountEnd is 13.
        tList.AddRange(itemDescPanel.GetFocusObjList());
        tList.Add(retrieveButtonObj);
        barListCountStart = tList.Count;
        foreach(SyvoDexInfoBar bar in barList)
        {
            tList.Add(bar.gameObject);
        }
        barListCountEnd = tList.Count;
        List<GameObject> barCtlList = barPageCtrl.GetFocusObjList();
        tList.AddRange(barCtlList);
        tList.Add(closeButtonObj);

        // The page controls are kept for update_button_link, which indexes into them.
        a_page_ctrl = barCtlList.ToArray();

        this.focusList = tList;
        return tList;
    }

    /// <summary>
    /// アイテム決定時の詳細メニューのフォーカス
    /// </summary>
    List<GameObject> GetDetailFocusObjList()
    {
        List<GameObject> tList = new List<GameObject>();

        //アイテム選択用
        this.itemDetailList = this.GetFocusObjList();

		tList.AddRange(this.itemDetailList);

        return tList;
    }

    /// <summary>
    /// こいつがDisableになったらコルーチンを中断する
    /// </summary>
    void OnDisable()
    {
        // The coroutine is named by string here.
        StopCoroutine("OnClickTask");
    }

	//押されたボタンごとの処理を行う
	IEnumerator OnClickTask(System.Action<bool> result, GameObject component)
	{
		// The action is chosen by the clicked object's name.
		switch (component.name)
		{
			// 引き出す
			case "RetrieveButton":
				// With no selection, pressing retrieve does nothing.
				if (selectBag != null)
				{
					// 引き出す処理
					StartCoroutine(manager.ItemRetrieveTask(selectBag.Value.serialCode, () =>
					{
						//情報更新だけ
						ReloadList();
						UpdateBar();
					}));
				}
				break;
            //閉じる
            case "CloseButton":
                Close();
                break;
		}
		// This clears isTaskRun as soon as the retrieval has been started, not when it has
		// finished.
		result(false);
		yield break;
	}
	#endregion
}
