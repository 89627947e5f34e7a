/*
 * Shows one challenge-dungeon recruitment and lets the player join it. Create instantiates the
 * panel and calls Init, which sets the fixed labels and starts a coroutine that fetches the room
 * details. Once the details arrive, the dungeon, campaign and item tables fill the labels, and one
 * bar is built per member. The Join button runs JoinRoom, a chain of checks in a fixed order:
 * level, required inspection, estimated inspection, key item, wait time and DP. The reservation
 * request is sent only after all of them pass. m_isBackKey is cleared while that chain runs so the
 * back key cannot close the panel mid-join.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャレンジダンジョン募集用メニュー
/// </summary>
public class ChallengeDungeonRecruitMenu : UiPanelControl
{
	/// <summary>
	/// Holds the member bars. CreateBar adds them through AddBar and BarDestroy removes them all,
	/// while m_Grid lays them out.
	/// </summary>
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;
	/// <summary>
	/// 左上ダンジョン名ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	/// <summary>
	/// 右上募集名ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_RightTitleLabel;
	/// <summary>
	/// 消費ダンジョンポイントラベル
	/// </summary>
	[SerializeField]
	private UILabel m_UseDPLabel;
	/// <summary>
	/// 消費ダンジョンポイント値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_UseDPValLabel;
	/// <summary>
	/// 制限時間ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LimitTimeLabel;
	/// <summary>
	/// 制限時間値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LimitTimeValLabel;
	/// <summary>
	/// 挑戦人数ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_JoinLabel;
	/// <summary>
	/// 挑戦人数値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_JoinValLabel;
	/// <summary>
	/// 推奨レベルラベル
	/// </summary>
	[SerializeField]
	private UILabel m_RecomLvLabel;
	/// <summary>
	/// 推奨レベル値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_RecomLvValLabel;
	/// <summary>
	/// ダンジョンポイントラベル
	/// </summary>
	[SerializeField]
	private UILabel m_DpLabel;
	/// <summary>
	/// ダンジョンポイント値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_DpValLabel;
	/// <summary>
	/// 概要テキスト
	/// </summary>
	[SerializeField]
	private UILabel m_DispLabel;
	/// <summary>
	/// 必要アイテム値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_KeyItemValLabel;
	/// <summary>
	/// 必要アイテムラベル
	/// </summary>
	[SerializeField]
	private UILabel m_KeyItemLabel;
	/// <summary>
	/// 推定鑑定値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_SupInspectionLabel;
	/// <summary>
	/// 推定鑑定値値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_SupInspectionValueLabel;
	/// <summary>
	/// 必要鑑定値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LimitInspectionLabel;
	/// <summary>
	/// 必要鑑定値値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LimitInspectionValueLabel;
	/// <summary>
	/// 参加ボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_joinButtonLabel;
	/// <summary>
	/// 戻るボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_backButtonLabel;
	/// <summary>
	/// グリッド
	/// </summary>
	[SerializeField]
	private UIGrid m_Grid;
	/// <summary>
	/// 動的なので
	/// </summary>
	private RoutineCampaignElement campaignElement { get; set; }

	/// <summary>
	/// フォーカス管理用コンポーネント
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 募集情報
	/// </summary>
	private PvpRoomInfo m_RoomInfo;
	/// <summary>
	/// 部屋詳細情報
	/// </summary>
	private PvpRoomDetailInfo m_RoomDetailInfo;
	/// <summary>
	/// チャレンジダンジョン情報
	/// </summary>
	private ChallengeDungeonElement m_ChalleDunElement;
	/// <summary>
	/// バーリスト
	/// </summary>
	private List<ChallengeDungeonMenuBar> m_BarList;
	/// <summary>
	/// バープレハブ
	/// </summary>
	private GameObject m_BarPrefab;
	/// <summary>
	/// 戻るキー判定用
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// 結果のデリゲート
	/// </summary>
	/// <param name="result"></param>
	private System.Action<GameConstants.WindowResult> m_Result;



	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="in_result"></param>
	/// <param name="in_room"></param>
	/// <returns></returns>
	public static ChallengeDungeonRecruitMenu Create(System.Action<GameConstants.WindowResult> in_result , PvpRoomInfo in_room)
	{
		// The prefab is instantiated under the UI root before Init runs. Awake has therefore
		// already prepared the bar list, bar prefab and focus component by the time Init and the
		// detail fetch need them.
		ChallengeDungeonRecruitMenu win = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
			   "ui/ChallengeDungeon/ChallengeDungeonRecruitMenu").GetComponent<ChallengeDungeonRecruitMenu>();

		win.Init(in_result, in_room);

		return win;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="in_result"></param>
	/// <param name="in_room"></param>
	void Init(System.Action<GameConstants.WindowResult> in_result, PvpRoomInfo in_room)
	{
		// m_Result is called with OK after a successful reservation, or with SELECT_CANCEL from
		// the back button or back key, and in both cases right before the panel destroys itself.
		this.m_Result = in_result;
		this.m_RoomInfo = in_room;

		m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_USE_DP);			// 消費ダンジョンポイント
		m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_LIMIT_TIME);		// 制限時間
		m_JoinLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_JOIN_NUM);			// 挑戦人数
		m_RecomLvLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_RECOMMEND_LEVEL);			//推奨レベル
		m_joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_JOIN);	// 参加
		m_backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_BACK);	// 戻る
		m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_KEY_ITEM);	// 必要鍵アイテム

		// Temporary text only; SetRoomtInfo replaces it with the dungeon's dispMessage once the
		// detail request succeeds.
		m_DispLabel.text = "DP";
		// OnEnable repeats this same formatting, so the count is refreshed whenever the panel is
		// re-enabled.
		m_DpValLabel.text = string.Format("{0}/{1}",ChallengeDungeonMenuManager.inst.TryNum , 100);	// 挑戦残数

		m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_SUP_INSPECTION);
		m_LimitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_LIMIT_INSPECTION);

		// The detail labels, m_ChalleDunElement and m_RoomDetailInfo are filled only inside this
		// request's callback and only when it returns a value. Until then they keep their initial
		// contents, and JoinRoom reads them.
		StartCoroutine(GetRoomDetailInfo(m_RoomInfo));

		m_isBackKey = true;
	}

	/// <summary>
	/// Runs before Init. It sets up the state that CreateBar and the focus handling use later.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<ChallengeDungeonMenuBar>();

		m_BarPrefab = Resources.Load<GameObject>("ui/ChallengeDungeon/ChallengeDungeonMenuBar");

		// No bars exist yet, so focus covers only the back and join buttons. CreateBar registers
		// the list again after adding the bars.
		SetFocus();
	}

	/// <summary>
	/// 部屋の詳細を取得
	/// </summary>
	/// <param name="roomInfo"></param>
	/// <returns></returns>
	IEnumerator GetRoomDetailInfo(PvpRoomInfo roomInfo)
	{
		// The connect dialog covers the whole request and is removed after it finishes, whether or
		// not the request returned a value.
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.PvpGetRoomDetailStart((detail) =>
		{
			if (detail.HasValue)
			{
				m_RoomDetailInfo = detail.Value;
				SetRoomtInfo(detail.Value, roomInfo);
			}

		}, roomInfo.room_uid);

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// 部屋のデータをセット
	/// </summary>
	/// <param name="detInfo"></param>
	/// <param name="roomInfo"></param>
	void SetRoomtInfo(PvpRoomDetailInfo detInfo, PvpRoomInfo roomInfo)
	{
		m_ChalleDunElement = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(roomInfo.mission_no);
		// A campaign_id of zero or less means no campaign. The null then makes both the DP display
		// and the DP check in JoinRoom use the plain use_dp.
		campaignElement = roomInfo.campaign_id > 0 ? (GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(roomInfo.campaign_id)) : null;

		m_LeftTitleLabel.text = m_ChalleDunElement.dungeon_name;
		m_RightTitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_RECRUIT_TITLE) , roomInfo.current_join , roomInfo.maximum_join);
		// 制限時間
		System.TimeSpan ts = System.TimeSpan.FromSeconds(m_ChalleDunElement.limit_time);
		// limit_time is in seconds. For example, 5400 becomes a TimeSpan of 1 h 30 min 0 s and is
		// shown as "1:30:00", with minutes and seconds padded to two digits.
		m_LimitTimeValLabel.text = string.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
		// 挑戦人数
		m_JoinValLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CRAFT_POINT_PERSON_NUM) , m_ChalleDunElement.person_num);
		// 推奨レベル
		m_RecomLvValLabel.text = string.Format("{0}~{1}" , detInfo.limit_lv_min , detInfo.limit_lv_max);
		// 消費ダンジョンポイント
		m_UseDPValLabel.text = string.Format("{0}DP" , RoutineCampaignUtil.GetDPValueWithArrow(m_ChalleDunElement.use_dp , campaignElement));
		// 概要
		m_DispLabel.text = m_ChalleDunElement.dispMessage;
		// 必要アイテム
		m_KeyItemValLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NONE);//なし
		// The "none" text set above stays unless the dungeon both names a key item and consumes it
		// as a key item.
		if (m_ChalleDunElement.key_item_no != 0 && m_ChalleDunElement.consumeType == ChallengeDungeonElement.ConsumeType.KeyItem)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ChalleDunElement.key_item_no);

			m_KeyItemValLabel.text = element.jpName;
		}
		m_SupInspectionValueLabel.text = (!string.IsNullOrEmpty(m_ChalleDunElement.supposition_inspection)) ? m_ChalleDunElement.supposition_inspection :
														StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NONE);//なし

		// An empty supposition_inspection makes GetSupInspection return 0, so any inspection value
		// passes and the label stays white. A shortfall is shown in yellow because it is only a
		// warning, unlike the red limit below.
		m_SupInspectionValueLabel.color = (PlayerController.inst.playerStatus.Inspection >= GetSupInspection()) ? Color.white : Color.yellow;

		m_LimitInspectionValueLabel.text = (m_ChalleDunElement.limit_inspection > 0) ? m_ChalleDunElement.limit_inspection.ToString() :
														StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NONE);//なし

		// The same comparison JoinRoom uses to block entry. With limit_inspection 0, every player
		// passes and the "none" text shows in white.
		m_LimitInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= m_ChalleDunElement.limit_inspection ? Color.white : Color.red;

		CreateBar(detInfo.playerInfoS);
	}

	/// <summary>
	/// バー生成
	/// </summary>
	/// <param name="playerInfoAry"></param>
	void CreateBar(PvpRoomPalyerInfo[] playerInfoAry)
	{
		m_BarList.Clear();

		for (int i = 0; i < playerInfoAry.Length; i++)
		{
			// One bar per member, in array order, parented to the grid.
			ChallengeDungeonMenuBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform).GetComponent<ChallengeDungeonMenuBar>();

			string job = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(playerInfoAry[i].feature_no);

			bar.NameLabel.text = string.Format("{0} Lv{1} {2}" , playerInfoAry[i].name ,playerInfoAry[i].base_lv,job);
			// Every member bar gets the same WILD tag whatever the dungeon's category.
			bar.SetCategoryTag(ChallengeDungeonElement.Category.WILD);

			m_ScrollBarPanel.AddBar(bar.gameObject, null);
			m_BarList.Add(bar);
		}
		//スクロールバーパネル初期化
		m_ScrollBarPanel.ScrollReset(false);
		// Reposition runs after all bars are added so the grid lays them out in a single pass.
		m_Grid.Reposition();
		// Rebuilds the focus order as back button, bars, join button, so vertical navigation
		// follows the on-screen order.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// バー削除
	/// </summary>
	void BarDestroy()
	{
		// The bars' GameObjects are destroyed through the scroll panel, not through this list.
		m_BarList.Clear();

		m_ScrollBarPanel.AllBarDestroy();
	}

	/// <summary>
	/// 部屋に参加
	/// </summary>
	IEnumerator JoinRoom()
	{
		// Every rejecting path below sets this back to true before it exits, so the back key works
		// again after a dialog closes.
		m_isBackKey = false;

		int lv = PlayerController.inst.playerStatus.level;
		// The range is inclusive. With min 10 and max 20, levels 10 and 20 can join, while 9 and
		// 21 get the level-shortage dialog.
		if (lv < m_RoomDetailInfo.limit_lv_min || m_RoomDetailInfo.limit_lv_max < lv)
		{
			OkWindowExec okw = OkWindowExec.Create(res =>
			{ },
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CONFIRM),
				StringTable.GetStringTable(StringTable.TableData.FRIEND_LEVEL_SHORTAGE));
			// The OkWindowExec reference compares as false once its GameObject is destroyed, so
			// this loop waits until the player closes the dialog.
			while (okw)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}


		// 必要鑑定値未満
		if (PlayerController.inst.playerStatus.Inspection < this.m_ChalleDunElement.limit_inspection)
		{
			OkWindowExec okw = OkWindowExec.Create(res =>
			{ },
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CONFIRM),
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_INSPECTION_SHORTAGE));
			while (okw)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}

		// 推定鑑定値に足りないなら
		bool confirm = false;

		if (PlayerController.inst.playerStatus.Inspection < GetSupInspection())
		{
			// Waits for the yes/no answer. Choosing no ends the join attempt without any request
			// being sent.
			yield return WarningSupInspection((res) => confirm = res);

			if (!confirm)
			{
				m_isBackKey = true;
				yield break;
			}
		}

		// 鍵アイテムが足りてるかチェック
		{
			// 鍵アイテムのチェック
			bool isPossibleTry = false;
			// The manager performs the key-item check and handles any message to the player. This
			// method only stops when the check reports false.
			yield return ChallengeDungeonMenuManager.inst.CheckHaveKeyItem((res) => isPossibleTry = res, this.m_ChalleDunElement, true);

			if (!isPossibleTry)
			{
				m_isBackKey = true;
				yield break;
			}
		}


		//部屋の詳細取得
		yield return CommonApi.PvpGetRoomDetailStart((res) =>
		{
			if (res.HasValue)
			{
				m_RoomDetailInfo = res.Value;
			}
		}, m_RoomInfo.room_uid);


		// A negative wait time is treated as the recruitment having closed, and the time-over
		// dialog is shown.
		if (m_RoomDetailInfo.waitTime_sec < 0)
		{
			OkWindowExec okw = OkWindowExec.Create(res =>
			{ },
			StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CONFIRM),
			StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_TIME_OVER));
			while (okw)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}

		// ダンジョンポイント
		int dungeonPoint = 0;

		// Opened here and closed in both branches below, after the reservation reply or before the
		// DP-shortage window.
		CommonUtilBase.CreateConnectDialog();

		// The player's current dungeon points are taken from inAdventurePoint in the status reply.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((result) => {
			dungeonPoint = result.inAdventurePoint;
		}, new ChrStatRequestPacket());

		// The same cost shown in the DP label. For example, use_dp 30 with magnification 0.75
		// gives 22.5, which is floored to 22. Without a campaign the cost is 30.
		int targetDP = campaignElement == null ? m_ChalleDunElement.use_dp : Mathf.FloorToInt(m_ChalleDunElement.use_dp * campaignElement.dpMagnification);

		// The player can join with exactly the required points; the cost only has to be no more
		// than the current points.
		if (targetDP <= dungeonPoint)
		{
			PvpReserveResponsePacket response = null;
			//予約処理
			yield return CommonApi.PvpReserveStart((response2) =>
			{
				response = response2;
			}, m_RoomInfo.room_uid);

			CommonUtilBase.DeleteConnectDialog();

			switch (response.result)
			{
				case ServerApiResult.OK://予約できた
					{
						// The current channel field number is kept as LastEnteredFieldNo before
						// the map change.
						NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;//フィールドナンバーの引継
						CommonApi.PvpEnterMap(m_RoomInfo.room_uid);

						BarDestroy();
						m_Result(GameConstants.WindowResult.OK);
						// The bars are removed and the caller is notified first, then the panel
						// destroys itself, so no further back key or click reaches it.
						GameObject.Destroy(gameObject);
					}
					break;
				case ServerApiResult.PVP_RESERVE_DUPLICATE_ENTRY://予約できなかった
					{
						// The server reports which character already holds an entry. That
						// character's name is looked up from the character list for the message.
						int charaNo = response.deplicateEntryCharacterNo;
						ChrListResponsePacket.LoginCharacterInfo charaInfo = CharacterSelectWindow.FindCharacter(charaNo);

						OkWindowExec okw = OkWindowExec.Create(res =>
						{ },
							StringTable.GetStringTable(StringTable.TableData.GENERAL_WINDOW_TITLE),
							string.Format(StringTable.GetStringTable(StringTable.TableData.GENERAL_WINDOW_DUPLICATE_ENTRY),
								charaNo, charaInfo.inCharaName), UIWidget.Pivot.Left);
						while (okw)
						{
							yield return null;
						}
						m_isBackKey = true;
					}
					break;
				// Any other result code is shown as a communication error.
				default:
					{
						//通信エラー
						OkWindowExec okw = OkWindowExec.Create(res =>
						{ },
							StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CONFIRM),
							StringTable.GetStringTable(StringTable.TableData.COMMUNICATION_ERROR));
						while (okw)
						{
							yield return null;
						}

					}
					m_isBackKey = true;
					break;
			}

			m_isBackKey = true;
		}

		else
		{
			// The connect dialog is closed before the repair window opens, so the two are never
			// shown together.
			CommonUtilBase.DeleteConnectDialog();

			//DPが足りないからウィンドウを作るよ
			yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(gameObject, true);
			m_isBackKey = true;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Handled in a coroutine so that the join checks, dialogs and network waits can run over
		// several frames.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "JoinButton":

				//参加開始
				yield return JoinRoom();
				break;
			case "BackButton":
				m_Result(GameConstants.WindowResult.SELECT_CANCEL);
				GameObject.Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel is open or while JoinRoom is running.
		if (OverlayUiPanelControl.isExist || m_isBackKey == false)
		{
			return;
		}

		m_Result(GameConstants.WindowResult.SELECT_CANCEL);
		GameObject.Destroy(gameObject);
	}

	void OnEnable()
	{
		m_DpValLabel.text = string.Format("{0}/{1}", ChallengeDungeonMenuManager.inst.TryNum, 100);	// 挑戦残数
	}

	/// <summary>
	/// 全パーツにフォーカス付与(マウス対応)
	/// </summary>
	void SetFocus()
	{
		List<GameObject> allPartsList = GetFocusObjList();

		// The focus component is attached to this panel in vertical mode, using the order given by
		// GetFocusObjList.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(allPartsList.ToArray(), UIFocusableComponent.OperationMode.Vertical, gameObject);
	}

	/// <summary>
	/// マウスフォーカス可能になるボタンのリストを作成
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList()
	{
		// Fixed order: back button first, then each bar in m_BarList, then the join button.
		List<GameObject> newFocusObjList = new List<GameObject>();

		// 戻る
		newFocusObjList.Add(transform.Find("BackButton").gameObject);
		// バーたち
		foreach (var bar in m_BarList)
		{
			newFocusObjList.Add(bar.gameObject);
		}
		// 参加
		newFocusObjList.Add(transform.Find("JoinButton").gameObject);

		return newFocusObjList;
	}

	/// <summary>
	/// 推定鑑定値取得
	/// </summary>
	/// <returns></returns>
	private int GetSupInspection()
	{
		int retIns = 0;

		// The string is parsed as a whole number. For example, "25" returns 25. An empty string,
		// or no dungeon data yet, returns 0.
		if (m_ChalleDunElement != null && m_ChalleDunElement.supposition_inspection != string.Empty)
		{
			retIns = int.Parse(m_ChalleDunElement.supposition_inspection);
		}

		return retIns;
	}

	/// <summary>
	/// 推定鑑定値警告
	/// </summary>
	/// <returns></returns>
	private IEnumerator WarningSupInspection(System.Action<bool> res)
	{
		// null means the player has not answered yet. The loop below waits once per frame until
		// the yes/no window's callback sets it.
		bool? isFlag = null;
		string msg = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_SUP_INSPECTION_WARNING);
		YesNoExec ynw = YesNoExec.Create((isYes) => isFlag = isYes, StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_SUP_INSPECTION_WARNING_TITLE), msg);

		while (isFlag == null)
		{
			yield return null;
		}

		res(isFlag.Value);
	}
}
