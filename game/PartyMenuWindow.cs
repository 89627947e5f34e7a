/*
 * The party menu, with two modes switched by the Search and Create buttons. Search fetches
 * recruiting parties from all channels, filters them by the password checkbox, and pages them onto
 * ten reused bars. Create gathers the recruiting conditions and hands them to
 * PartyJoinCheckWindow. Awake builds the bars, texts, paging and click callbacks, help button and
 * focus list. Start then sets the count and level limits, refreshes the player's stats from the
 * server, reads the inspection bounds and calls DispExec. Child windows hide this one and show it
 * again on cancel. Success, close and the back key all go through
 * PartyWindowManager.PartyMenuAllDelete.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// パーティメニューと募集中のパーティ同士を切り替える処理を含む
///</summary>
public class PartyMenuWindow : UiPanelControl
{
	enum MenuMode
	{
		Search,
		Create,
	}
	
	[SerializeField]
	private UILabel m_TitleLabel;	//タイトルラベル
	[SerializeField]
	private UILabel m_SearchButtonLabel;	//募集中のパーティボタンラベル
	[SerializeField]
	private UILabel m_CreateButtonLabel;	//パーティ募集ボタンラベル
	[SerializeField]
	private UILabel m_CloseButtonLabel;	//閉じるボタンラベル
	[SerializeField]
	private UISlicedSprite m_SearchButtonBack;	//募集中のパーティボタン
	[SerializeField]
	private UISlicedSprite m_CreateButtonBack;	//パーティ募集ボタン
	/// <summary>
	/// Tint for the tab of the active mode. The other tab is set to white.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(0x99, 0xFF, 0x33, 0xFF);	//選択中色

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Stays null unless an enabled invite entry points to a help book that exists. While it is
	/// null, the help button is hidden and OnClickHelpBook returns early.
	/// </summary>
	private HelpBookElement helpBookElement;
	

	//▼募集中のパーティ
	[SerializeField]
	private GameObject m_PartySearchObject;	//募集中パーティウィンドウ
	[SerializeField]
	private UILabel m_TextLabel;	//テキストラベル
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;	//スクロールパネル
	[SerializeField]
	private BarPageControl m_BarPageCtrl;	//バーページ
	[SerializeField]
	private UICheckbox m_KeyCheckbox;	//パスワードが掛けられているパーティを除外するチェックボックス
	/// <summary>
	/// Built once in CreateBar with exactly MAX_BAR_COUNT entries. UpdateBar swaps their contents
	/// on each page change rather than creating new bars.
	/// </summary>
	private List<PartyRecruitingBar> m_BarList;	//ひとつのバー
	private GameObject m_BarPrefab;	//バーのプレハブ
	private readonly int MAX_BAR_COUNT = 10;	//バーの最大表示数
	private readonly int DOT_MAX = 4;	//ドットの最大表示数
	private readonly float DOT_INTERVAL = 0.7f;	//ドットの表示間隔
	private readonly char DOT_CHAR = '・';	//ドットの中点
	/// <summary>
	/// Password filter. True keeps only parties with a password, and false keeps only parties
	/// without one.
	/// </summary>
	private bool m_isLock;
	/// <summary>
	/// The filtered and sorted search result, shared by RecruitingPartySearch, UpdateBar and the
	/// bar callbacks.
	/// </summary>
	private List<PartyAcceptInfo> m_AcceptArray = new List<PartyAcceptInfo>();	//募集中のパーティの配列
	//▲

	//▼パーティ募集
	[SerializeField]
	private GameObject m_PartyCreateObject;	//募集中パーティウィンドウ
	[SerializeField]
	private InputCheck m_CommentInput;	//コメント入力
	[SerializeField]
	private UILabel m_CommentTextLabel;	//コメントテキスト
	[SerializeField]
	private UILabel m_CountTextLabel;	//募集人数テキストラベル
	[SerializeField]
	private UILabel m_LimitTextLabel;	//制限テキストラベル
	[SerializeField]
	private InputCheck m_LimitMinInput;	//制限の適性レベル入力
	/// <summary>
	/// The minimum is set by OnChildSubmit and the maximum by Start. Both are sent with the recruit
	/// request.
	/// </summary>
	private int m_LimitLevelMin = 1;	//制限のレベル（最低値）
	private int m_LimitLevelMax = 100;	//制限のレベル（最高値）

		
	[SerializeField]
	private UILabel m_inspectionTextLabel;	// 検寸テキストラベル
	[SerializeField]
	private InputCheck m_minInspectionInput;	// 検寸( MIN)テキストラベル
	/// <summary>
	/// Lower bound for the inspection input, set to 1 in Start.
	/// </summary>
	int        m_minInspection;			// 最低値
	int        m_minInspectionValue;	// 最低値入力値
	/// <summary>
	/// Read from constant data in Start, with 99999 when the constant is missing. It caps the typed
	/// minimum.
	/// </summary>
	int        m_maxInspectionValue;	// 最大値入力値

	[SerializeField]
	private InputCheck m_PasswordInput;	//パスワード入力
	[SerializeField]
	private GameObject m_RecruitButtonObj;	//募集ボタン
	[SerializeField]
	private CountInput m_CountInput;	//入力欄
	[SerializeField]
	private UILabel m_PasswordTextLabel;	//パスワードテキストラベル
	[SerializeField]
	private UILabel m_RecruitButtonLabel;	//募集ボタンラベル
	

	[SerializeField]
	private FeatureCheckBoxManager m_featureManager;
	//▲

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Not initialised, so it starts at Search, the first enum value, and Start's DispExec opens
	/// the search panel.
	/// </summary>
	private MenuMode m_MenuMode;

	protected override void Awake()
	{
		base.Awake();

		
		m_BarList = new  List<PartyRecruitingBar>();
		m_BarPrefab = Resources.Load("ui/PartyWindow/PartyRecruitingBar") as GameObject;

		m_LimitMinInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_minInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_RecruitButtonObj.AddComponent<UiComponentControl>().panelControll = this;


		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_066);//パーティ募集中
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_068);//募集中のパーティ
		m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_069);//パーティ募集
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_065);//閉じる
		
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_070);//参加したいパーティをタッチしてください

		//▼パーティ探し
		//募集中のパーティバー生成
		CreateBar();

		//ページ切り替えでバーの情報を更新するようにする
		m_BarPageCtrl.UpdateFunc = (int page) =>
								   {
									   UpdateBar(page);
								   };

		m_ScrollBarPanel.BarClickFunc = (bar) =>
								   {
									   //タッチされたバーを取得して、参加確認ウィンドウへ
									   ClickBar(bar);
								   };
		//▲
		//▼パーティ募集
		m_CommentInput.defaultText = string.Empty;
		m_CommentInput.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_111);//コメントをどうぞ
		m_CommentInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_112);//コメントを入力

		m_PasswordInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_51);//半角英数字で入力してください(6桁まで;
		m_PasswordInput.defaultText = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_51);//半角英数字で入力してください(6桁まで;
		m_PasswordInput.defaultFontSize = new Vector3(12f, 14f, 1f);
		m_PasswordInput.text = string.Empty;

		m_CommentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_029);//コメント
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_088);//募集人数
		m_LimitTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_113);//制限レベル
		m_inspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRIAL_010); // 「検寸」
		m_PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_114);//パスワード
		m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_069);//パーティ募集
		//▲

		ContentInviteElement? inviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PartyMenuWindow);
		if (inviteElement.HasValue)
		{
			if (inviteElement.Value.isEnable)
			{
				this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(inviteElement.Value.help_book_id);
			}
		}

		if (this.helpBookElement == null)
		{
			this.m_helpBookButton.SetActive(false);
		}

		SetFocus();
	}

	IEnumerator Start()
	{
		//▼パーティ作成

		//募集人数:
		int amountNum = PartyManager.PARTY_MEMBER_MAX - 1;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = amountNum;
		m_CountInput.NowCnt = amountNum;


		// 最低レベルは再転生したら再転生回数に応じた最大値を指定
		m_LimitLevelMax = ReincarnationUtil.GetMaxLevelFromReinCountMax();

		//▲

		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((response) =>
															 {
																 PlayerController.inst.playerStatus.UpdateStatus(response);
															 }, new ChrStatRequestPacket());

		// 検寸値のパーティ条件設定値を取得
		m_minInspection = m_minInspectionValue = 1;
		m_minInspectionInput.text = m_minInspectionValue.ToString();

		ConstElement maxData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PARTY_MAX_INSPECTION);
		// Parses the constant's first value. A value that is not numeric would throw before
		// DispExec runs.
		m_maxInspectionValue = (maxData != null) ? int.Parse(maxData.value[0]) : 99999;		

		yield return DispExec();

	}
	///<summary>
	/// 各メニューの表示処理
	///</summary>
	public IEnumerator DispExec()
	{
		//メニューの種類が募集しているパーティの場合
		if (m_MenuMode == MenuMode.Search)
		{
			m_PartyCreateObject.SetActive(false);
			m_PartySearchObject.SetActive(true);
			m_SearchButtonBack.color = SELECT_COLOR;
			m_CreateButtonBack.color = Color.white;
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_066);//パーティ募集中
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_070);//参加したいパーティをタッチしてください

			yield return RecruitingPartySearch();
		}//メニューの種類がパーティ募集の場合
		else{
			m_PartyCreateObject.SetActive(true);
			m_PartySearchObject.SetActive(false);
			m_CreateButtonBack.color = SELECT_COLOR;
			m_SearchButtonBack.color = Color.white;
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_067);
		}
	}

	///<summary>
	/// パーティ検索処理
	///</summary>
	private IEnumerator RecruitingPartySearch()
	{
		CommonApi.CreateConnectDialog();

		//情報初期化
		m_AcceptArray.Clear();

		// 配列作成
		yield return PartyManager.GetPartyAccepttAllChannel((accepts) =>
		{
			m_AcceptArray.AddRange(accepts);
		});
		// The filter removes the other group, so the list never mixes locked and open parties.
		// Changing it requires a new fetch.
		m_AcceptArray.RemoveAll((info) =>
		{
			return m_isLock ?
						info.password == string.Empty :
						info.password != string.Empty;
		});
		// Parties on the current channel sort first, and the rest by ascending channel. For
		// example, on channel 2, channels [3,2,1] become [2,1,3]. List.Sort is not stable, so
		// parties on the same channel can end up in any order.
		m_AcceptArray.Sort((left, right) =>
		{
			if (left.channel_no == NetManager.inst.channelNo && right.channel_no == NetManager.inst.channelNo)
			{
				return 0;
			}
			else if (left.channel_no == NetManager.inst.channelNo)
			{
				return -1;
			}
			else if (right.channel_no == NetManager.inst.channelNo)
			{
				return 1;
			}
			else
			{
				return left.channel_no - right.channel_no;
			}
		});

		// The same filtered, sorted array is handed to PartyManager.
		PartyManager.inst.SetAcceptInfo(m_AcceptArray.ToArray());

		//最大ページ計算
		m_BarPageCtrl.CalcMaxPage(m_AcceptArray.Count, MAX_BAR_COUNT);
		//ページ番号を一番左に設定し、バー内の情報を更新
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);

		CommonApi.DeleteConnectDialog();
	}
	///<summary>
	/// バーの生成処理
	///</summary>
	void CreateBar()
	{
		// Creates all MAX_BAR_COUNT bars hidden and repositions the grid once. UpdateBar only
		// switches them on or off afterwards.
		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			//プレハブ生成、リスト追加
			var bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PartyRecruitingBar>();
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	///<summary>
	/// バーの更新処理
	///</summary>
	private void UpdateBar(int nowPage)
	{
		//表示するバーのインデックス(0始まり)
		int index = (nowPage - 1) * MAX_BAR_COUNT;

		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			if (index + i < m_AcceptArray.Count)
			{
				m_BarList[i].gameObject.SetActive(true);

				m_BarList[i].AcceptInfo = m_AcceptArray[index + i];
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}

		}

		//ScrollView内のScrollBarを更新
		m_ScrollBarPanel.ScrollReset();
	}
	///<summary>
	/// バーの破棄処理
	///</summary>
	void DeleteBar()
	{
		if (m_BarList != null)
		{
			for (int i = 0; i < m_BarList.Count; ++i)
			{
				DestroyImmediate(m_BarList[i]);
			}
			m_BarList.Clear();
		}

	}
	///<summary>
	/// パーティ募集中のバーをクリック
	///</summary>
	void ClickBar(GameObject barObject)
	{
		var partyRecruitingBar = barObject.GetComponent<PartyRecruitingBar>();

		//画面を非表示にして
		gameObject.SetActive(false);

		PartyJoinCheckWithMemberWindow.Create((bool res) =>
		{
			if (res == true)
			{
				PartyWindowManager.m_inst.PartyMenuAllDelete();
			}
			else
			{
				gameObject.SetActive(true);
				StartCoroutine(DispExec());
			}
		}, partyRecruitingBar.AcceptInfo);
	}

	

	///<summary>
	/// ボタンが押された時の処理
	///</summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are matched by GameObject name. Unknown names do nothing.
		switch (component.name)
		{
			//募集中のパーティを押した場合
			case "SearchButton":
				m_MenuMode = MenuMode.Search;
				yield return DispExec();	//表示処理を起動
				break;
			//パーティ募集ボタンが押された場合
			case "CreateButton":
				m_MenuMode = MenuMode.Create;
				yield return DispExec();	//表示処理を起動
				break;
			//閉じるボタンが押された場合
			case "CloseButton":
				PartyWindowManager.m_inst.PartyMenuAllDelete();
				break;
			//募集ボタンが押された場合
			case "RecruitButton":
				// Hides the window, then passes the comment through the NG word filter and
				// ReplaceInvalidChars. It sends it with the count, level range, inspection range,
				// password and feature selections to PartyJoinCheckWindow, which follows the same
				// confirm-or-return pattern as ClickBar.
				gameObject.SetActive(false);
				
				//募集をする場合まず、パーティ作成の可否判定処理を行う
				//可の場合、PartyJoinCheckWindowを生成し処理を委託
				string comment = CommonApi.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_CommentInput.text));
				
				PartyJoinCheckWindow.Create((bool res) =>
				{
					if (res == true)
					{
						PartyWindowManager.m_inst.PartyMenuAllDelete();
					}
					else
					{
						gameObject.SetActive(true);
						StartCoroutine(DispExec());
					}
				}, comment, m_CountInput.NowCnt, m_LimitLevelMin, m_LimitLevelMax, m_minInspectionValue, m_maxInspectionValue, m_PasswordInput.text, m_featureManager.GetFeatureFilterNum(), m_featureManager.GetSelectedFeatureNo());
				break;
			case "HelpBookButton":
				this.OnClickHelpBook();
				break;
		}
	}

	/// <summary>
	/// The window comes back whatever the help dialog returns.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (this.helpBookElement == null)
		{
			return;// 値の不正
		}

		gameObject.SetActive(false);

		HelpContentExec.Create((bool res) =>
		{
			gameObject.SetActive(true);
		}, this.helpBookElement);
	}

	///<summary>
	/// 入力欄に入力された場合の処理
	///</summary>
	public override void OnChildSubmit(GameObject component)
	{
		switch (component.name)
		{
			case "LimitMinInput"://制限に設定するレベルの最低値
				//入力された値により、プレイヤー又はレベル制限を超えないように設定
				m_LimitLevelMin = CommonApi.StringToInt(1,
														(int)PlayerController.inst.playerStatus.level,
														m_LimitMinInput.text);
				//入力するレベルの最低値が最高値を超えていた場合、変更できないようにする
				if (m_LimitLevelMin > m_LimitLevelMax)
				{
					m_LimitLevelMin = m_LimitLevelMax;
				}
				m_LimitMinInput.text = m_LimitLevelMin.ToString();
				break;
			case "MinInspectionInput":
				// 入力された値により、プレイヤー又は検寸制限を超えないように設定
				m_minInspectionValue = CommonApi.StringToInt(m_minInspection, PlayerController.inst.playerStatus.Inspection, m_minInspectionInput.text);
				// 入力するレベルの最低値が最高値を超えていた場合、変更できないようにする
				if (m_minInspectionValue > m_maxInspectionValue)
				{
					m_minInspectionValue = m_maxInspectionValue;
				}
				m_minInspectionInput.text = m_minInspectionValue.ToString();				
				break;
		}
	}

	///<summary>
	/// 戻るボタンが押された処理
	///</summary>
	public override void OnBackKey()
	{
		PartyWindowManager.m_inst.PartyMenuAllDelete();
	}

	/// <summary>
	/// The cancel key moves the focus to the close button instead of closing the window.
	/// </summary>
	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.TOP_DOWN_SELECT_KEY, this.gameObject);

		m_FocusCom.onCancelKeyAction = () =>
									   {
										   m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
									   };
	}

	/// <summary>
	/// Lists the controls of both panels and every bar, hidden ones included, in top-to-bottom
	/// focus order. The counter's Input, UpButton and DownButton are looked up as named children.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> lst = new List<GameObject>();

		lst.Add(m_SearchButtonLabel.transform.parent.gameObject);

		lst.Add(m_CreateButtonLabel.transform.parent.gameObject);

		lst.Add(m_CloseButtonLabel.transform.parent.gameObject);

		lst.Add(m_KeyCheckbox.transform.gameObject);

		foreach (var bar in m_BarList)
		{
			lst.Add(bar.gameObject);
		}

		lst.AddRange(m_BarPageCtrl.GetFocusObjList());

		lst.Add(m_CommentInput.gameObject);

		lst.Add(m_CountInput.transform.Find("Input").gameObject);

		lst.Add(m_CountInput.transform.Find("UpButton").gameObject);

		lst.Add(m_CountInput.transform.Find("DownButton").gameObject);

		lst.Add(m_LimitMinInput.gameObject);

		lst.Add(m_minInspectionInput.gameObject);

		lst.AddRange(m_featureManager.GetAllGameObject());

		lst.Add(m_PasswordInput.gameObject);

		lst.Add(m_RecruitButtonObj);

		return lst;
	}

	/// <summary>
	/// Does nothing when the state has not changed. Otherwise it refetches from the server, because
	/// the filter is applied at fetch time and the parties it removed are not kept.
	/// </summary>
	void OnActiveKeyCheckBox(bool state)
	{
		if (m_isLock == state)
		{
			return;
		}
		m_isLock = state;
		StartCoroutine(RecruitingPartySearch());
	}
}
