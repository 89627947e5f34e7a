/*
 * Start menu of the market. Awake sets the label texts and builds focus. Each button passes work
 * to the shared manager and then destroys this window: deposit and retrieve open their windows,
 * the points button runs the send task, and close removes all market UI. Button clicks are routed
 * by the clicked object's name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アソビマーケットの初期表示
/// </summary>
public class SyvoDexSelectWindow : UiPanelControl
{
	/// <summary>マーケットの管理クラス</summary> 
	SyvoDexUIManager manager;
	/// <summary>タイトル</summary>
	[SerializeField]
	UILabel titleLabel;
	/// <summary>預けるボタン</summary>
	[SerializeField]
	UILabel depositButtonLabel;
	/// <summary>引き出しボタン</summary>
	[SerializeField]
	UILabel retrieveButtonLabel;
	/// <summary>kpを送るボタンのラベル</summary>
	[SerializeField]
	UILabel sendKpButtonLabel;
	/// <summary>閉じるボタン</summary>
	[SerializeField]
	UILabel closeButtonLabel;
	/// <summary>預けるボタン</summary>
	[SerializeField]
	GameObject depositButton;
	/// <summary>引き出しボタン</summary>
	[SerializeField]
	GameObject retrieveButton;
	/// <summary>kpを送るオブジェクト</summary>
	[SerializeField]
	GameObject sendKpButton;
	/// <summary>閉じるボタン</summary>
	[SerializeField]
	GameObject closeButton;

	/// <summary>ページ操作用のオブジェクト取得コンテナ</summary>
	GameObject[] a_page_ctrl = null;

	/// <summary>focus管理クラス</summary>
	UIFocusableComponent focusCom = null;

	/// <summary>detail用focus管理クラス</summary>
	UIFocusableComponent detailFocusCom = null;

	/// <summary>Helpに表示したいページ情報</summary>
	HelpBookElement helpBookElement = null;

	/// <summary>
	/// 移動先のviewを作る
	/// </summary>
	public static SyvoDexSelectWindow Create()
	{
		// The manager is set right after spawning; Awake has already run, so Awake must not use
		// it.
		SyvoDexSelectWindow TableWindow = CommonApiBase
			.CreateUi("UI Root (2D)", "ui/SyvoDex/SyvoDexSelectWindow")
			.GetComponent<SyvoDexSelectWindow>();

		TableWindow.manager = SyvoDexUIManager.inst;

		CommonApiBase.AddDeleteUIObject(TableWindow.gameObject);

		return TableWindow;
	}

	protected override void Awake()
	{
		base.Awake();
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_015);
		depositButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_011);
		retrieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_021);
		sendKpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexStr_016);

		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.General_Close);
		// Focus is built in Awake because all focus targets are serialized references that already
		// exist.
		SetFocus();
	}

	/// <summary>
	/// 預けるボタン
	/// </summary>
	void OnDepositButton()
	{
		// The coroutine is started on the manager, not on this window, so it keeps running after
		// the window is destroyed on the next line.
		manager.StartCoroutine(manager.CreateDepositWindow());
		Destroy(this.gameObject); // 現在のウィンドウは消す

	}

	/// <summary>
	/// 引き出しボタン
	/// </summary>
	void OnRetrieveButton()
	{
		manager.StartCoroutine(manager.CreateRetrieveWindow());
		Destroy(this.gameObject); // 現在のウィンドウは消す
	}

	/// <summary>
	/// kpを送る処理
	/// </summary>
	void OnSendKpButton()
	{
		manager.StartCoroutine(manager.ExecSendKp());
		Destroy(this.gameObject); // 現在のウィンドウは消す
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	void OnClose()
	{
		// Closing also clears the rest of the market UI through the manager, not just this window.
		manager.AllDelete();
		Destroy(this.gameObject); // 現在のウィンドウは消す
	}
	/// <summary>
	/// BACK操作
	/// </summary>
	public override void OnBackKey()
	{
		this.OnClose();
	}

    #region フォーカス

    /// <summary>
    /// フォーカスの設定
    /// </summary>
    void SetFocus()
    {
        // The focus component is not kept, because this window never changes its links later.
        UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ENABLE_BUTTON, this.gameObject);
    }

    /// <summary>
    /// フォーカスを送るオブジェクトのリスト
    /// </summary>
    /// <returns>すべてのフォーカス対象</returns>
    List<GameObject> GetFocusObjList()
    {
        // Focus moves in the order deposit, retrieve, send points, close.
        List<GameObject> tList = new List<GameObject>();

        tList.Add(depositButton);
        tList.Add(retrieveButton);
        tList.Add(sendKpButton);
        tList.Add(closeButton);

		return tList;
    }

    #endregion

	/// <summary>
	/// ボタンを押した時の処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// The names must match the button objects in the prefab, or a click does nothing.
		switch (component.name)
		{
			case "HelpBookButton":
				break;
			case "DepositButton":
				OnDepositButton();
				break;
			case "RetrieveButton":
				OnRetrieveButton();
				break;
			//KPを送る
			case "SendKpButton":
				OnSendKpButton();
				break;
			case "CloseButton":
				OnClose();
				break;
		}
	}
}
