/*
 * Runs the monster management screen. On start it loads the player's monster list from the server,
 * picks out the monster the current character has along, and fills the title, 3D preview and
 * status text from it; when none is taken along it greys out feeding and hides the preview. Clicks
 * go through OnChildClick, which waits until this window and the status window manager have both
 * finished loading, then opens a sub-window and hides this one. Each sub-window's close callback
 * shows this window again, and most also rerun Init so counts and the taken monster reflect any
 * change. Closing reports OK through the callback given to Create and destroys the window, the
 * viewer and the status window manager together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モンスター育成ウィンドウ.
/// </summary>
public class PetManageWindow : UiPanelControl {
	/// <summary>表示モード.</summary>
	public enum WindowMode {
		/// <summary>
		/// Non means no mode. Init resets to it so that SetWindowMode's same-mode check never skips
		/// the next call.
		/// </summary>
		Non = 0,
		Preview,
		Status
	}
	/// <summary>「モンスター一覧」のラベル.</summary>
	[SerializeField] private UILabel m_LeftTitleLabel = null;
	/// <summary>表示モード名ラベル.</summary>
	[SerializeField] private UILabel m_RightTitleLabel = null;
	/// <summary>「ボックス確認」のラベル.</summary>
	[SerializeField] private UILabel m_BoxButtonLabel = null;
	/// <summary>「かけあわせ」のラベル.</summary>
	[SerializeField] private UILabel m_CreEvoButtonLabel = null;
	/// <summary>「売却」のラベル.</summary>
	[SerializeField] private UILabel m_SellButtonLabel = null;
	/// <summary>「ふっかつ」のラベル。</summary>
	[SerializeField] private UILabel m_CopperCoinGashaButtonLabel = null;
	/// <summary>「ショップ」のラベル.</summary>
	[SerializeField] private UILabel m_ShopButtonLabel = null;
	/// <summary>「プレビュー」のラベル.</summary>
	[SerializeField] private UILabel m_PreviewButtonLabel = null;
	/// <summary>「ステータス」のラベル.</summary>
	[SerializeField] private UILabel m_StatusButtonLabel = null;
	/// <summary>「散歩させる」のラベル.</summary>
	[SerializeField] private UILabel m_StrollButtonLabel = null;
	/// <summary>「ごはんを食べさせる」のラベル.</summary>
	[SerializeField] private UILabel m_FoodButtonLabel = null;
	/// <summary>「もどる」のラベル.</summary>
	[SerializeField] private UILabel m_CloseButtonLabel = null;
	/// <summary>モンスターが存在しない時のテキスト.</summary>
	[SerializeField] private UILabel m_TextLabel = null;

	/// <summary>プレビューボタンのオブジェクト.</summary>
	[SerializeField] private GameObject m_PreviewButtonObj = null;
	/// <summary>ステータスボタンのオブジェクト.</summary>
	[SerializeField] private GameObject m_StatusButtonObj = null;
	/// <summary>ヘルプブックボタンのオブジェクト.</summary>
	[SerializeField] private GameObject m_helpBookButtonObj = null;

	/// <summary>プレビューボタンの背景画像.</summary>
	[SerializeField] private UISprite m_PreviewButtonBack = null;
	/// <summary>ステータスボタンの背景画像.</summary>
	[SerializeField] private UISprite m_StatusButtonBack = null;
	/// <summary>「ボックス確認」の背景画像.</summary>
	[SerializeField] private UISprite m_BoxButtonBack = null;
	/// <summary>「かけあわせ」の背景画像.</summary>
	[SerializeField] private UISprite m_CreEvoButtonBack = null;
	/// <summary>「売却」の背景画像.</summary>
	[SerializeField] private UISprite m_SellButtonBack = null;
	/// <summary>「ふっかつ」の背景画像.</summary>
	[SerializeField] private UISprite m_CopperCoinGashaButtonBack = null;
	/// <summary>「散歩させる」の背景画像.</summary>
	[SerializeField] private UISprite m_StrollButtonBack = null;

	/// <summary>プレビュー部分のオブジェクト.</summary>
	[SerializeField] private GameObject m_PreviewModeObj = null;
	/// <summary>プレビュー表示モデル.</summary>
	[SerializeField] private PetViewer m_PetViewer = null;

	/// <summary>ステータス部分のオブジェクト.</summary>
	[SerializeField] private GameObject m_StatusModeObj = null;
	/// <summary>詳細ステータスを表示するオブジェクト.</summary>
	[SerializeField] private ItemDescPanel m_StateDescPanel = null;

	/// <summary>モンスター情報一覧.</summary>
	private PetData[] m_PetDatas = null;
	/// <summary>状態.</summary>
	private PetData? m_TakePetData = null;
	/// <summary>モンスターのマスタ.</summary>
	private PetsElement m_PetElement = null;
	/// <summary>ヘルプブック.</summary>
	private HelpBookElement m_helpBookElement = null;
	/// <summary>
	/// Kept so the cancel-key action set in SetFocus can move focus to the close button.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>結果の送信要求.</summary>
	private Action<GameConstants.WindowResult> m_Result = null;
	/// <summary>現在の表示モード.</summary>
	private WindowMode m_SelectMode = WindowMode.Non;
	/// <summary>初期化済みか.</summary>
	private bool isInitialize;

	/// <summary>プレビューボタン選択時の背景色.</summary>
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>ボタンを非活性状態にした時の色指定.</summary>
	private readonly Color32 BUTTON_OFF_COLOR = new Color32(121, 121, 121, 255);

	/// <summary>選択されていない時のボタン背景に使うスプライト名.</summary>
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";

	/// <summary>選択されている時のボタン背景に使うスプライト名.</summary>
	private readonly string SELECT_SPRITE = "windowFrameWhite";

	/// <summary>
	/// Created in Awake and destroyed in Delete. OnChildClick ignores clicks until its isInitialize
	/// is true.
	/// </summary>
	protected virtual StatusWindowManager statusWindowManager {
		set;
		get;
	}

	/// <summary>
	/// Holds the open food menu so that menu's close callback can destroy it.
	/// </summary>
	protected virtual PetFoodChooseMenu petFoodChooseMenu {
		set;
		get;
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public static PetManageWindow Create(Action<GameConstants.WindowResult> result) {
		// Delete invokes the callback stored here when the window closes.
		PetManageWindow window = CommonApi.CreateUi("UI Root (2D)", "ui/PetWindow/PetManageWindow")
			.GetComponent<PetManageWindow>();

		window.m_Result = result;
		return window;
	}

	protected override void Awake() {
		base.Awake();

		// Made first because Init asks it for pet info and OnChildClick checks its isInitialize.
		statusWindowManager = StatusWindowManager.Create(true);

		// ラベル類
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE);
		// Left empty here; Init fills it with the monster count once the list arrives.
		m_BoxButtonLabel.text = string.Empty;
		m_CreEvoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_IRRACIONAL_BTN);
		m_SellButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_SELL_BTN);
		m_CopperCoinGashaButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_NINZYU);
		m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_CONFIRM_SHOP_BTN);
		m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_PRIVIEW_BTN);
		m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_STATUS_BTN);
		m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_SATOWATE_BTN);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RETURN);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.S_1352_160);
		// The no-monster text stays hidden until Init finds no taken monster.
		m_TextLabel.enabled = false;

		//ショップが表示されていたら消す
		var platformData = AvabelSetting.Instance.GetDataOnPlatform();

		// On platforms flagged to ignore the shop, the whole button is hidden, not just its text.
		// Throughout this class a button is its label's parent object.
		if (platformData.IgnoreACShop) {
			if (m_ShopButtonLabel.transform.parent != null) {
				m_ShopButtonLabel.transform.parent.gameObject.SetActive(false);
			}
		}

		//ヘルプブックの設定
		SetHelpBookElement();

		// The help book button is not in the focus list, whether or not it is shown.
		SetFocus();
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	private IEnumerator Start() {
		// Shows preview mode at once. Init then resets the mode to Non and selects preview again
		// after the data loads.
		SetWindowMode(WindowMode.Preview);

		//---------------------------
		//モンスターリストを取得する
		//---------------------------
		yield return Init();
	}

	/// <summary>
	/// Reloads everything from the server under a connecting dialog. isInitialize stays false for
	/// the whole run, so OnChildClick drops any click made meanwhile. Init is rerun after most
	/// sub-windows close, which is why every state field is reset first.
	/// </summary>
	private IEnumerator Init() {
		isInitialize = false;
		CommonUtil.CreateConnectDialog();

		//----------------------------
		//選択中のモンスター情報取得
		//----------------------------
		//モンスター一覧を取得
		m_PetDatas = null;
		m_TakePetData = null;
		// Resetting to Non makes the later SetWindowMode(Preview) reapply panels and colors even
		// if preview was already the mode.
		m_SelectMode = WindowMode.Non;

		// Waits for the listing request. The list comes back with the taken monster, if there is
		// one, at index 0.
		yield return GetPetList((List<PetData> pets, PetData? takePet) => {
			m_PetDatas = pets.ToArray();
			m_TakePetData = takePet;
		});

		// Started without waiting, so Init may finish before the manager's pet info is loaded.
		// OnChildClick checks the manager's flag separately.
		StartCoroutine(statusWindowManager.GetPetInfo());

		// The count covers every listed monster, the taken one included; for example, 12 monsters
		// pass the value 12 to the format string.
		m_BoxButtonLabel.text =
			string.Format(StringTable.GetStringTable(StringTable.TableData.S_1352_159), m_PetDatas.Length);

		//---------------------------------------
		//選択中のモンスター情報に基づいた表示
		//---------------------------------------
		if (m_TakePetData != null) { //選択中のモンスターがいる
			//データの割り出し
			m_PetElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_TakePetData.Value.pet_no);
			// The title is built from the taken monster's data plus its master entry, found by
			// pet_no.
			m_RightTitleLabel.text = PetStatusWindow.GetPetNameText(m_TakePetData.Value, m_PetElement);
			m_TextLabel.enabled = false;

			m_PreviewButtonObj.SetActive(true);
			m_StatusButtonObj.SetActive(true);

			SetWindowMode(WindowMode.Preview);
			m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_SATOWATE_BTN);

			//ごはんを食べさせる処理を復活させる
			m_FoodButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_KOUKA_BTN);
			m_FoodButtonLabel.color = Color.white;
			// Feeding is switched back on here because an earlier Init with no taken monster
			// greyed it out and disabled its collider.
			m_FoodButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;

			//モンスターデータが存在するので,状態表示に必要な情報を整える
			m_PetViewer.Init(m_PetElement);
			// Waits for the status text, so the description panel is filled before isInitialize
			// turns true.
			yield return PetStatusWindow.GetStatusText(delegate(string text) {
				m_StateDescPanel.DescText = text;
			}, m_TakePetData.Value);
		} else {
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.S_1352_160);
			m_TextLabel.enabled = true;

			m_PreviewButtonObj.SetActive(false);
			m_StatusButtonObj.SetActive(false);
			// Both mode panels are hidden directly rather than through SetWindowMode, so
			// m_SelectMode stays Non.
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(false);

			//「モンスターを連れていないとき」に見えるラベル名と色を整える
			{
				m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_PURPOSE_COMMENT);

				//ごはんを食べさせる処理を非活性状態にする
				{
					m_FoodButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_KOUKA_BTN);
					m_FoodButtonLabel.color = Color.gray;
					m_FoodButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
				}
			}

			// The model is turned off and destroyed so that the viewer shows no monster.
			m_PetViewer.EnableModel = false;
			m_PetViewer.DestroyModel();
		}

		// With zero monsters, the Box, CreEvo, Sell, CopperCoinGasha and Stroll buttons turn grey
		// and stop taking clicks. Shop, close, preview, status and food are left as they are.
		if (0 < m_PetDatas.Length) {
			AllButtonEnable(true);
		} else {
			AllButtonEnable(false);
		}
		CommonUtil.DeleteConnectDialog();
		isInitialize = true;
	}

	/// <summary>
	/// 表示モードを変更する.
	/// </summary>
	private void SetWindowMode(WindowMode mode) {
		// Returns early on the current mode, so a repeated click on the selected button does
		// nothing.
		if (m_SelectMode == mode) {
			return;
		}

		m_SelectMode = mode;

		// Every mode other than Preview takes the status branch; callers pass only Preview or
		// Status.
		if (m_SelectMode == WindowMode.Preview) {
			m_StatusModeObj.SetActive(false);
			m_PreviewModeObj.SetActive(true);
			m_PetViewer.EnableModel = true;

			// The selected button gets the green tint and white frame sprite, and the other button
			// is reset to a white tint and black frame.
			m_PreviewButtonBack.color = BUTTON_SELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		} else {
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(true);
			// The 3D model is hidden in status mode and shown again when preview is chosen.
			m_PetViewer.EnableModel = false;

			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTON_SELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}

	/// <summary>
	/// 削除する.
	/// </summary>
	private void Delete() {
		// The result callback runs before the destroys. Unity's Destroy takes effect at the end of
		// the frame, so the callback still sees live objects.
		m_Result(GameConstants.WindowResult.OK);
		Destroy(m_PetViewer);
		Destroy(gameObject);
		Destroy(statusWindowManager.gameObject);
	}

	/// <summary>
	/// ボタンの活性状態を切り替える.
	/// </summary>
	private void AllButtonEnable(bool enable) {
		// Label and background of every affected button share one color: white when enabled,
		// BUTTON_OFF_COLOR when not.
		Color color;

		if (enable) {
			color = Color.white;
		} else {
			color = BUTTON_OFF_COLOR;
		}
		m_BoxButtonLabel.color = color;
		m_BoxButtonBack.color = color;

		m_CreEvoButtonLabel.color = color;
		m_CreEvoButtonBack.color = color;

		m_SellButtonLabel.color = color;
		m_SellButtonBack.color = color;

		m_CopperCoinGashaButtonLabel.color = color;
		m_CopperCoinGashaButtonBack.color = color;

		m_StrollButtonLabel.color = color;
		m_StrollButtonBack.color = color;

		// The collider sits on each label's parent, the button object itself. Turning it off stops
		// the button from receiving clicks.
		m_BoxButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_CreEvoButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_SellButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_CopperCoinGashaButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_StrollButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
	}

	public override void OnChildClick(GameObject component) {
		// Clicks are dropped while Init runs or while the status window manager is still loading,
		// because the food path reads its bag and its taken pet.
		if (!isInitialize) {
			return;
		}

		if (!statusWindowManager.isInitialize) {
			return;
		}

		// Each click runs as its own coroutine, because the food path must wait for a bag update.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component) {
		// Dispatch goes by the clicked object's name; unknown names do nothing.
		string componentName = component.name;
		switch (componentName) {
			case "BoxButton": //ボックスボタン、散歩ボタンが押された
			case "StrollButton":
			{
				// Box and stroll open the same box window with the current list and taken monster.
				// When it closes, this window reappears and reloads.
				PetBoxWindow.Create(delegate(GameConstants.WindowResult res) {
					gameObject.SetActive(true);
					StartCoroutine(Init());
				}, m_PetDatas, m_TakePetData);
				// This window hides after the sub-window is created, and the sub-window's callback
				// shows it again. The same pattern holds for every opening case below.
				gameObject.SetActive(false);
			}
				yield break;

			case "FoodButton": //ごはんを食べさせる
			{
				// Returns before anything is hidden when no monster is taken along.
				if (m_TakePetData == null) {
					yield break;
				}

				//itemListをアイテムボックスにしたいので,BagUpdateTaskを実行
				yield return StatusWindowManager.Inst.BagUpdateTask();
				// The taken monster is read from the status window manager here, not from
				// m_TakePetData.
				List<InventoryListResponsePacket.Bag> foodItemList = CreatePetFoodItemList(StatusWindowManager.Inst.TakingPetData.Value);

				// The level cap is checked first, so a monster at its cap gets the cap message
				// even with food in the bag; max_lv 50 and st_lv 50 give the first message.
				if (m_PetElement.max_lv <= StatusWindowManager.Inst.TakingPetData.Value.st_lv) { //ペットのレベルが上限
					OkWindowExec.Create(delegate(bool res) {
						gameObject.SetActive(true);
					}, StringTable.GetStringTable(StringTable.TableData.CONFIRM_NOTEAT_TITLE),
						StringTable.GetStringTable(StringTable.TableData.CONFIRM_NOTEAT_MESSAGE_1));
				} else if (foodItemList == null || 0 >= foodItemList.Count) { //手持ちにご飯がない
					OkWindowExec.Create(delegate(bool res) {
						gameObject.SetActive(true);
					}, StringTable.GetStringTable(StringTable.TableData.CONFIRM_NOTEAT_TITLE),
						StringTable.GetStringTable(StringTable.TableData.CONFIRM_NOTEAT_MESSAGE_2));
				} else {
					// Only an OK result from the food menu reloads the window; any other result
					// just shows the window again.
					petFoodChooseMenu = PetFoodChooseMenu.Create(
						delegate(GameConstants.WindowResult res) {
							Destroy(petFoodChooseMenu.gameObject);
							gameObject.SetActive(true);
							if (res == GameConstants.WindowResult.OK) {
								StartCoroutine(Init());
							}
						}, foodItemList, m_TakePetData.Value
					);
				}
				// Runs in all three branches, so the window stays hidden behind whichever dialog
				// or menu opened until that one's callback shows it again.
				gameObject.SetActive(false);
			}
				yield break;

			case "CreEvoButton": //かけあわせぼたんが押された
			{
				PetSynEvoMenuWindow.Create(delegate(GameConstants.WindowResult res) {
					gameObject.SetActive(true);
					StartCoroutine(Init());
				}, m_PetDatas);
				gameObject.SetActive(false);
			}
				yield break;

			case "SellButton": //売却ボタンが押された
			{
				ClickSellButton();
			}
				yield break;

			case "CopperCoinGashaButton": //ふっかつぼたんが押された
			{
				CopperCoinGashaManager.Create(delegate(GameConstants.WindowResult res) {
					gameObject.SetActive(true);
					StartCoroutine(Init());
				});
				gameObject.SetActive(false);
			}
				yield break;

			case "ShopButton": //ショップボタンが押された
			{
				// After the shop closes, the window reappears with the main UI hidden and
				// invalidGamePlay set, and the list is not reloaded.
				PaidShop.PaidShopManager.Create(delegate(GameConstants.WindowResult res) {
					gameObject.SetActive(true);
					UIManager.MainUIVisible = false;
					SceneManager.invalidGamePlay = true;
				}, PaidShop.PaidShopCategory.Other, null);
				gameObject.SetActive(false);
			}
				yield break;

			case "PreviewButton": //プレビューボタンが押された
			{
				SetWindowMode(WindowMode.Preview);
			}
				yield break;

			case "StatusButton": //ステータスボタンが押された
			{
				SetWindowMode(WindowMode.Status);
			}
				yield break;

			case "CloseButton": //もどるボタンが押された
			{
				// Same path as the hardware back key.
				Delete();
			}
				yield break;

			case "HelpBookButton": //ヘルプボタン
			{
				OnClickHelpBook();
			}
				yield break;
		}
	}

	/// <summary>
	/// ペットにあげられるアイテムデータリストを作成する.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> CreatePetFoodItemList(PetData pet) {
		// Keeps inventory order and every bag entry whose itemNo is in the food list for the pet's
		// pet_no. An empty result makes the food button show the no-food message.
		List<InventoryListResponsePacket.Bag> itemList = StatusWindowManager.Inst.ItemList;
		var retList = new List<InventoryListResponsePacket.Bag>();
		List<int> foodList = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.GetUseFoodList(pet.pet_no);

		foreach (var item in itemList) {
			if (foodList.Contains(item.itemNo)) {
				retList.Add(item);
			}
		}
		return retList;
	}

	/// <summary>
	/// 売却ボタンが押された時の動き.
	/// </summary>
	private void ClickSellButton() {
		// Locked monsters and those with a taking_mode other than 0 are left out, so this menu
		// never offers them for sale.
		var list = new List<PetData>();
		foreach (var petdata in m_PetDatas) {
			if (!petdata.lock_flg && petdata.taking_mode == 0) {
				list.Add(petdata);
			}
		}
		PetChooseMenu menu = null;
		// The lambda captures menu, which is assigned once Create returns. The window reloads
		// whatever the result.
		menu = PetChooseMenu.Create((result, retlist) => {
			Destroy(menu.gameObject);
			gameObject.SetActive(true);
			StartCoroutine(Init());
		}, PetChooseMenu.MenuMode.SELL_SELECT, list);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 戻るボタンが押された.
	/// </summary>
	public override void OnBackKey() {
		// Ignored while an overlay panel exists.
		if (OverlayUiPanelControl.isExist) {
			return;
		}

		Delete();
	}

	/// <summary>
	/// ヘルプブックボタンが押されたときの動き.
	/// </summary>
	private void OnClickHelpBook() {
		// The button is already hidden when SetHelpBookElement found nothing; this check returns
		// for that case too.
		if (m_helpBookElement == null) {
			return;
		}

		gameObject.SetActive(false);
		var exec = HelpContentExec.Create(delegate(bool res) {
			gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	#region	お助け関数
	/// <summary>
	/// ペットのリストを取得する.
	/// </summary>
	public static IEnumerator GetPetList(Action<List<PetData>, PetData?> dst) {
		var list = new List<PetData>();
		PetData? take_pet = null;

		yield return CommonApi.PetListingStart(
			delegate(PetData[] pets) {
				foreach (PetData pdata in pets) {
					// Entries with a pet_no or pet_uid of zero or less are dropped.
					if (pdata.pet_no <= 0 || pdata.pet_uid <= 0) {
						continue;
					}

					// A monster taken along by the current field player's character goes to the
					// front. For example, A, B (taken), C arrive and the list becomes B, A, C. If
					// two match, the later one ends up first and is returned as take_pet.
					if (pdata.taking_mode != 0 && pdata.taking_character_no == PlayerController.inst.fieldPlayer.playerNo) { //選択中のキャラ
						take_pet = pdata;
						list.Insert(0, pdata);
					} else {
						list.Add(pdata);
					}
				}
			}
		);

		// Called once the request has finished. If the callback never ran, this passes an empty
		// list and null.
		dst(list, take_pet);
	}


	/// <summary>
	/// ヘルプブックの設定を行う.
	/// </summary>
	private void SetHelpBookElement() {
		// The help book is set only when this window's invite entry exists, is enabled, and its
		// help_book_id resolves. Otherwise the button is hidden.
		var result = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PET_MANAGE);

		if (result != null) {
			if (result.Value.isEnable) {
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(result.Value.help_book_id);
			}
		}

		if (m_helpBookElement == null) {
			m_helpBookButtonObj.SetActive(false);
		}
	}

	//------------------
	//　フォーカス移動
	//-----------------
	private void SetFocus() {
		m_FocusCom =
			UIFocusableComponent.CreateAndSetFocus(
				GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UpDown, this.gameObject);
		// The cancel key moves focus to the close button instead of closing the window.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList() {
		var list = new List<GameObject>();
		// This order sets up/down focus travel: Box, CreEvo, Sell, CopperCoinGasha, Shop, Close,
		// Preview, Status, the description panel's objects, then Stroll. Buttons that get hidden
		// later stay in the list.
		list.Add(m_BoxButtonLabel.transform.parent.gameObject);
		list.Add(m_CreEvoButtonLabel.transform.parent.gameObject);
		list.Add(m_SellButtonLabel.transform.parent.gameObject);
		list.Add(m_CopperCoinGashaButtonLabel.transform.parent.gameObject);
		list.Add(m_ShopButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		list.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		list.Add(m_StatusButtonLabel.transform.parent.gameObject);
		list.AddRange(m_StateDescPanel.GetFocusObjList());
		list.Add(m_StrollButtonLabel.transform.parent.gameObject);
		return list;
	}

	#endregion
}
