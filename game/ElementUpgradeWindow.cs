/*
 * Shows a window that lists upgradable equipment on the left, shows the selected item's details on
 * the right, and, after a yes/no confirmation, asks the server to apply the used material to the
 * selected item. Create instantiates the prefab and calls Init. Init stores the inputs and indexes
 * the weapon and armor info by unique number into dictionaries that Awake has already created.
 * Start then builds one bar per target, selects the first selectable bar and sets up two focus
 * groups. Selecting a bar refreshes the detail panel through a coroutine. The upgrade coroutine
 * reports the outcome in an OK window whose callback passes OK_END to the caller and destroys this
 * window, while closing or the back key passes END instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 素材ウィンドウ.
/// </summary>
public class ElementUpgradeWindow : UiPanelControl
{
	/// <summary>左ラベルテキストコンポーネント.</summary>
	[SerializeField]
	UILabel m_LeftTitleLabel;

	/// <summary>右ラベルテキストコンポーネント.</summary>
	[SerializeField]
	UILabel m_RightTitleLabel;

	/// <summary>閉じるボタンのラベル.</summary>
	[SerializeField]
	UILabel m_CloseButtonLabel;

	/// <summary>決定ボタンのラベル.</summary>
	[SerializeField]
	UILabel m_UpgradeButtonLabel;

	/// <summary>メインテキスト.</summary>
	[SerializeField]
	UILabel m_TextLabel;

	/// <summary>サブテキスト.</summary>
	[SerializeField]
	UILabel m_MessageTextLabel;

	/// <summary>選択装備情報表示内容.</summary>
	[SerializeField]
	DispItemBarBase m_DispItemBar;

	/// <summary>アイテム説明文パネル.</summary>
	[SerializeField]
	ItemDescPanel m_ItemDescPanel;

	/// <summary>スクロール.</summary>
	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>バー情報.</summary>
	private List<ItemInfoBar> m_BarList;

	/// <summary>バー.</summary>
	private GameObject m_BarPrefab;

	/// <summary>選択バー.</summary>
	private ItemInfoBar m_SelectBar;

	/// <summary>UIエフェクトカメラ</summary>
	[SerializeField]
	private UIViewport m_UIEffectCamera;

	/// <summary>アイテム</summary>
	private InventoryListResponsePacket.Bag m_UsedItem;

	/// <summary>ターゲットアイテム</summary>
	private InventoryListResponsePacket.Bag[] m_TargetItems;

	/// <summary>選択アイテム</summary>
	private InventoryListResponsePacket.Bag? m_SelectItem = null;

	/// <summary>武器ユニーク情報格納辞書[long:武器ユニークID、CommonUtil.WeaponUniqueInfos:武器ユニーク情報]</summary>
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;

	/// <summary>装備ユニーク情報格納辞書[long:装備ユニークID、CommonUtil.ClothUniqueInfos:装備ユニーク情報]</summary>
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

	/// <summary>選択アイテムの説明格納クラス</summary>
	private ItemDescription.ItemDescInfo m_ItemDescInfo;

	/// <summary>選択アイテムの属性説明切り替え時間格納用</summary>
	private float m_AttDeltaTime;

	/// <summary>装備リストパケット情報</summary>
	private EquipListResponsePacket m_eqListPacket;

	/// <summary>左フォーカス情報</summary>
	private UIFocusableComponent m_LeftFocusCom = null;

	/// <summary>右フォーカス情報</summary>
	private UIFocusableComponent m_RightFocusCom = null;

	/// <summary>結果アクション</summary>
	private Action<GameConstants.WindowResult> m_Result;

	/// <summary>メソッド名</summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	/// <summary>詳細パネルのデフォルト位置（アイテム＆モブ）</summary>
	private readonly Vector3 DEFAULT_DETAIL_PANEL_POS = new Vector3 (260f, 35f, 0f);

	/// <summary>詳細パネルの移動範囲のデフォルト位置（アイテム＆モブ）</summary>
	private readonly Vector4 DEFAULT_DETAIL_PANEL_CLIPRANGE = new Vector4 (0f, 0f, 450f, 260f);

	/// <summary>ウィンドウ生成.</summary>
	/// <param name="res">削除時実行アクション</param>
	/// <param name="usedItem">アイテム情報</param>
	/// <param name="targets">ターゲットアイテム情報</param>
	/// <param name="weapons">武器ユニーク情報</param>
	/// <param name="cloths">防具ユニーク情報</param>
	/// <param name="eqListPacket">装備リストパケット情報</param>
	public static ElementUpgradeWindow Create(
		Action<GameConstants.WindowResult> res, 
		InventoryListResponsePacket.Bag usedItem, 
		InventoryListResponsePacket.Bag[] targets, 
		CommonUtilBase.WeaponUniqueInfos[] weapons, 
		CommonUtilBase.ClothUniqueInfos[] cloths, 
		EquipListResponsePacket eqListPacket)
	{
		// The window is created under the 2D UI root, and Init writes into the dictionaries that
		// Awake creates, so the object must already be awake before Init is called on it.
		GameObject go = CommonApi.CreateUi ("UI Root (2D)", "ui/ElementGranrWindow/ElementUpgradeWindow");
		ElementUpgradeWindow c = go.GetComponent<ElementUpgradeWindow> ();

		c.Init (res, usedItem, targets, weapons, cloths, eqListPacket);

		return c;
	}

	/// <summary>初期化.</summary>
	/// <param name="result">実行アクション</param>
	/// <param name="usedItem">アイテム情報</param>
	/// <param name="targets">装備アイテム情報</param>
	/// <param name="weapons">武器ユニーク情報配列</param>
	/// <param name="cloths">防具ユニーク情報配列</param>
	/// <param name="eqListPacket">装備リストパケット情報</param>
	void Init(Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag usedItem, InventoryListResponsePacket.Bag[] targets, CommonUtilBase.WeaponUniqueInfos[] weapons, CommonUtilBase.ClothUniqueInfos[] cloths, EquipListResponsePacket eqListPacket)
	{
		m_Result = result;
		// m_UsedItem is the material; its item number is sent to the server and its name is shown
		// in the confirmation text.
		m_UsedItem = usedItem;
		m_TargetItems = targets;
		m_eqListPacket = eqListPacket;

		// 武器ユニーク情報・防具ユニーク情報を格納
		for (int i = 0; i < m_TargetItems.Length; i++) {
			// Each target is looked up by unique number among the weapons first; Array.FindIndex
			// returns -1 when nothing matches, which sends the lookup to the armor array instead.
			int ret = Array.FindIndex (weapons, (CommonUtilBase.WeaponUniqueInfos item) => 
				{ return m_TargetItems [i].itemUniqueNo == item.wepPacket.inUniqueNo;
				});

			if (ret >= 0) {
				// Each target goes into exactly one of the two dictionaries, and InfoUpdate reads
				// it back with the same unique number.
				m_WeaponUniqueInfoList.Add (m_TargetItems [i].itemUniqueNo, weapons [ret]);
			} else {
				ret = Array.FindIndex (cloths, (CommonUtilBase.ClothUniqueInfos item) => 
					{ return m_TargetItems [i].itemUniqueNo == item.clothPacket.inUniqueNo;
					});

				m_ClothUniqueInfoList.Add (m_TargetItems [i].itemUniqueNo, cloths [ret]);
			}
		}
	}

	/// <summary>起動時処理.</summary>
	protected override void Awake ()
	{
		base.Awake ();

		m_BarList = new List<ItemInfoBar> ();
		// The bar prefab is loaded once here and instantiated once per target in InfoUpdate.
		m_BarPrefab = (GameObject)Resources.Load ("ui/ElementGranrWindow/ElementGranrItemBar");

		// 武器ユニーク情報
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> ();
		// 防具ユニーク情報
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> ();

		// 左ラベル
		m_LeftTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.ACCESSORY_UPGRADE_0);
		// 右ラベル
		m_RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.MENU_18);
		// 閉じるボタン
		m_CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.COMMON_0);
		// 決定ボタン
		m_UpgradeButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.ACCESSORY_UPGRADE_0);
		// メインテキスト
		m_TextLabel.text = StringTable.GetStringTable (StringTable.TableData.ACCESSORY_UPGRADE_3);
		// サブテキスト
		m_MessageTextLabel.text = StringTable.GetStringTable (StringTable.TableData.ACCESSORY_UPGRADE_9);

		// エフェクトカメラ
		GameObject root = GameObject.Find ("UI Root (2D)");
		if (root != null) {
			Transform child = root.transform.Find ("Camera");
			if (child != null) {
				Camera cam = child.gameObject.GetComponent<Camera> ();
				m_UIEffectCamera.sourceCamera = cam;
				// fullSize is the orthographic size divided by the viewport rect height: a size of
				// 1 with a full-height rect gives 1, and with a half-height rect it gives 2.
				m_UIEffectCamera.fullSize = cam.orthographicSize / cam.rect.height;
			}
		}

		// スクロールのバーの処理内容更新
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => {
			// Clicks from the scroll panel go through ClickBar, the same path InfoUpdate uses to
			// preselect the first bar.
			ClickBar (bar);
		};
	}

	/// <summary>開始.</summary>
	void Start ()
	{
		// 情報を更新する
		InfoUpdate ();

		// フォーカスをセット
		SetFocus ();
		// The focus groups are built only after InfoUpdate, because the left group is taken from
		// the filled bar list; the bar list side starts with focus.
		UIFocusManager.RequestFocus (m_LeftFocusCom);
	}

	/// <summary>更新処理.</summary>
	void Update() {
		// Runs every frame with the info from the latest selection and a timer that the
		// DetailUpdate callback resets to zero, so the attribute text restarts its cycle for each
		// newly shown item.
		ItemDescription.AttributeTimeUpdate(ref m_ItemDescInfo, ref m_AttDeltaTime, m_ItemDescPanel.Desc);
	}

	/// <summary>情報更新.</summary>
	private void InfoUpdate ()
	{
		// One bar is created per target, in the order the caller passed them.
		foreach (InventoryListResponsePacket.Bag item in m_TargetItems) {
			// バーの作成
			GameObject bar = CommonApi.CreateUi (m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);

			if (bar != null) {
				ItemInfoBar barCom = bar.GetComponent<ItemInfoBar> ();

				// The item master entry for the item number decides which kind of info the bar
				// shows.
				ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find (item.itemNo);

				// バーの位置設定
				bar.transform.SetLocalPosZ (0);

				// バーにアイテム情報をセット
				barCom.SetBag (item);

				// アイテムの種類毎にバー情報をセット
				if (ele.itemKind == (int)ItemElementBase.NewItemKind.Weapon) 
				{
					// 武器の場合
					barCom.IsEquip = true;
					barCom.BuffEffectLayer = AvabelLayerMask.inst.UI_EFFECT;
					// Weapons and armor take their stats from the dictionaries filled in Init,
					// keyed by the item's unique number; any other kind only gets its name on the
					// label.
					barCom.SetWeaponInfo (m_WeaponUniqueInfoList [item.itemUniqueNo], true);
				}
				else if (ele.itemKind == (int)ItemElementBase.NewItemKind.Armor) 
				{
					// 防具の場合
					barCom.IsEquip = true;
					barCom.BuffEffectLayer = AvabelLayerMask.inst.UI_EFFECT;
					barCom.SetArmorInfo (m_ClothUniqueInfoList [item.itemUniqueNo], true);
				} 
				else 
				{
					barCom.SetLabel (ele.jpName, string.Empty);
				}

				// スクロールにバーを登録する
				m_ScrollBarPanel.AddBar (bar.gameObject);

				// バー情報をリストに格納
				m_BarList.Add (barCom);

				// 選択アイテムがなければ先頭を選択アイテムにする
				if (!m_SelectItem.HasValue) {
					// m_SelectItem stays empty until ClickBar accepts a bar, so the first bar not
					// in off mode becomes the selection and every later bar skips this call.
					ClickBar(bar);
				}
			}
		}

		// バーのレイアウトを再設定する
		m_ScrollBarPanel.ScrollReset ();
	}

	/// <summary>バークリック.</summary>
	private void ClickBar (GameObject barObject)
	{
		if (barObject == null) {
			return;
		}

		ItemInfoBar selectObj = barObject.GetComponent<ItemInfoBar> ();

		// Bars in off mode can't be selected, so clicking one leaves the current selection and the
		// detail panel unchanged.
		if (selectObj == null || selectObj.IsOffMode) {
			return;
		}

		// Only one bar is highlighted at a time: the previous bar is reset before the new one is
		// colored.
		if (m_SelectBar != null) {
			m_SelectBar.ChangeColor (false);
		}

		selectObj.ChangeColor (true);

		// The upgrade request and the detail panel both use the bag stored here.
		m_SelectItem = selectObj.Bag;
		m_SelectBar = selectObj;

		DetailUpdate (selectObj.Bag);
	}

	/// <summary>詳細更新.</summary>
	/// <param name="item">選択アイテム情報</param>
	private void DetailUpdate(InventoryListResponsePacket.Bag item)
	{
		// 通信ダイアログの作成
		CommonUtilBase.CreateConnectDialog ();

		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find (item.itemNo);
		ItemElementBase.NewItemKind kind = (ItemElementBase.NewItemKind)ele.itemKind;
			
		// 右の題名を更新
		m_RightTitleLabel.text = ele.jpName;

		// CompareEquipSite gets this item's index in the equipped list, or -1 when it isn't
		// equipped; when there is no packet, the previous value stays.
		if (m_eqListPacket != null) {
			ItemDescription.CompareEquipSite = Array.FindIndex (m_eqListPacket.inEquipItemList, eq_uid => {
				return item.itemUniqueNo == eq_uid;
			});
		}
		// The description is built in a coroutine, and the connect dialog opened above stays up
		// until the callback has filled the panels and removes it.
		StartCoroutine (ItemDescription.SetDescription (item, 0,  (descInfo) => {
			// アイテム情報を更新
			m_ItemDescInfo = descInfo;
			// Resetting the timer restarts the attribute display cycle that Update drives.
			m_AttDeltaTime = 0.0f;

			// アイテムの説明はスクロールするので、パネルをセット
			m_ItemDescPanel.DescText = descInfo.desc;

			// 装備情報
			m_DispItemBar.NameLabel.text = descInfo.name;
			m_DispItemBar.ParamLabel.text = descInfo.param;
			m_DispItemBar.ElementIconPath = descInfo.attIconName;

			// 共通情報
			m_DispItemBar.CommonParts.SetDescription (descInfo);
			m_DispItemBar.SetItemIcon (ele);

			// 通信ダイアログの削除
			CommonUtilBase.DeleteConnectDialog ();
		}, false, true));
	}

	/// <summary>素材強化の処理タスク.</summary>
	/// <returns name="IEnumerator">コルーチン用run関数.</returns>
	private IEnumerator UpgradeTask ()
	{
		// 通信ダイアログの作成
		CommonUtilBase.CreateConnectDialog ();

		// 素材強化
		ServerApiResult s_res = ServerApiResult.SERVER_API_RESULT_VALUE_FAILED;
		// s_res starts as FAILED, so if the callback never sets it, the flow takes the general
		// result branch below.
		yield return CommonApi.WeaponElementStr ((ServerApiResult res) => {
			s_res = res;
		}, m_SelectItem.Value.itemUniqueNo, m_UsedItem.itemNo);

		// 通信ダイアログの削除
		CommonUtilBase.DeleteConnectDialog ();

		// Only the not-found result gets its own message pair, and every other result, success or
		// failure, shows the other pair; in both cases the window is hidden right after the OK
		// window opens and is destroyed only when that OK window's callback runs.
		if(s_res == ServerApiResult.SERVER_API_RESULT_VALUE_INVENTORY_OR_EQUIP_NOT_FOUND)
		{
			// アイテムを強化できなかったを出し、ゲーム終了

			// OKボタンだけのウィンドウを表示
			OkWindowExec.Create (
				res => {
					// 終了結果
					m_Result (GameConstants.WindowResult.OK_END);

					// ウィンドウ削除
					Destroy (gameObject);
				}, 
				StringTable.GetStringTable(StringTable.TableData.ACCESSORY_UPGRADE_5), 
				StringTable.GetStringTable(StringTable.TableData.ACCESSORY_UPGRADE_6));
		}
		else
		{
			// OKボタンだけのウィンドウを表示
			OkWindowExec.Create (
				res => {
					// 終了結果
					m_Result (GameConstants.WindowResult.OK_END);

					// ウィンドウ削除
					Destroy (gameObject);
				}, 
				StringTable.GetStringTable(StringTable.TableData.ACCESSORY_UPGRADE_7), 
				StringTable.GetStringTable(StringTable.TableData.ACCESSORY_UPGRADE_8));
		}

		// 本ウィンドウを非表示
		gameObject.SetActive (false);
	}

	/// <summary>子クリック時処理.</summary>
	/// <param name="component">子コンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name, so renaming them in the prefab breaks these
		// cases.
		switch (component.name) {
		// The confirmation inserts the material's name and the right title, which DetailUpdate set
		// to the selected item's name; UpgradeTask reads m_SelectItem.Value, so a bar must have
		// been selected.
		case "UpgradeButton":
			// 決定ボタン
			ItemElement aItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find (m_UsedItem.itemNo);

			// 決定ボタンアクション内容をセット
			YesNoExec.Create (
				y_res => {
					// Choosing No does nothing, and the window stays open for another choice.
					if (y_res) {
						// YESなら処理する

						// 装備の強化をサーバに送信
						StartCoroutine(UpgradeTask());
					}
				}, 
				StringTable.GetStringTable(StringTable.TableData.ACCESSORY_UPGRADE_0),
				string.Format(StringTable.GetStringTable(StringTable.TableData.ACCESSORY_UPGRADE_4), aItemEle.jpName, m_RightTitleLabel.text))
				.SetPivot(UIWidget.Pivot.Left);

			break;
		case "CloseButton":
			// 閉じるボタン
			m_Result (GameConstants.WindowResult.END);
			// The caller gets END before the object is destroyed, the same as with the back key.
			Destroy (gameObject);

			break;
		}
	}

	/// <summary>バックキー処理.</summary>
	public override void OnBackKey ()
	{
		// オーバーレイUIが表示されているなら、処理終了
		if (OverlayUiPanelControl.isExist) {
			// While any overlay UI exists, the back key does nothing here.
			return;
		}

		// 閉じるボタンの処理
		m_Result (GameConstants.WindowResult.END);
		Destroy (gameObject);
	}

	/// <summary>フォーカスセット.</summary>
	private void SetFocus ()
	{
		// 左ボタン
		m_LeftFocusCom = UIFocusableComponent.CreateAndSetFocus (
			GetLeftFocusObjList().ToArray(), 
			UIFocusableComponent.OperationMode.VERTICAL,
			gameObject);
		m_LeftFocusCom.onSubmitKeyAction = (GameObject submitted) => {
			// Submit on an item bar moves focus to the right group; the name check keeps the close
			// button, which is also in this group, from doing so.
			if (submitted != null && submitted.name == "ElementGranrItemBar") {
				UIFocusManager.RequestFocus (m_RightFocusCom);
			}
		};

		// 右ボタン
		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus (
			GetRightFocusObjList().ToArray(), 
			UIFocusableComponent.OperationMode.VERTICAL,
			gameObject);
		// Cancel on the right returns focus to the left group and puts the cursor back on the
		// currently selected bar.
		m_RightFocusCom.onCancelKeyAction = () => {
			UIFocusManager.RequestFocus (m_LeftFocusCom);
			if (m_SelectBar != null) {
				m_LeftFocusCom.SelectObject (m_SelectBar.gameObject, false);
			}
		};
	}

	/// <summary>左フォーカスオブジェクトリスト取得.</summary>
	/// <returns name="List<GameObject>">フォーカスオブジェクトリスト</returns>
	public List<GameObject> GetLeftFocusObjList()
	{
		List<GameObject> objList = new List<GameObject> ();

		foreach (ItemInfoBar bar in m_BarList) {
			objList.Add (bar.gameObject);
		}
		// The close button is the label's parent and is added after all the bars, so vertical
		// navigation ends on it.
		objList.Add (m_CloseButtonLabel.transform.parent.gameObject);

		return objList;
	}

	/// <summary>右フォーカスオブジェクトリスト取得.</summary>
	/// <returns name="List<GameObject>">フォーカスオブジェクトリスト</returns>
	public List<GameObject> GetRightFocusObjList()
	{
		List<GameObject> objList = new List<GameObject> ();

		// The description panel's own focus objects come first, followed by the upgrade button,
		// which is the label's parent.
		objList.AddRange(m_ItemDescPanel.GetFocusObjList());
		objList.Add (m_UpgradeButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
