/*
 * Runs the login bonus panel with two tabs: a seven-day daily list of reward bars and a paged grid
 * of cumulative-login chips. Awake hides the main UI, loads the bar and chip prefabs and fills the
 * fixed labels. The Start coroutine then waits for the daily info request, builds the chip grid
 * from the cumulative request, wires controller focus and opens the daily tab.
 * TotalLogin_ChangePage fills the chips whenever LoadTotalLogin, the page control callback or
 * ChangeMode asks for a page. The close button and the back key both restore the main UI and
 * destroy the panel at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonus : UiPanelControl {

	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_LoginContinueButtonLabel;
	[SerializeField]
	private UILabel m_LoginTotalButtonLabel;

	[SerializeField]
	private UILabel m_MessageLabel;
	[SerializeField]
	private UISprite m_MessageFrameSp;


	enum Mode {
		LoginContinue,		// デイリーボーナス
		LoginTotal,		// 累計ボーナス
	}

	[SerializeField]
	private UISprite m_LoginContinueButtonSp;
	[SerializeField]
	private UISprite m_LoginTotalButtonSp;
	[SerializeField]
	GameObject m_LoginContinueRootObj;

	Mode m_SelectMode;

	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;
	/// <summary>
	/// One slot per daily day 1 to 7, filled by InfoUpdate; a slot stays null when that day has no
	/// bonus item.
	/// </summary>
	GameObject[] m_RewardBars = new GameObject[7];

	GameObject m_BarPrefab;

	/// <summary>
	/// Tint for the active tab button; ChangeMode resets both buttons to DEFAULT_COLOR before
	/// applying it.
	/// </summary>
	readonly Color32 SELECT_COLOR = new Color32( 84, 255, 0, 255 );
	readonly Color DEFAULT_COLOR = Color.white;


	[SerializeField]
	GameObject m_LoginTotalRootObj;

	[SerializeField]
	BarPageControl m_BarPageCtrl;
	[SerializeField]
	UIGrid m_Grid;

	readonly int TOTAL_LOGIN_LIST_COLUMN = 6;	// チップ表示数（列）
	readonly int TOTAL_LOGIN_LIST_LINE = 5;	// チップ表示数（行）

	/// <summary>
	/// Starting page count only; LoadTotalLogin raises it when the final bonus day needs more pages
	/// of 30 chips.
	/// </summary>
	readonly int TOTAL_LOGIN_PAGE_MAX = 12;	// チップ表示ページ最大数（行）

	GameObject m_ChipPrefab;
	LoginBonusTotalChip[] m_Chips;

	/// <summary>
	/// Y scale of the message frame for each tab, applied by ChangeMode.
	/// </summary>
	readonly float LOGIN_CONTINUE_MESSAGE_BAR_SIZE = 180f;
	readonly float LOGIN_TOTAL_MESSAGE_BAR_SIZE = 150f;

	/// <summary>累計ログインボーナス取得済み日数</summary>
	int m_TotalLoginGainCnt = 1;
	/// <summary>累計ログインボーナス取得済み日数(生値)</summary>
	int m_RawTotalLoginGainCnt = 1;
	/// <summary>累計ログイン2周目フラグ</summary>
	bool m_Is2ndCycle = false;

	/// <summary>スタンプ押印中フラグ</summary>
	bool m_backEventSkip = false;

	[SerializeField]
	GameObject m_helpBookButton;
	private HelpBookElement helpBookElement;

	UIFocusableComponent m_FocusCom;

	protected override void Awake() {
		base.Awake();

		// Stays hidden while the panel is open; both close paths set it back to true before
		// destroying the panel.
		UIManager.MainUIVisible = false;

		m_BarPrefab = (GameObject)Resources.Load( "ui/LoginBonus/LoginRewardBar" );
		m_ChipPrefab = (GameObject)Resources.Load( "ui/LoginBonus/LoginBonusTotalChip" );

		m_LeftTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_44);
		m_RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_36);

		m_CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.CommonUI_0);
		m_LoginContinueButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_45);
		m_LoginTotalButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_46);

		m_MessageLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_41);
		// ヘルプブックボタン
		var webViewData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.LoginBonus);
		// The help button stays visible only when the invite entry exists, is enabled and its help
		// book id resolves to an element; otherwise helpBookElement stays null and OnClickHelpBook
		// returns at once.
		if (webViewData != null) {
			if (webViewData.Value.isEnable) {
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(webViewData.Value.help_book_id);
			}
		}
		if (helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}

		InfoUpdate();
	}

	/// <summary>
	/// Each yield of an IEnumerator waits for that nested routine to finish, so the chips exist
	/// before SetFocus links them and before ChangeMode reads them.
	/// </summary>
	System.Collections.IEnumerator Start() {
		m_LoginTotalRootObj.SetActive( false );

		yield return InfoUpdate();
		yield return LoadTotalLogin();
		SetFocus();
		ChangeMode( Mode.LoginContinue );
	}

	/// <summary>
	/// Shows the connecting dialog around the daily info request, then creates one reward bar per
	/// configured day and adds it to the scroll panel.
	/// </summary>
	System.Collections.IEnumerator InfoUpdate() {
		CommonUtilBase.CreateConnectDialog();

		// Stays 0 if the callback never runs, so every bar is then shown as not gained.
		int totalGain = 0;
		yield return CommonApi.EverydayLoginGetInfoStart( (int gain, int login) => 
			{
				totalGain = gain;
			}
		);

		int gainNum = LoginBonusUtil.GetGainCount(totalGain);

		for( int i = 0; i < m_RewardBars.Length; i++ ) {
			// Day i+1 counts as gained once the count reaches it: with a gain count of 3, bars for
			// days 1 to 3 are marked gained and days 4 to 7 are not.
			bool is_gained = ( gainNum >= ( i + 1 ) );
			int itemNo = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus( i + 1 );
			// Days with no item number get no bar.
			if( itemNo <= 0 ) {
				continue;
			}
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			GameObject obj = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform );
			if( obj != null ) {
				LoginRewardBar rbar = obj.GetComponent<LoginRewardBar>();
				rbar.SetInfo( i + 1, itemElement.jpName, 1, is_gained );

				m_RewardBars[i] = obj;

				m_ScrollBarPanel.AddBar( obj );
			}
		}
		m_ScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();
	}

	System.Collections.IEnumerator LoadTotalLogin() {
		// Without the chip prefab nothing is built and m_Chips stays null.
		if( m_ChipPrefab == null ) {
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();

		// Defaults are restored before the request, so if the callback does not run the count
		// stays at 1 and the first-cycle display is used.
		m_TotalLoginGainCnt = 1;
		m_RawTotalLoginGainCnt = 1;
		m_Is2ndCycle = false;
		yield return CommonApi.TotalLoginGetInfoStart( (int gain_count, int login_count) => 
			{
				// The displayed count goes through GetTotalGainCount, while the raw count is kept
				// for the cycle test and for the day offset in TotalLogin_ChangePage.
				m_TotalLoginGainCnt = LoginBonusUtil.GetTotalGainCount( gain_count );
				m_RawTotalLoginGainCnt = gain_count;
				m_Is2ndCycle = LoginBonusUtil.Is2ndCycle (m_RawTotalLoginGainCnt);
			}
		);


		CommonUtilBase.DeleteConnectDialog();

		m_Chips = new LoginBonusTotalChip[ TOTAL_LOGIN_LIST_COLUMN * TOTAL_LOGIN_LIST_LINE ];
		for( int i = 0; i < m_Chips.Length; i++ ) {
			GameObject obj = CommonApiBase.CreatePreUI( m_ChipPrefab, m_Grid.transform );
			if( obj != null ) {
				// Each chip points its panelControll at this panel; OnChildClick recognises chips
				// by their LoginBonusTotalChip component.
				obj.AddComponent<UiComponentControl>().panelControll = this;
				m_Chips[i] = obj.GetComponent<LoginBonusTotalChip>();
			}
		}

		// Six chips per row, so the 30 chips form five rows, matching the index math in SetFocus.
		m_Grid.maxPerLine = TOTAL_LOGIN_LIST_COLUMN;
		m_Grid.Reposition();

		m_BarPageCtrl.MaxPage = TOTAL_LOGIN_PAGE_MAX;

		// h1.7 eventデータが長い場合も考慮し、ページ数を調整
		{
			int dayNum; // 累計ログイン最終日までのページ遷移作用が必要な数
			LoginBonussElement bonusFinalDay = GlobalResources.GLOBAL_RESOURCES.loginBonussData.getFinalDay();
			if( bonusFinalDay != null ) {
				// Pages needed to reach the last bonus day at 30 per page; a final day of 400
				// gives ceil(13.33) = 14, which replaces the default 12.
				dayNum = Mathf.CeilToInt( (float)bonusFinalDay.day / m_Chips.Length );
				if( m_BarPageCtrl.MaxPage < dayNum ) {
					m_BarPageCtrl.MaxPage = dayNum;
				}
			}
		}

		// h1.7 大量データのProgressBarを表示しないように調整
		int endLoginDay = m_BarPageCtrl.MaxPage * m_Chips.Length;
		// The count is capped at the last day of the last page, e.g. 12 pages times 30 gives 360.
		if( m_TotalLoginGainCnt > endLoginDay ) {
			m_TotalLoginGainCnt = endLoginDay;
		}
		// 現在ページの調整
		int page = Mathf.CeilToInt( (float)m_TotalLoginGainCnt / m_Chips.Length );

		// Page holding the count: 30 gives page 1 and 31 gives page 2; a count of 0 gives page 0,
		// which TotalLogin_ChangePage clamps to 1.
		TotalLogin_ChangePage( page );

		// Set after the first page is drawn, so later page changes from the page control redraw
		// the chips through the same method.
		m_BarPageCtrl.UpdateFunc = ( selectPage ) => {
			TotalLogin_ChangePage( selectPage );
		};
	}

	/// <summary>
	/// Fills all 30 chips for one page: each gets a shown day number, a selection mark and the
	/// bonus element looked up by its local day.
	/// </summary>
	void TotalLogin_ChangePage( int _page ) {

		// Out-of-range requests land on the first or last page.
		_page = Mathf.Clamp( _page, 1, m_BarPageCtrl.MaxPage );

		m_BarPageCtrl.NowPage = _page;

		// 2周目以降の表示日数オフセット
		int addFinalDay = m_Is2ndCycle ? Mathf.FloorToInt((float)((m_RawTotalLoginGainCnt-1) / LoginBonusUtil.GetFinalDay())) : 0;

		for( int i = 0; i < m_Chips.Length; i++ ) {

			// Local day for chip i, e.g. page 2, chip 0 gives 31. The shown number adds whole
			// cycles of GetFinalDay days: with a final day of 30 and a raw count of 45, (45-1)/30
			// is 1 in integer division, so local day 15 shows 45.
			int day = ( ( _page - 1 ) * m_Chips.Length ) + ( i + 1 );

			// コインの日数用 ((2周目)current + (max * ?))
			m_Chips[i].Day = day + (addFinalDay * LoginBonusUtil.GetFinalDay());

			// Only the chip whose local day follows the capped gained count is selected, e.g. day
			// 11 when 10 days are gained.
			m_Chips[i].Select_Set( day == ( m_TotalLoginGainCnt + 1 ) );

			// The lookup uses the local day, not the shifted number shown on the chip.
			LoginBonussElement bonusElem = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find( day );
			m_Chips[i].SetBonusInfo( bonusElem, day, m_TotalLoginGainCnt, m_Is2ndCycle );
		}
	}

	/// <summary>
	/// モード切り替え
	/// </summary>
	/// <param name="_mode">Select mode.</param>
	void ChangeMode( Mode _mode ) {

		// Expects m_Chips to have been built by LoadTotalLogin; both roots and tab tints are reset
		// first so only the chosen tab ends up shown and tinted.
		m_SelectMode = _mode;

		m_LoginContinueRootObj.SetActive( false );
		m_LoginTotalRootObj.SetActive( false );
		m_LoginContinueButtonSp.color = DEFAULT_COLOR;
		m_LoginTotalButtonSp.color = DEFAULT_COLOR;

		switch( m_SelectMode ) {
		case Mode.LoginContinue:
			m_LoginContinueRootObj.SetActive( true );
			m_LoginContinueButtonSp.color = SELECT_COLOR;
			m_RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_36);
			m_MessageLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_41);
			m_MessageFrameSp.transform.SetLocalScaleY( LOGIN_CONTINUE_MESSAGE_BAR_SIZE );
			break;
		case Mode.LoginTotal:
			m_LoginTotalRootObj.SetActive( true );
			m_LoginTotalButtonSp.color = SELECT_COLOR;
			m_RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_42);
			m_MessageLabel.text = StringTable.GetStringTable (StringTable.TableData.SERARCH_38) + "\n" + StringTable.GetStringTable (StringTable.TableData.SERARCH_39);
			m_MessageFrameSp.transform.SetLocalScaleY( LOGIN_TOTAL_MESSAGE_BAR_SIZE );
			{
				// Opening this tab always returns to the page holding the gained count, dropping
				// any page the player moved to.
				int page = Mathf.CeilToInt( (float)m_TotalLoginGainCnt / m_Chips.Length );
				TotalLogin_ChangePage( page );
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Announces one daily bonus: it maps the gained count to that day's item and shows a yellow
	/// text window, and shows nothing when the day has no item number.
	/// </summary>
	public static void ShowBornusMessage( int total_gain ) {
		int loginNums = LoginBonusUtil.GetGainCount(total_gain);
		int itemNo = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus( loginNums );
		if( itemNo <= 0 ) {
			return;
		}
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

		// The text key is the day plus two, e.g. day 3 reads key LoginBonusUI5.
		string message = StringTable.StringTableGetValue("LoginBonusUI" + (loginNums+2) );
		string getMessage = StringTable.GetStringTable(StringTable.TableData.SERARCH_51);
		string presentMessage = StringTable.GetStringTable(StringTable.TableData.SERARCH_52);
		string itemMsg = message + getMessage + "\n" + itemElement.jpName + " ×" + 1 + "\n" + presentMessage;

		UGUI.InformTextWindow.ShowText( itemMsg, false, Color.yellow );
	}

	/// <summary>
	/// The switch handles the named buttons; separately, any clicked object carrying a
	/// LoginBonusTotalChip opens that chip's message window.
	/// </summary>
	public override void OnChildClick( GameObject component ) {

		switch( component.name ) {
		case "CloseButton":
			UIManager.MainUIVisible = true;
			DestroyImmediate( gameObject );
			break;
		case "LoginContinueButton":
			ChangeMode( Mode.LoginContinue );
			break;
		case "LoginTotalButton":
			ChangeMode( Mode.LoginTotal );
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		default:
			break;
		}

		if( component != null ) {
			LoginBonusTotalChip chip = component.GetComponent<LoginBonusTotalChip>();
			if( chip != null ) {
				// Blocks OnBackKey until the chip's window coroutine calls back and clears the
				// flag.
				m_backEventSkip = true;
				StartCoroutine( chip.OpenLoginBonusMessageWindow(
					() => {
						m_backEventSkip = false;
					}
				));
			}
		}
	}

	/// <summary>
	/// The panel is deactivated while the help content shows and is reactivated from its callback,
	/// whatever the result.
	/// </summary>
	private void OnClickHelpBook() {
		if (helpBookElement == null) {
			return;
		}

		gameObject.SetActive(false);

		var webViewEx = HelpContentExec.Create((bool res) => {
			gameObject.SetActive(true);
		}, helpBookElement);
	}

	/// <summary>
	/// Ignored while a chip message window is open; otherwise it acts like the close button.
	/// </summary>
	public override void OnBackKey() {
		if( m_backEventSkip ) {
			return;
		}

		UIManager.MainUIVisible = true;
		DestroyImmediate( gameObject );
	}

	/// <summary>
	/// Builds the controller focus graph; each link lists an item, then its up, down, right and
	/// left targets as the local names give them.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.RELATION_2D_BASE, this.gameObject);

		// Cancel moves focus to the close button, found as the parent of its label like the other
		// buttons here.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};

		List<UIFocusableItemLinkElem> linkList = new List<UIFocusableItemLinkElem>();

		int dataMaxIndex = m_Chips.Length - 1;
		for (int line = 0; line < TOTAL_LOGIN_LIST_LINE; ++line)
		{
			for (int column = 0; column < TOTAL_LOGIN_LIST_COLUMN; ++column)
			{
				int _myIndex = Mathf.Clamp((line * TOTAL_LOGIN_LIST_COLUMN) + column, 0, dataMaxIndex);
				int _upIndex = Mathf.Clamp((line - 1) * TOTAL_LOGIN_LIST_COLUMN + column, 0, dataMaxIndex);
				int _downIndex = Mathf.Clamp((line + 1) * TOTAL_LOGIN_LIST_COLUMN + column, 0, dataMaxIndex);
				int _rightIndex = Mathf.Clamp((line * TOTAL_LOGIN_LIST_COLUMN) + column + 1, 0, dataMaxIndex);
				int _leftIndex = Mathf.Clamp((line * TOTAL_LOGIN_LIST_COLUMN) + column - 1, 0, dataMaxIndex);

				GameObject _myObject = m_Chips[_myIndex].gameObject;
				GameObject _upObject = null;
				GameObject _downObject = null;
				GameObject _rightObject = null;
				GameObject _leftObject = null;

				_upObject = m_Chips[_upIndex].gameObject;
				if (line == 0)
				{
					// The top row goes up to the cumulative tab button.
					_upObject = m_LoginTotalButtonLabel.transform.parent.gameObject;
				}

				_downObject = m_Chips[_downIndex].gameObject;
				if (line == TOTAL_LOGIN_LIST_LINE - 1)
				{
					// LROka is 6 / 3 = 2, so bottom-row columns 0-1 go down to the left arrow, 2-3
					// to the page input and 4-5 to the right arrow.
					int LROka = TOTAL_LOGIN_LIST_COLUMN / 3;
					if (column < LROka)
					{
						_downObject = m_BarPageCtrl.LeftArrowObject;
					}
					else if (column >= LROka && column < LROka * 2)
					{
						_downObject = m_BarPageCtrl.PageInputObject;
					}
					else
					{
						_downObject = m_BarPageCtrl.RightArrowObject;
					}
				}

				_rightObject = m_Chips[_rightIndex].gameObject;
				if (column == TOTAL_LOGIN_LIST_COLUMN - 1)
				{
					// The right index of the last column would wrap into the next row, so it gets
					// no right target.
					_rightObject = null;
				}


				_leftObject = m_Chips[_leftIndex].gameObject;
				if (column == 0)
				{
					// __uk is 5 / 2 = 2: rows 0 and 1 go left to the cumulative tab, and rows 2 to
					// 4 go left to the close button.
					int __uk = TOTAL_LOGIN_LIST_LINE / 2;
					if (line < __uk)
					{
						_leftObject = m_LoginTotalButtonLabel.transform.parent.gameObject;
					}
					else
					{
						_leftObject = m_CloseButtonLabel.transform.parent.gameObject;
					}
				}

				linkList.Add(new UIFocusableItemLinkElem(_myObject, _upObject, _downObject, _rightObject, _leftObject));
			}
		}

		// 一番下の左右への動作
		int LROka_local = TOTAL_LOGIN_LIST_COLUMN / 3;
		GameObject __downObject = null;
		GameObject __rightObject = null;
		GameObject __leftObject = null;
		GameObject __upObject = null;

		// Each page control links up to the bottom-row chip at the start of its column third:
		// indices 24, 26 and 28.
		int _leftArrowIndex = Mathf.Clamp(((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN) + (LROka_local * 0), 0, dataMaxIndex);
		__upObject = m_Chips[_leftArrowIndex].gameObject;
		__downObject = m_CloseButtonLabel.transform.parent.gameObject;
		__rightObject = m_BarPageCtrl.PageInputObject;
		__leftObject = m_CloseButtonLabel.transform.parent.gameObject;
		linkList.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, __upObject, __downObject, __rightObject, __leftObject));

		int _pageInputIndex = Mathf.Clamp(((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN) + (LROka_local * 1), 0, dataMaxIndex);
		__upObject = m_Chips[_pageInputIndex].gameObject;
		__downObject = m_CloseButtonLabel.transform.parent.gameObject;
		__rightObject = m_BarPageCtrl.RightArrowObject;
		__leftObject = m_BarPageCtrl.LeftArrowObject;
		linkList.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, __upObject, __downObject, __rightObject, __leftObject));

		int _rightArrowIndex = Mathf.Clamp(((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN) + (LROka_local * 2), 0, dataMaxIndex);
		__upObject = m_Chips[_rightArrowIndex].gameObject;
		__downObject = m_CloseButtonLabel.transform.parent.gameObject;
		__rightObject = m_CloseButtonLabel.transform.parent.gameObject;
		__leftObject = m_BarPageCtrl.PageInputObject;
		linkList.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, __upObject, __downObject, __rightObject, __leftObject));

		// close
		GameObject _closeObject = null;
		GameObject _toJugemObject = null;
		GameObject _toHelpObject = null;
		GameObject _toLoginContinueObject = null;

		// The close button links up and right to the left arrow; its down and left targets stay
		// null.
		_closeObject = m_BarPageCtrl.LeftArrowObject;
		_toHelpObject = m_BarPageCtrl.LeftArrowObject;
		linkList.Add(new UIFocusableItemLinkElem(m_CloseButtonLabel.transform.parent.gameObject, _closeObject, _toJugemObject, _toHelpObject, _toLoginContinueObject));


		for (int i = 0; i < linkList.Count; ++i)
		{
			m_FocusCom.AddItemLinkElem(linkList[i]);
		}
	}

	/// <summary>
	/// Collects every focusable object: both tabs, the reward bar slots as stored, all chips, the
	/// page control's objects and the close button; needs m_Chips built.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		// タブ
		list.Add(m_LoginContinueButtonLabel.transform.parent.gameObject);
		list.Add(m_LoginTotalButtonLabel.transform.parent.gameObject);

		// 中身
		foreach (var rewBar in m_RewardBars)
		{
			list.Add(rewBar);
		}
		for (int i = 0; i < m_Chips.Length; ++i)
		{
			list.Add(m_Chips[i].gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());

		//「閉じる」ボタン
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}
}
