/*
 * Shows the player's friend list as pages of reusable bars and lets the player open a profile,
 * search for friends, view friend requests or open a help page. Start runs the friend fetch
 * (InfoUpdate) before building the bar pool, the sort pull-down and the focus links, because all
 * of them read what the fetch stores. m_FriendInfos keeps the fetched order, and m_SortIndex maps
 * each display position to an index in that array. Only SortFriendList rewrites m_SortIndex, and
 * UpdateBar reads it. Every child window hides this one and, on return, either shows it again or
 * closes everything through FriendManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// フレンド一覧画面
/// </summary>
public class FriendMenuExec : UiPanelControl
{
	/// <summary>
	/// The values 0 to 5 must match the order of the labels added in CreatePullDownSortBar, because
	/// the chosen label's list index is passed straight to SortFriendList.
	/// </summary>
	private const int SORT_ENTRY		= 0;	// 登録順,もしくはID順.データベースにデータが送られた時間に基づくのでIDが小さい方が先
	private const int SORT_LAST_LOGIN	= 1;	// 直近で送られて来た日順
	private const int SORT_NAME		    = 2;	// 名前順
	private const int SORT_LV_ASCENDING	= 3;	// レベルの昇順
	private const int SORT_LV_DESCENDING= 4;	// レベルの降順
	private const int SORT_JOB			= 5;	// 職業順

    /// <summary>フレンドの最大値</summary>
    public int FriendNum => m_FriendNum; 

    [SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel	m_SearchButtonLabel;
	[SerializeField]
	UILabel	m_NotificationsButtonLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	UILabel m_FriendCountLabel;
	[SerializeField]
	UILabel m_CharacterLabel;
	[SerializeField]
	UILabel m_LastLoginLabel;
	[SerializeField]
	BarPageControl			            m_BarPageCtrl;
	[SerializeField]
	ScrollBarPanel_lambda      m_ScrollBarPanel;

	List<FriendBar>			m_BarList;
	GameObject				m_BarPrefab;
	FriendBar				m_SelectBar = null;
	/// <summary>
	/// Kept by value and matched on inCharaNo in UpdateBar, so the highlight follows the friend
	/// when pooled bars are refilled for another page.
	/// </summary>
	FriendInfo?			    m_SelectInfo = null;
	FriendInfo[]			m_FriendInfos;
	/// <summary>
	/// Display position to fetched index: position p shows m_FriendInfos[m_SortIndex[p]].
	/// </summary>
	int[]					m_SortIndex;
	int						m_SelectPlayerNo;
	int						m_FriendNum;
	/// <summary>
	/// Starts at 0 (SORT_ENTRY), so picking registration order first does nothing; the identity
	/// mapping built by InfoUpdate already gives that order.
	/// </summary>
	int						m_CurrentSortId;

	UIFocusableComponent	m_FocusCom;

	[SerializeField]
	PullDownListButton m_SortPullDownButton;

	/// <summary> ヘルプブックボタン </summary>
	[SerializeField]
	GameObject m_helpBookButton;

	/// <summary> ヘルプブック要素 </summary>
	HelpBookElement helpBookElement;

	/// <summary>1ページ表示できるUIの上限数</summary>
	int MAX_BAR_COUNT = 20;

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// フレンドバーの生成
		m_BarList = new List<FriendBar>();
		m_BarPrefab = Resources.Load("ui/FriendWindow/FriendBar") as GameObject;

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Added_Friend_list);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Free_friend_search);
		m_FriendCountLabel.text = StringTable.GetStringTable(StringTable.TableData.Number_of_registered_friends);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
		m_NotificationsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Friend_Request);
		m_CharacterLabel.text = StringTable.GetStringTable(StringTable.TableData.Character_Name);
		m_LastLoginLabel.text = StringTable.GetStringTable(StringTable.TableData.Last_login);

		// プッシュ通知無効時はフレンド申請ボタン非表示
		if (!GameSystemBase.IsEnablePushNotifications) {
			// With push notifications off, the request button's parent is hidden and the close
			// button is moved to x = 0.
			m_NotificationsButtonLabel.transform.parent.gameObject.SetActive (false);
			m_CloseButtonLabel.transform.parent.SetLocalPosX (0f);
		}

		// コンテンツ配信データ取得
		ContentInviteElement?   contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.FriendMeneGuruide);
		// The help button stays visible only if an invite entry exists, is enabled, and its help
		// book is found.
		if(contentInvite    !=  null){
			if (contentInvite.Value.isEnable) {
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.Value.help_book_id);
			}
		}
		if (helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Start
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		// Must finish first, because CreateBar, UpdateBar and the focus setup read m_FriendInfos,
		// m_FriendNum and the page count.
		yield return InfoUpdate();

		CreateBar();
		CreatePullDownSortBar();

		// The page argument is ignored; UpdateBar reads NowPage itself.
		m_BarPageCtrl.UpdateFunc = (int page) => { UpdateBar (); };
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickBar (bar); };

		UpdateBar ();

		SetFocus ();
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns></returns>
	public static FriendMenuExec Create()
	{
		// Instantiates the window prefab under the 2D UI root; Start then loads the data
		// asynchronously.
		var go = CommonApi.CreateUi ("UI Root (2D)", "ui/FriendWindow/FriendMenuWindow");
		return go.GetComponent<FriendMenuExec> ();
	}

	/// <summary>
	/// フレンドの情報を取得
	/// </summary>
	/// <returns></returns>
	IEnumerator InfoUpdate()
	{
        // 接続中ダイアログ
        CommonUtil.CreateConnectDialog();

        // Cleared first, so nothing refers to an older list while the request is running.
        m_FriendInfos = null;
		m_SortIndex = null;
		yield return CommonApi.ListingFriend ((FriendInfo[] info) => {
			m_FriendInfos = info;

			m_FriendNum = m_FriendInfos.Length;
			// Begins as the identity mapping (position i shows friend i), which is the
			// registration order.
			m_SortIndex = new int[m_FriendNum];
			for (int i = 0; i < m_SortIndex.Length; ++i)
			{
				m_SortIndex [i] = i;
			}

			// The count is padded to three characters, so 7 friends shows as "  7/" followed by
			// FRIEND_MEMBER_MAX.
			m_FriendCountLabel.text = StringTable.GetStringTable (StringTable.TableData.Number_of_registered_friends) + ":" + m_FriendNum.ToString ().PadLeft (3, ' ') + "/" + FriendManager.FRIEND_MEMBER_MAX.ToString ();

		}, true);

		// Runs after the request completes, so the page count uses the fresh m_FriendNum at 20
		// bars per page.
		m_BarPageCtrl.CalcMaxPage(m_FriendNum, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		FriendManager.m_inst.infoGetTime = DateTime.Now;

        // 接続中ダイアログ消去
        CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// バー生成
	/// </summary>
	void CreateBar()
	{
		// A fixed pool of MAX_BAR_COUNT bars is reused for every page. AddFocusEle relies on
		// exactly this many bars existing.
		for (int i = 0; i < MAX_BAR_COUNT; ++i) {
			var go = CommonApi.CreatePreUI (m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
			var bar = go.GetComponent<FriendBar> ();
			// Lets a drag that starts on a bar scroll the draggable panel.
			var drag = bar.gameObject.AddComponent<UIDragPanelContents> ();
			drag.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar (bar.gameObject);
			m_BarList.Add (bar);
		}

		m_ScrollBarPanel.BarRoot.Reposition ();
	}

	public void CreatePullDownSortBar()
	{
		List<string> catNameList = new List<string> ();

		catNameList.Add (StringTable.GetStringTable (StringTable.TableData.Registration_order));
		catNameList.Add (StringTable.GetStringTable (StringTable.TableData.Last_login));
		catNameList.Add (StringTable.GetStringTable (StringTable.TableData.In_name_order));
		catNameList.Add (StringTable.GetStringTable (StringTable.TableData.LevelAscending));
		catNameList.Add (StringTable.GetStringTable (StringTable.TableData.LevelDescending));
		catNameList.Add (StringTable.GetStringTable (StringTable.TableData.Player_Attribute));

		m_SortPullDownButton.Init (catNameList, (string labelName) => {
			// Turns the picked label back into its list position, which is the SORT_ value. If two
			// labels are identical, the first one wins.
			int index = catNameList.FindIndex(str => str == labelName);

			if(index >= 0)
			{
				SortFriendList (index);
			}
		});
	}

	/// <summary>
	/// バー更新
	/// </summary>
	void UpdateBar()
	{
		// Pages are 1-based. With 25 friends on page 2, positions 20 to 24 fill bars 0 to 4, and
		// bars 5 to 19 are hidden.
		int index = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		for (int i = 0; i < MAX_BAR_COUNT; ++i) {
			int playerIndex = index + i;
			if(playerIndex < m_FriendNum){
				m_BarList[i]._FriendInfo = m_FriendInfos[m_SortIndex[playerIndex]];
				m_BarList[i].gameObject.SetActive(true);
				// Only the bar whose friend has the selected inCharaNo is highlighted. All other
				// bars are reset, because a reused bar may still carry the colour from its
				// previous page.
				if(m_SelectInfo.HasValue){
					if(m_SelectInfo.Value.inCharaNo == m_FriendInfos[m_SortIndex[playerIndex]].inCharaNo){
						m_BarList[i].ChangeColor (true);
					} else {
						m_BarList[i].ChangeColor (false);
					}
				} else {
					m_BarList[i].ChangeColor (false);
				}
			}else{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset ();
	}

	/// <summary>
	/// バー選択時
	/// </summary>
	/// <param name="barObject"></param>
	void ClickBar(GameObject barObject)
	{
		// 選択継続
		if (barObject == null) {
			return;	
		}

		FriendBar bar = barObject.GetComponent<FriendBar> ();
		if (bar == null) {
			return;	
		}
		// Only one bar is highlighted at a time, so the previous one is cleared first.
		if (m_SelectBar != null) {
			m_SelectBar.ChangeColor (false);
		}
		bar.ChangeColor (true);
		m_SelectInfo = bar._FriendInfo;  
		m_SelectBar = bar;

		// A Back result shows this list again. Any other result closes the whole friend UI.
		FriendProfileExec.Create((FriendManager.Result res) => {
			if(res == FriendManager.Result.Back){
				this.gameObject.SetActive(true);
			}else{
				FriendManager.m_inst.AllDelete();
			}
		}, bar._FriendInfo);

		// The list is hidden while the profile is open, and the callback above decides whether it
		// comes back.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// クリック
	/// </summary>
	/// <param name="component"></param>
	[Obfuscation( Exclude = true )]
	public override void OnChildClick(GameObject component)
	{
		// Buttons are dispatched by GameObject name, so renaming one in the prefab disconnects it
		// here.
		switch (component.name) {
			// 閉じる
			case "CloseButton":
				FriendManager.m_inst.AllDelete ();
				break;

			// 募集中のフレンド
			case "FriendSearchButton":
				FriendSearchExec.Create((GameConstants.WindowResult res) => {
					if(res == GameConstants.WindowResult.Back){
						this.gameObject.SetActive(true);
					}else{
						FriendManager.m_inst.AllDelete();
					}
				}, m_FriendInfos);

				this.gameObject.SetActive(false);
				break;

            // フレンド申請
            case "NotificationsButton":
                var win = new FriendPushNotifications.WindowController();
                win.Initialize((GameConstants.WindowResult result) =>
                {
                    // Here only Close shuts everything down, and every other result shows the list
                    // again. The search branch works the other way round and reopens only on Back.
                    if(result == GameConstants.WindowResult.Close)
                    {
                        FriendManager.m_inst.AllDelete();
                    }else{
                        this.gameObject.SetActive(true);
                    }
                });
                win.CreateMainWindow();

                this.gameObject.SetActive(false);
                break;

			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
	}

	/// <summary>ヘルプブックボタンをクリックした時</summary>
	private void OnClickHelpBook(){
		if(helpBookElement == null){
			return;
		}

		gameObject.SetActive(false);

		HelpContentExec helpBookExec     = HelpContentExec.Create((res) => {
			// Whatever the help window returns, the list is shown again.
			gameObject.SetActive(true);
		}, helpBookElement);

	}

	/// <summary>
	/// フレンドリストのソート
	/// </summary>
	/// <param name="_sortId"></param>
	void SortFriendList(int _sortId)
	{	
		if (m_CurrentSortId == _sortId)
		{
			// Choosing the active sort again does nothing, which keeps the page and the selection.
			return;
		}

		m_CurrentSortId = _sortId;
		// A new sort returns to page 1 and clears the selection.
		m_BarPageCtrl.NowPage = 1;

		m_SelectPlayerNo	= 0;
		m_SelectBar			= null;
		m_SelectInfo		= null;

		// Sorting works on a copy, so m_FriendInfos keeps the fetched order that m_SortIndex
		// points into.
		List<FriendInfo> source = new List<FriendInfo> (m_FriendInfos);

		switch( m_CurrentSortId )
		{
		// 入ってきた順
		case SORT_ENTRY:
			// 何もしない
			break;
			// 直近で送られてきた順
		case SORT_LAST_LOGIN:
			source.Sort((a, b) => {
				// Friends with the greater inLogined value come first. Ties are broken by the
				// later login_date.
				int ret = b.inLogined.CompareTo(a.inLogined);
				if(ret == 0){
					ret = b.login_date.CompareTo(a.login_date);
				}

				return ret;
			});
			break;
			// 名前順
		case SORT_NAME:
			source.Sort((a, b) => string.CompareOrdinal(a.inCharaName, b.inCharaName));
			break;
			// レベルの昇順
		case SORT_LV_ASCENDING:
			source.Sort((a, b) => (a.inLevel - b.inLevel));
			break;
			// レベルの降順
		case SORT_LV_DESCENDING:
			source.Sort((a, b) => (b.inLevel - a.inLevel));
			break;
			// 職業順
		case SORT_JOB:
			source.Sort((a, b) => (a.inJobNo - b.inJobNo));
			break;
		}

		// Inverts the sorted order into m_SortIndex. Example: fetched A(lv5), B(lv2), C(lv9)
		// sorted ascending give [B, A, C]. A sits at 1 so m_SortIndex[1]=0, B at 0 so
		// m_SortIndex[0]=1, C at 2 so m_SortIndex[2]=2, and the display order is B, A, C.
		for (int i = 0; i < m_FriendNum; ++i)
		{
			int player_index = source.IndexOf(m_FriendInfos[i]);
			m_SortIndex [player_index] = i;
		}

		UpdateBar ();
	}

	/// <summary>
	/// バックキー
	/// </summary>
	[Obfuscation( Exclude = true )]
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist) {
			return;
		}

		FriendManager.m_inst.AllDelete ();
	}

	/// <summary>
	/// フォーカス処理
	/// </summary>
	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UP_DOWN_LEFT_RIGHT
														, gameObject);
		AddFocusEle();

		// The cancel key moves focus to the close button instead of closing the window.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject);
		};
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		list.Add(m_SearchButtonLabel.transform.parent.gameObject);
		list.AddRange(m_SortPullDownButton.GetFocusObjList());

		foreach (FriendBar data in m_BarList) {
			list.Add(data.gameObject);
		}

		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}

	public void AddFocusEle()
	{
		// Set before any links are added, so lateral moves come from the links below.
		m_FocusCom.disableDefaultLRMove = true;

		for (int i = 0; i < m_BarList.Count; i++) {
			// The bars form a chain. The first bar links back to the sort pull-down, and the last
			// bar links on to the page control's left arrow.
			GameObject topObject = (i > 0) ? m_BarList[i - 1].gameObject : m_SortPullDownButton.ButtonObj;
			GameObject rightObject = (i < m_BarList.Count - 1) ? m_BarList[i + 1].gameObject : m_BarPageCtrl.LeftArrowObject;

			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, topObject, rightObject, null, null));
		}

		// The page controls all link to the last bar and the close button. Their last two
		// arguments cycle among the left arrow, the page input and the right arrow, so moving
		// either way wraps around the three.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.PageInputObject, m_BarPageCtrl.RightArrowObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.LeftArrowObject, m_BarPageCtrl.PageInputObject));
	}
}
