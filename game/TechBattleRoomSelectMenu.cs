/*
 * Shows the challenge-mode room list and the lobby buttons around it. Create builds the panel;
 * Awake fills the labels, hooks up paging and bar clicks, and sets up focus. Init then runs
 * InitTask, which fetches bag items, try state and the filtered rooms, sizes the pages, builds a
 * pool of BAR_MAX bars once and fills them through UpdateBar. A page turn calls UpdateBar alone,
 * while the refresh button or a return from a sub-menu calls Init again. Update redraws the
 * dungeon-point (DP) text and the repair button every 0.1 s, and UpdateLinks rebuilds keyboard
 * focus links each time the visible bars change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミニゲーム選択UIのクラス
/// </summary>
public class TechBattleRoomSelectMenu : UiPanelControl
{
	/// <summary>
	/// バーのプレハブパス
	/// </summary>
	const string BAR_PATH = "ui/TechBattle/TechBattleRoomBar";

	/// <summary>
	/// バーのスクロールパネル
	/// </summary>
	[SerializeField] private ScrollBarPanel_lambda m_BarPanel;

	/// <summary>
	/// ページ管理
	/// </summary>
	[SerializeField] private BarPageControl m_PageCtrl;

	/// <summary>
	/// ミニゲームセレクトメニューのタイトルラベル
	/// </summary>
	[SerializeField] private UILabel m_MenuTitleLabel;

	/// <summary>
	/// 作成ボタンのラベル
	/// </summary>
	[SerializeField] private UILabel m_CreateLabel;

	/// <summary>
	/// ランキングボタンのラベル
	/// </summary>
	[SerializeField] private UILabel m_RankingLabel;

	/// <summary>
	/// ランキング報酬
	/// </summary>
	[SerializeField] private UILabel m_RankingRewardLabel;

	/// <summary>
	/// 閉じるボタンのラベル
	/// </summary>
	[SerializeField] private UILabel m_CloseLabel;

	/// <summary>
	/// ダンジョンポイントのラベル
	/// </summary>
	[SerializeField] private UILabel m_DungeonPointLabel;

	/// <summary>
	/// DP修復時間のラベル
	/// </summary>
	[SerializeField] private UILabel m_DPRepairValLabel;

	/// <summary>
	/// ダンジョンポイント修復ボタンのラベル
	/// </summary>
	[SerializeField] private UILabel m_DPRepairButtonLabel;

	/// <summary>
	/// ダンジョンポイント修復ボタンのスプライト
	/// </summary>
	[SerializeField] private UISprite m_DPRepairButtonSprite;

	/// <summary>
	/// ダンジョンポイント修復ボタンのコライダー
	/// </summary>
	[SerializeField] private Collider m_DpRepairButtonCollider;

	/// <summary>
	/// ヘルプ本ボタン
	/// </summary>
	[SerializeField] private GameObject m_helpBookButton = null;

	/// <summary>
	/// 一覧ラベル
	/// </summary>
	[SerializeField] private UILabel m_ListTitleLabel;

	/// <summary>
	/// 更新ボタンのラベル
	/// </summary>
	[SerializeField] private UILabel m_UpdateLabel;

	/// <summary>
	/// （１ページに）バーが表示される最大数
	/// </summary>
	private readonly int BAR_MAX = 10;

	/// <summary>
	/// バーのリスト
	/// </summary>
	private List<TechBattleRoomBar> m_BarList;

	/// <summary>
	/// ルーム情報のリスト
	/// </summary>
	private List<PvpRoomInfo> m_RoomList;

	/// <summary>
	/// フォーカス用コンポーネント
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 現在表示しているバーの数
	/// </summary>
	private int dispRoomCount;

	/// <summary>
	/// 値をリセットさせるかのフラグ
	/// </summary>
	private bool reset;

	/// <summary>
	/// ヘルプ本情報
	/// </summary>
	private HelpBookElement m_helpBookElement = null;

	/// <summary>
	/// 前回のDP表示更新時間.
	/// </summary>
	private float prevDPTextUpdateTime = 0f;

	/// <summary>
	/// DP表示更新間隔.
	/// </summary>
	private const float DP_TEXT_UPDATE_INTERVAL = 0.1f;

	/// <summary>
    /// 対戦情報メニューを生成
	/// </summary>
	/// <returns>TechBattleRoomSelectMenu返却</returns>
	public static TechBattleRoomSelectMenu Create()
	{
		var menu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomSelectMenu", false).GetComponent<TechBattleRoomSelectMenu>();
		menu.transform.SetLocalPosZ(0f);
		return menu;
	}

    protected override void Awake()
    {
		base.Awake();

		m_MenuTitleLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_NAME); 
		m_CreateLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.ROOM_CREATE);
		m_RankingLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_RANK);
		m_CloseLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_CLOSE);
		m_ListTitleLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_LIST_LABEL);
		m_UpdateLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_UPDATE);

		// Starts at 0 until the first Update tick writes the real value.
		m_DungeonPointLabel.text = GetDungeonPointLabelText(0);
		m_DPRepairValLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_DP_REPAIR_TIME);
		m_DPRepairButtonLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_REPAIR_DP_BUTTON);

		m_RankingRewardLabel.text = StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_RAKING_REWARD_LABEL);

		// A page turn keeps the current focus (reset false) and only redraws the bars from the
		// room list already held; it does not fetch again.
		m_PageCtrl.UpdateFunc = (idx) =>
		{
			this.reset = false;
			this.UpdateBar();
		};

		m_BarPanel.BarClickFunc = (bar) =>
		{
			this.BarClick(bar);
		};

		m_RoomList = new List<PvpRoomInfo>();
		m_BarList = new List<TechBattleRoomBar>();

		SetHelpBookElement();

		// Focus is built while m_BarList is still empty; UpdateLinks adds the bars once UpdateBar
		// has filled them.
		SetFocus();
    }

    /// <summary>
    /// DPラベルのテキスト取得
    /// </summary>
    /// <param name="dungeonPoint">ダンジョンポイント</param>
    /// <returns>ラベルに設定するテキスト</returns>
    private string GetDungeonPointLabelText(int dungeonPoint)
	{
		// Gives the title, a blank line, then the formatted count with P appended.
		return StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_DUNGEON_POINT) + "\n\n" + string.Format(StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_MENU_DUNGEON_POINT_NUM), dungeonPoint)+"P";
	}

	/// <summary>
	/// ヘルプ本情報の設定.
	/// </summary>
	private void SetHelpBookElement()
	{
		// ヘルプコンテンツ情報取得.
		ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.TECH_BATTLE_ROOM_SELECT);
		// The help button stays visible only when a content entry exists, is enabled and its book
		// id resolves to a book; OnClickHelpBook checks the same null again.
		if (element != null)
		{
			if( element.Value.isEnable ){
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( element.Value.help_book_id );
			}
		}

		// ヘルプ本の情報が無い場合はボタンを非表示.
		if(m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="isReset">値をリセットさせるか</param>
	public void Init(bool isReset)
	{
		reset = isReset;
		// The coroutine runs on the manager, so it is not tied to this panel's active state.
		TechBattleManager.Inst.StartCoroutine(InitTask());
	}

    /// <summary>
    /// 初期処理
    /// </summary>
    /// <returns>コルーチンに対応するコンテナクラス</returns>
    private IEnumerator InitTask()
	{
		// The connect dialog stays up for the whole fetch, and OnBackKey ignores the back key
		// while it exists.
		CommonUtil.CreateConnectDialog();

		yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.GetBagItem());
		yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.GetNowTryState());

		yield return TechBattleManager.Inst.StartCoroutine(GetRoomList());

		isRepairButton();

		// The page count comes from the filtered room count and BAR_MAX, and every fetch goes back
		// to page 1.
		m_PageCtrl.CalcMaxPage(m_RoomList.Count, this.BAR_MAX);
		m_PageCtrl.NowPage = 1;

		// Bars are created once and reused on every refresh; CreateBar stores them in m_BarList
		// through its callback.
		if (m_BarList.Count == 0)
		{
			CreateBar();
		}

		UpdateBar();
	    CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// DP修復ボタンの切り替え処理
	/// </summary>
	private void isRepairButton()
	{
		//ダンジョンポイントが最大値なら修復ボタンを灰色にする
		if (TechBattleManager.Inst.NowDP >= TechBattleManager.Inst.MaxDP)
		{
			// If the collider is already off, the button is already gray, so the 0.1 s Update
			// ticks redo nothing.
			if(m_DpRepairButtonCollider.enabled == false)
			{
				return;
			}
			m_DPRepairButtonLabel.color = Color.gray;
			m_DPRepairButtonSprite.color = Color.gray;
			// The collider toggled is the one on the label's parent; UpdateLinks reads this same
			// collider to route focus around the gray button.
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
		else
		{
			if(m_DpRepairButtonCollider.enabled)
			{
				return;
			}
			m_DPRepairButtonLabel.color = Color.white;
			m_DPRepairButtonSprite.color = Color.white;
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
	}
    /// <summary>
    /// ルーム情報取得処理
    /// </summary>
    /// <returns>コルーチンに対応するコンテナクラス</returns>
    private IEnumerator GetRoomList()
	{
		// Cleared first because the detail callbacks below add straight to m_RoomList.
		m_RoomList.Clear();

		List<long> uidList = new List<long>();
		List<PvpRoomInfo> pvpRoomInfoList = new List<PvpRoomInfo>();

		// Waiting rooms and in-game rooms are requested separately and merged; the uidList check
		// makes sure a room listed in both is added only once.
		yield return CommonApi.TechnicalBattleListRoomStart((_, info) =>
		{
			pvpRoomInfoList.AddRange(info);
		} ,(int)PvpRoomInfo.STATUS.WAITING);
		yield return CommonApi.TechnicalBattleListRoomStart((_, info) =>
		{
			pvpRoomInfoList.AddRange(info);
		}, (int)PvpRoomInfo.STATUS.GAMING);

		int myPlayerrReincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;
		int playerLevel = PlayerController.inst.playerStatus.level;

		// The cheap checks (duplicate, full, level limit, no wait time left, nobody joined) run
		// before the detail request, because each detail call is awaited one after another.
		foreach (var info in pvpRoomInfoList)
		{
			// 同一要素なら飛ばす
			if (uidList.Contains(info.room_uid))
			{
				continue;
			}
			// 定員が満員ならとばす
			if (info.maximum_join <= info.current_join)
			{
				continue;
			}

			// レベル制限があるならスルー
			TechnicalBattleElement ele = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(info.mission_no);

			if (ele.lv_limit > playerLevel)
			{
				continue;
			}

			// 待機時間0秒
			if (info.waitTime_sec <= 0)
			{
				continue;
			}

			// ゲーム中の人数がいないなら絶対にゲーム開始できていないので弾く
			if (info.current_join <= 0)
			{
				continue;
			}
			// Each room's detail is fetched in turn. The callback adds the room only if the
			// player's rebirth count and level lie inside the room's min–max bounds; for example,
			// level 40 passes limits 30–50 but not 45–50. A null result drops the room.
			yield return CommonApi.PvpGetRoomDetailStart((res) =>
			{
				if (res == null)
				{
					return;
				}

				// 回生数が高い人は弾く
				if (res.Value.limit_reincarnation_count_max < myPlayerrReincarnationCount)
				{
					return;
				}
				// 回生数が低い人は弾く
				if (res.Value.limit_reincarnation_count_min > myPlayerrReincarnationCount)
				{
					return;
				}
				//レベルが高い人は弾く
				if (res.Value.limit_lv_max < playerLevel)
				{
					return;
				}
				//レベルが低い人は弾く
				if (res.Value.limit_lv_min > playerLevel)
				{
					return;
				}

				m_RoomList.Add(info);
				uidList.Add(info.room_uid);
			}, info.room_uid);
		}

		// Works on a copy. When a ONE_WAY course is removed, i steps back so the element that
		// slides into slot i is still checked: with [A one-way, B], removing A at i 0 sets i to
		// -1, and the next pass checks B at 0.
		List<PvpRoomInfo> tempRoom = new List<PvpRoomInfo>(this.m_RoomList);
		for (int i = 0; i < tempRoom.Count; i++)
		{
			TechnicalBattleElement ele = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(tempRoom[i].mission_no);

			// コースが２番目だったら(短縮版だったら）消す
			if (ele != null)
			{
				if (ele.course == (int)TechnicalBattleElement.Course.ONE_WAY)
				{
					tempRoom.Remove(tempRoom[i]);
					i--;

				}
			}
			
		}

		m_RoomList = tempRoom;		
	}

	/// <summary>
	/// バーの生成
	/// </summary>
	private void CreateBar()
	{
		m_BarPanel.CreateAndSetBar<TechBattleRoomBar>((bar, idx) =>
		{
		},
			(list) =>
			{
				m_BarList = list;
			},
			this.BAR_MAX, BAR_PATH);
	}
 
	/// <summary>
	/// バー更新
	/// </summary>
	private void UpdateBar()
	{
		// Fills the pooled bars from the slice that starts at page index times BAR_MAX. For
		// example, NowPageAsIdx 1 with 13 rooms gives sum 10, so bars 0–2 show rooms 10–12, bars
		// 3–9 are hidden, and dispRoomCount is 3.
		dispRoomCount = 0;
		int sum = this.m_PageCtrl.NowPageAsIdx * this.BAR_MAX;

		for(int i=0; i < this.m_BarList.Count; i++)
		{
			if (sum + i < m_RoomList.Count)
			{
				this.m_BarList[i].gameObject.SetActive(true);
				this.m_BarList[i].SetInfo(m_RoomList[sum + i], GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(this.m_RoomList[sum + i].mission_no));
				dispRoomCount++;
			}
			else
			{
				this.m_BarList[i].gameObject.SetActive(false);
			}
		}

		// With no rooms, the first bar is shown with null info as a placeholder and counted, which
		// keeps dispRoomCount at least 1 for UpdateLinks.
		if (m_RoomList.Count == 0)
		{
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].SetInfo(null, null);
			dispRoomCount = 1;
		}

		m_BarPanel.ScrollReset();

		// reset comes from Init, or is false after a page turn.
		this.UpdateLinks(reset);
	}

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
		// Limits the refresh to once every 0.1 s of unscaled time, so it keeps running while
		// timeScale is 0.
		if (DP_TEXT_UPDATE_INTERVAL > Time.unscaledTime - prevDPTextUpdateTime)
		{
			return;
		}

		string strDungeonPoint = string.Empty;
		string strRepairTime = string.Empty;
		int intDungeonPoint = 0;
		System.TimeSpan timeSpan = new System.TimeSpan();
		// TimeUpdate fills the ref arguments; only the integer DP and the time span are used here.
		TechBattleManager.Inst.TimeUpdate(ref strRepairTime, ref strDungeonPoint, ref intDungeonPoint, ref timeSpan);

		m_DungeonPointLabel.text = GetDungeonPointLabelText(intDungeonPoint);

		// Hours get a line break and the NGUI red colour tag in front, and the white tag at the
		// end closes the red run.
		m_DPRepairValLabel.text = string.Format(StringTable.GetStringTable(StringTable.TABLE_NO_PVP.PVP_DP_REPAIR_TIME)+ "[FFFFFF]", "\n\n[FF0000]"+timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

		//ダンジョンポイント修復ボタンの切り替え処理
		isRepairButton();

		prevDPTextUpdateTime = Time.unscaledTime;
	}

    /// <summary>
    /// ボタンクリック後の処理
    /// </summary>
    /// <param name="component">クリックされたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
		// Dispatches on the clicked child's GameObject name, so these case strings must match the
		// object names in the prefab.
		string name = component.name;
		switch (name)
		{
			case "CreateButton":
				// Each sub-menu hides this panel. BACK closes the whole mode, a serial-code return
				// does nothing, and any other result shows the panel again and fetches again with
				// focus reset.
				TechBattleRoomCreateMenu.Create((res) =>
				{
					if (res == GameConstants.WindowResult.BACK)
					{
						TechBattleManager.Inst.Close();
					}
					else if (res == GameConstants.WindowResult.SERIAL_CODE_USE)
					{
						// シリアルコードの起動画面を開いて、そこから帰ってきた場合は何もしない.
					}
					else
					{
						this.gameObject.SetActive(true);
						Init(true);
					}
				}, TechBattleRoomCreateMenu.MenuMode.Create);
				this.gameObject.SetActive(false);
				break;
			case "RankingButton":
				TechBattleRoomCreateMenu.Create((res) =>
				{
					if (res == GameConstants.WindowResult.BACK)
					{
						TechBattleManager.Inst.Close();
					}
					else
					{
						this.gameObject.SetActive(true);
						Init(true);
					}
				}, TechBattleRoomCreateMenu.MenuMode.Ranking, TechBattleRoomCreateMenu.RankingMode.Now);
				this.gameObject.SetActive(false);
				break;
			//ランキング報酬確認ボタン
			case "RankingRewardButton":
				TechBattleRankRewardSelectMenu.Create((res) =>
				{
					if (res == GameConstants.WindowResult.BACK)
					{
						TechBattleManager.Inst.Close();
					}
					else
					{
						this.gameObject.SetActive(true);
						Init(true);
					}

				}, TechnicalBattleElement.Course.ONE_WAY, TechnicalBattleElement.Type.RANKING);
				this.gameObject.SetActive(false);
				break;
			case "CloseButton":
				TechBattleManager.Inst.Close();
				break;
			case "UpdateButton":
				Init(false);
				break;
			//ダンジョンポイント修復ボタン
			case "DPRepairButton":
				// Passes this panel to the repair window; the callback checks the repair button's
				// state again when it finishes.
				TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.CreateDPRepairWindow(this.gameObject,false, () =>
				{
					isRepairButton();
				}));
				this.gameObject.SetActive(false);
				break;
			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
	}

	/// <summary>
	///  戻るキーが押された時の処理
	/// </summary>
	public override void OnBackKey()
	{
		//閉じるボタンが何度も押せてしまう不具合なので先のif文を通らなかった時にReturnをしておく.
		if (ConnectingDialogBase.Inst != null)
		{
			return;
		}

		TechBattleManager.Inst.Close();
	}

	/// <summary>
	/// ヘルプ本ボタンが押された時の処理.
	/// </summary>
	private void OnClickHelpBook()
	{
		if(m_helpBookElement == null)
		{
			return;
		}

		// ヘルプメニューを表示.
		this.gameObject.SetActive(false);
		HelpContentExec.Create((res) =>
		{
			this.gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	/// <summary>
	/// バーがクリックされたときの処理
	/// </summary>
	/// <param name="barObject">クリックされたオブジェクト</param>
	private void BarClick(GameObject barObject)
	{
		// Only bars that carry room info open the detail menu, so the empty placeholder bar does
		// nothing.
		if (barObject.GetComponent<TechBattleRoomBar>().RoomInfo != null)
		{
			PvpRoomInfo roomInfo = barObject.GetComponent<TechBattleRoomBar>().RoomInfo.Value;
			var detailMenu = TechBattleRoomDetailMenu.Create((res) =>
			{
			}, roomInfo);
			// The result handler is set through BackFunc, not the Create callback. On a
			// serial-code result the detail menu stays open and the DP repair window opens over
			// it.
			detailMenu.BackFunc = (res) =>
			{
				if (res == GameConstants.WindowResult.BACK)
				{
					TechBattleManager.Inst.Close();
				}
				else if (res == GameConstants.WindowResult.SERIAL_CODE_USE)
				{
					//シリアルコード操作の為画面を戻らない
					CommonUtil.StartCoroutine(TechBattleManager.Inst.CreateDPRepairWindow(detailMenu.gameObject, true, () =>
					{
					}));
				}
				else
				{
					this.gameObject.SetActive(true);
					Init(true);
				}
			};
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// フォーカスセットを行う
	/// </summary>
	private void SetFocus()
	{
		// UP_DOWN mode with the default left-right moves turned off, so horizontal moves come only
		// from the links UpdateLinks adds; cancel maps to the Close button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, this.gameObject);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_CloseLabel.transform.parent.gameObject);
	}

	/// <summary>
	/// UIフォーカス上下左右リンク処理
	/// </summary>
	/// <param name="isReset">値をリセットさせるか</param>
	private void UpdateLinks(bool isReset)
	{
		// Rebuilt from scratch after every bar refresh, because the number of visible bars and the
		// repair button's enabled state both change the links.
		m_FocusCom.SetParts(this.GetFocusObjList(), isReset);
		m_FocusCom.ResetItemLinkElem();

		//列目のボタン
		GameObject focusDPRepair = m_DPRepairButtonLabel.transform.parent.gameObject;
		GameObject focusCreate = m_CreateLabel.transform.parent.gameObject;
		GameObject focusRanking = m_RankingLabel.transform.parent.gameObject;
		GameObject focusRankingReward = m_RankingRewardLabel.transform.parent.gameObject;
		GameObject focusClose = m_CloseLabel.transform.parent.gameObject;
		GameObject focusUpdate = m_UpdateLabel.transform.parent.gameObject;
		//一番端のバー
		GameObject focusTopBar = m_BarList[0].gameObject;
		// dispRoomCount is at least 1 here, because UpdateBar counts the empty placeholder.
		GameObject focusBottomBar = m_BarList[dispRoomCount - 1].gameObject;
		//ページ管理
		GameObject focusLeftArrowObj = m_PageCtrl.LeftArrowObject;
		GameObject focusPageInputObj = m_PageCtrl.PageInputObject;
		GameObject focusRightArrrowObj = m_PageCtrl.RightArrowObject;

		bool isDPRepairEnabled = focusDPRepair.GetComponent<Collider>().enabled;
		// When the repair button is gray, the links that would reach it go to Close or Create
		// instead.
		GameObject rightLink = (isDPRepairEnabled) ? focusDPRepair : focusClose;
		GameObject barLeftLink = (isDPRepairEnabled) ? focusDPRepair : focusCreate;

		var generalElems = new List<UIFocusableItemLinkElem> {
			new UIFocusableItemLinkElem(focusDPRepair,focusClose,focusCreate,focusUpdate, null),
			new UIFocusableItemLinkElem(focusCreate,rightLink,focusRanking,focusUpdate, null),
			new UIFocusableItemLinkElem(focusRanking,focusCreate,focusRankingReward,focusUpdate, null),
			new UIFocusableItemLinkElem(focusRankingReward,focusRanking,focusClose,focusUpdate, null),
			new UIFocusableItemLinkElem(focusClose,focusRankingReward,barLeftLink,focusLeftArrowObj, null),
			new UIFocusableItemLinkElem(focusUpdate,focusLeftArrowObj,focusTopBar,null,barLeftLink),
			new UIFocusableItemLinkElem(focusLeftArrowObj,focusBottomBar,focusUpdate,focusPageInputObj,focusClose),
			new UIFocusableItemLinkElem(focusPageInputObj,focusBottomBar,focusUpdate,focusRightArrrowObj,focusLeftArrowObj),
			new UIFocusableItemLinkElem(focusRightArrrowObj,focusBottomBar,focusUpdate,null,focusPageInputObj)
		};
		//バーの動的生成したアイテム用
		List<UIFocusableItemLinkElem> sampleElems = new List<UIFocusableItemLinkElem>(generalElems);
		// Only visible bars get links, and only the first bar also links to the refresh button.
		for (int i = 0; i < dispRoomCount; i++)
		{
			sampleElems.Add(new UIFocusableItemLinkElem(m_BarList[i].gameObject, (i == 0) ? focusUpdate : null, null, null, barLeftLink));
		}

		foreach (var item in sampleElems)
		{
			m_FocusCom.AddItemLinkElem(item);
		}
	}

	/// <summary>
	/// 現在の要素含めてフォーカスするオブジェクトのリストを取得
	/// </summary>
	/// <returns>現在の要素含めてフォーカスするオブジェクトのリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// Includes every pooled bar, hidden or not, plus the page control's own objects.
		List<GameObject> focusObjs = new List<GameObject> {
			m_DPRepairButtonLabel.transform.parent.gameObject,
			m_CreateLabel.transform.parent.gameObject,
			m_RankingLabel.transform.parent.gameObject,
			m_RankingRewardLabel.transform.parent.gameObject,
			m_CloseLabel.transform.parent.gameObject,
			m_UpdateLabel.transform.parent.gameObject
		};
		foreach (TechBattleRoomBar bar in this.m_BarList)
		{
			focusObjs.Add(bar.gameObject);

		}

		focusObjs.AddRange(m_PageCtrl.GetFocusObjList());

		return focusObjs;
	}
}
