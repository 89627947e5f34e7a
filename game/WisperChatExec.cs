/*
 * Runs the whisper window. On start it fetches the friend list behind a connecting dialog, orders
 * it online-first and then by latest login, and shows it ten bars per page in a draggable grid.
 * Clicking a bar calls SelectFriend here, which highlights that friend and, if a real message has
 * been typed, enables the send button. Sorting reorders the shared friendInfo array and returns
 * to page 1; sorting and paging both rebuild the bars. Sending goes through the injected
 * IChatMessageSender only when the friend is online, and the recipient is stored in the game's
 * chat data so the next window opens with that friend preselected and scrolled into view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WisperChatExec : UiPanelControl
{
	/// <summary>
	/// Sort ids follow the order of the labels added in CreatePullDownSortBar, which is the index
	/// passed to SortFriendList.
	/// </summary>
	private const int SORT_LAST_LOGIN = 0;
	private const int SORT_NAME = 1;
	private const int SORT_LV_ASCENDING = 2;
	private const int SORT_LV_DESCENDING = 3;
	private const int SORT_JOB = 4;

	/// <summary>
	/// Each bar passes this method name to SendMessage when clicked, so a bar click lands in
	/// SelectFriend.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectFriend";
	/// <summary>
	/// BAR_SIZE is the panel offset per bar. Slots past DISP_BAR_MAX-1 on a page make InfoUpdate
	/// scroll the panel by that many bars.
	/// </summary>
	private readonly int BAR_SIZE = 80;
	private readonly int DISP_BAR_MAX = 3;
	private string m_text = string.Empty;
	/// <summary>
	/// Bars per page. numPage is 1-based, and pageMax is at least 1 once InfoUpdate has run.
	/// </summary>
	private int maxBarCount = 10;
	private int pageMax = 1;
	private int numPage = 1;
	/// <summary>
	/// Stays empty until a friend is selected, which keeps sending disabled.
	/// </summary>
	private string m_receiverName = string.Empty;

	private GameObject friendNoExistDialog { get; set; }

	[SerializeField]
	private PullDownListButton m_SortPullDownButton;
	[SerializeField]
	private GameObject m_barPrefab;
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel PlayerNameTextLabel;
	[SerializeField]
	private UILabel PlayerJobTextLabel;
	[SerializeField]
	private UILabel PlayerLoginTextLabel;
	[SerializeField]
	private UILabel SpeechTextLabel;
	[SerializeField]
	private UILabel SpeechLabel;
	[SerializeField]
	private UILabel CloseLabel;
	[SerializeField]
	private InputCheck m_Input;
	[SerializeField]
	private UISlicedSprite m_SpeechButonBack;
	[SerializeField]
	private InputCheck m_pageInput;
	[SerializeField]
	private UILabel m_pageLabel;
	[SerializeField]
	private GameObject m_leftPageObj;
	[SerializeField]
	private GameObject m_rightPageObj;
	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;

	/// <summary>
	/// Holds all friends in display order; sorting replaces the array and paging indexes into it.
	/// </summary>
	private FriendInfo[] friendInfo;
	private List<WisperFriendBar> m_barList;
	private string m_defaultMessage;
	/// <summary>
	/// Set only when a receiver exists and the input differs from the placeholder; MessageSpeech
	/// refuses to send without it.
	/// </summary>
	private bool m_sendOkFlag;
	private Collider m_speechButtonCollider;
	private int friendNum;
	/// <summary>
	/// Starts at 0, the same online-then-login order InfoUpdate applies, so picking that sort first
	/// changes nothing.
	/// </summary>
	private int m_CurrentSortId;
	private SpringPosition m_springPos;
	private FriendInfo selectFriend;
	private IChatMessageSender m_message_sender;

	public static WisperChatExec m_instance;

	private Vector3 DefaultPanelPosition;
	private Vector4 DefaultPanelCliprange;

	/// <summary>
	/// Kept in the game's chat data so it outlives this window; 0 means no remembered recipient.
	/// </summary>
	private int LastSendMessagePlayerNo
	{
		get { return GameSystem.inst.chatDatas.lastSentWhisperCharaNo;}
		set { GameSystem.inst.chatDatas.lastSentWhisperCharaNo = value; }
	}

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Awake runs inside CreateUi, but the sender is only read when sending, so assigning it
	/// afterwards is enough.
	/// </summary>
	public static WisperChatExec Create(IChatMessageSender message_sender)
	{
		WisperChatExec prefab = CommonApi.CreateUi( "UI Root (2D)", "ui/ChatWindow/WisperChatWindow" ).GetComponent<WisperChatExec>();

		prefab.m_message_sender = message_sender;

		return prefab;
	}

	protected override void Awake()
	{
		base.Awake ();

		m_instance = this;

		// バーのPrefabを読み込む
		if( !m_barPrefab ) {
			m_barPrefab = (GameObject)Resources.Load( "ui/ChatWindow/WisperFriendBar" );
		}

		// 送信コライダーの取得/非活性化
		m_speechButtonCollider = m_SpeechButonBack.transform.parent.GetComponent<Collider>();
		// Sending starts disabled; SelectFriend or MessageInputTask turn it on once both a
		// receiver and a typed message exist.
		m_SpeechButonBack.color = Color.gray;
		m_speechButtonCollider.enabled = false;
		m_barList = new List<WisperFriendBar>();

		TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_CHAT_TITLE );
		PlayerNameTextLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_PLAYER_NAME );
		PlayerJobTextLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_PLAYER_JOB );
		PlayerLoginTextLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_PLAYER_LOGIN );
		SpeechTextLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_SPEECH ) + ":";
		SpeechLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_SPEECH );
		CloseLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_CLOSE );

		m_Input.m_placeholderText = StringTable.GetStringTable( StringTable.TableData.FRIEND_INPUT_MESSAGE );
		m_Input.label.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_INPUT_MESSAGE );
		// The placeholder doubles as the initial text, and m_defaultMessage keeps it so untouched
		// input is never treated as a message.
		m_Input.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_INPUT_MESSAGE );
		m_defaultMessage = m_Input.text;

		// No bars exist yet, so focus starts with the fixed controls; CreateExec later replaces
		// the parts with the bars included.
		SetFocus();
	}

	IEnumerator Start()
	{
		// The resting position and clip range are captured before InfoUpdate may scroll the panel,
		// and PageUpdate restores these values.
		DefaultPanelPosition = parentDraggablePanel.transform.localPosition;
		DefaultPanelCliprange = parentDraggablePanel.GetComponent<UIPanel>().clipRange;

		CreatePullDownSortBar();

		yield return InfoUpdate();
	}

	public void CreatePullDownSortBar()
	{
		List<string> catNameList = new List<string>();
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.COMPANION_SORT_LOGIN ) );					// ログイン
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.COMPANION_SORT_NAME ) );					// 名前
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.COMPANION_SORT_LV_ASCENDING ) );					// レベル：昇順
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.COMPANION_SORT_LV_DESCENDING ) );					// レベル：降順
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.COMPANION_SORT_JOB ) );					// 職業

		m_SortPullDownButton.Init(
			catNameList,
			(string labelName) =>
			{
				// The chosen label is mapped back to its index; if two labels were equal,
				// FindIndex would return the first.
				int index = catNameList.FindIndex(( string str ) => { return str == labelName; } );
				if( index >= 0 )
				{
					SortFriendList( index );
				}
			} );
	}

	// ウィンドウを消す
	public void Delete() {
		Destroy( gameObject );
	}

	// 最新のフレンド情報を取得する
	private IEnumerator InfoUpdate() {
		// 通信中ダイアログを表示する
		CommonUtil.CreateConnectDialog();

		// フレンド一覧の取得を待つ
		yield return CommonApi.ListingFriend( (FriendInfo[] in_info ) =>
		{
			var list = new List<FriendInfo>( in_info );
			// false compares below true, so comparing b against a puts online friends first, then
			// the most recent login_date.
			list.Sort( ( a, b ) =>
			{
				// ログイン時間でソートした後、ログイン状況でソートする
				var res = b.inLogined.CompareTo( a.inLogined );
				if( res == 0 )
				{
					res = b.login_date.CompareTo( a.login_date );
				}
				
				return res;
			} );

			friendInfo = list.ToArray();
		}, true );

		// Reading friendInfo here requires the ListingFriend callback to have run before its yield
		// completes.
		friendNum = friendInfo.Length;

		// 最後に送信した相手を選択状態にする
		if( LastSendMessagePlayerNo > 0 )
		{
			var friendIndex = -1;
			// The loop does not stop on a match, so if a character number appeared twice the later
			// entry would win.
			for( var i = 0; i < friendNum; i++ )
			{
				if( friendInfo[i].inCharaNo == LastSendMessagePlayerNo )
				{
					selectFriend = friendInfo[i];
					friendIndex = i;
				}
			}
			if( friendIndex >= 0 )
			{
				// Example: with the remembered friend at index 23, numPage = 23/10+1 = 3 and its
				// slot is 23-20 = 3. Since 3 > 2 the slot becomes 1, which moves the panel up 80
				// and its clip centre down 80.
				numPage = ( friendIndex  / maxBarCount ) + 1;

				// 現在のバーの番号
				var currentPageBarNo = friendIndex - ( numPage - 1 ) * 10;
				if( currentPageBarNo > DISP_BAR_MAX - 1 )
				{
					currentPageBarNo -= (DISP_BAR_MAX-1);
					parentDraggablePanel.transform.localPosition = new Vector3(DefaultPanelPosition.x, DefaultPanelPosition.y + ( currentPageBarNo * BAR_SIZE ), 0.0f);
					parentDraggablePanel.panel.clipRange = new Vector4( DefaultPanelCliprange.x, DefaultPanelCliprange.y - ( currentPageBarNo * BAR_SIZE ), DefaultPanelCliprange.z, DefaultPanelCliprange.w );
				}
			}
			else
			{
				// The remembered friend is gone, so the memory is cleared and the window opens on
				// page 1 with nobody selected.
				LastSendMessagePlayerNo = 0;
			}
		}
		
		// ページ数を算出
		pageMax = friendNum / maxBarCount;
		if (( float ) ( friendNum % maxBarCount ) > 0 ) {
			pageMax += 1;
		}

		if( pageMax == 0 ) 
		{
			pageMax += 1;
		}

		LabelUpdate();	//ページ数の表示を更新

		CreateExec();

		// Selecting after CreateExec lets SelectFriend highlight the bar that now exists.
		if( LastSendMessagePlayerNo > 0 )
		{
			SelectFriend( selectFriend );
		}

		CommonUtil.DeleteConnectDialog();
	}

	private void CreateExec()
	{
		// ページ数の算出及びバーの生成
		DeleteBar();
		// For page 3 of 25 friends, barHead is 20 and createMaxCount is 25-20 = 5, so only five
		// bars are built.
		var barHead = ( numPage - 1 ) * maxBarCount;	//参照の最初のバーの格納場所

		// バーの生成数を算出
		var createMaxCount = friendNum - barHead;
		if (createMaxCount > maxBarCount) {
			createMaxCount = maxBarCount;
		}

		// 生成
		for (var i = barHead; i < barHead + createMaxCount; i++) 
		{
			CreateBar(friendInfo[i]);
		}

		// The grid layout and focus list are refreshed after the bars change so keyboard focus
		// covers the new bars.
		m_Grid.Reposition();

		//フォーカスを当てるオブジェクトを設定
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	// バーの生成
	void CreateBar(FriendInfo in_info)
	{
		if (m_barPrefab != null) 
		{
			var source = CommonApi.CreatePreUI(m_barPrefab, m_Grid.transform);
			if( source != null )
			{
				// Dragging a bar then scrolls the parent panel.
				var dragCont = source.AddComponent<UIDragPanelContents>();
				dragCont.draggablePanel = parentDraggablePanel;

				var nameBar = source.GetComponent<WisperFriendBar>();
				nameBar.SetInfo(gameObject, SELECT_METHOD_NAME, in_info);
				m_barList.Add(nameBar);

				// Restores the highlight when the page holding the selected friend is rebuilt.
				if( selectFriend.inCharaNo == in_info.inCharaNo )
				{
					nameBar.BackColorCheck(in_info.inCharaNo);
				}
			}
		}
	}

	// バーの情報更新
	void UpdateBar() 
	{
		// Bars are rebound in place from the current page's first friend; no bars are created or
		// destroyed here.
		var barHead	= ( numPage - 1 ) * maxBarCount;	//参照の最初のバーの格納場所
	
		for (int i = 0; i < m_barList.Count; i++) 
		{
			var infoHead = barHead + i;

			if( infoHead < friendNum )
			{
				m_barList[i].SetInfo(gameObject, SELECT_METHOD_NAME, friendInfo[infoHead]);
			}
		}
		// Re-running selection moves the highlight to whichever bar now shows the selected friend.
		SelectFriend( selectFriend );

		parentDraggablePanel.Scroll( 0.0f );
	}

	// バーの削除
	void DeleteBar()
	{
		if( m_barList != null )
		{
			for( int i = 0; i < m_barList.Count; i++ )
			{
				// DestroyImmediate removes the bars at once; Destroy would leave them as grid
				// children until the frame ends, and Reposition would still lay them out.
				DestroyImmediate( m_barList[i].gameObject );
			}
			m_barList.Clear();
		}
	}
	
	private void SortFriendList(int _sortId)
	{
		// Choosing the sort already in effect is ignored; any other choice returns to page 1.
		if ( m_CurrentSortId == _sortId )
			return;
		
		m_CurrentSortId = _sortId;
		numPage = 1;

		var list = new List<FriendInfo>( friendInfo );

		// ソート条件ごとに、ソートしてcharaInfoListに収める
		switch ( m_CurrentSortId )
		{
			case 0: // ログイン状態
				list.Sort( ( a, b ) =>
				{
					var res = b.inLogined.CompareTo( a.inLogined );
					if( res == 0 )
					{
						res = b.login_date.CompareTo( a.login_date );
					}

					return res;
				} );
				break;

			case 1:
				// An ordinal compare orders by character code rather than culture, e.g. uppercase
				// Latin letters before lowercase.
				list.Sort( ( a, b ) => string.CompareOrdinal( a.inCharaName, b.inCharaName ) );
				break;

			case 2: // レベル低い順
				// List.Sort is not stable, so friends with equal level or job may change relative
				// order.
				list.Sort( ( a, b ) => a.inLevel - b.inLevel );
				break;

			case 3: // レベル高い順
				list.Sort( ( a, b ) => b.inLevel - a.inLevel );
				break;

			case 4:
				list.Sort( ( a, b ) => a.inJobNo - b.inJobNo );
				break;

			default:
				break;
		}

		friendInfo = list.ToArray();
		LabelUpdate();
		CreateExec();
		UpdateBar();
	}

	public void SelectFriend(FriendInfo in_info)
	{
		selectFriend = in_info;
		m_receiverName = selectFriend.inCharaName;

		// This only enables sending; disabling it is left to MessageInputTask.
		if ( m_Input.text != string.Empty && m_Input.text != m_defaultMessage && m_receiverName != string.Empty ) 
		{
			m_text = m_Input.text;
			m_SpeechButonBack.color = Color.white;
			m_speechButtonCollider.enabled = true;
			m_sendOkFlag = true;
		}

		foreach( WisperFriendBar bar in m_barList )
		{
			bar.BackColorCheck( selectFriend.inCharaNo );
		}
	}

	/// <summary>
	/// Runs when the message input is submitted and turns the send button on or off from both
	/// conditions.
	/// </summary>
	private void MessageInputTask() {
		if (m_Input.text != string.Empty && m_receiverName != string.Empty && m_Input.text != m_defaultMessage) {
			m_text = m_Input.text;
			m_SpeechButonBack.color = Color.white;
			m_speechButtonCollider.enabled = true;
			m_sendOkFlag = true;
		} else {
			m_SpeechButonBack.color = Color.gray;
			m_speechButtonCollider.enabled = false;
			m_sendOkFlag = false;
		}
	}

	// メッセージの送信
	public IEnumerator MessageSpeech() {
		// 受け手の指定がなければ、もしくはめっせーじがなければ
		if (m_receiverName == string.Empty || !m_sendOkFlag)
		{
			// When either condition fails nothing happens and the window stays visible.
			yield break;
		}

		// The children are hidden before branching: a send destroys the window, otherwise they are
		// shown again after the dialog closes.
		WindowOnOff( false );
		// Online state comes from the last friend-list fetch and is not rechecked here.
		if (selectFriend.inLogined)
		{
			LastSendMessagePlayerNo = selectFriend.inCharaNo;

			// The character number is stored before sending so the next window preselects this
			// friend.
			m_message_sender.ChatMessageSend( LastSendMessagePlayerNo, m_text );

			Delete();
		} 
		else
		{

			friendNoExistDialog = GuildManager.CreateOkWindow(
				StringTable.GetStringTable( StringTable.TableData.FRIEND_CHAT_TITLE ),		// フレンドチャット
				string.Format(
					StringTable.GetStringTable( StringTable.TableData.FRIEND_OFFLINE_MESSAGE ),	// {0}さんは現在オフラインです
					selectFriend.inCharaName ) );

			// Unity's null check turns false once the dialog is destroyed, whether it is closed
			// from the dialog itself or by OnBackKey.
			while( friendNoExistDialog )
			{
				yield return null;
			}

			WindowOnOff( true );
		}
	}

	// ページの更新
	public void PageUpdate(int in_page) {
		// With a single page, the arrows and page input do nothing.
		if (pageMax <= 1) {
			return;
		}
		// Paging controls stay disabled while the bars are rebuilt.
		m_leftPageObj.GetComponent<Collider>().enabled = false;
		m_rightPageObj.GetComponent<Collider>().enabled = false;
		m_pageInput.GetComponent<Collider>().enabled = false;

		var tmp_page = in_page;	//更新用に取得しておく
	
		// Out-of-range pages wrap: page 0 goes to pageMax and pageMax+1 goes to 1, so the arrows
		// cycle.
		if (tmp_page < 1) {
			tmp_page = pageMax;
		} else if (tmp_page > pageMax) {
			tmp_page = 1;
		}
		numPage = tmp_page;
		LabelUpdate();

		if( m_springPos == null ) m_springPos = parentDraggablePanel.GetComponent<SpringPosition>();

		if (m_springPos != null)
		{
			// A running spring would keep moving the panel after the reset below, so it is stopped
			// first.
			m_springPos.enabled = false;
		}

		parentDraggablePanel.transform.localPosition = DefaultPanelPosition;
		parentDraggablePanel.panel.clipRange = DefaultPanelCliprange;

		CreateExec();
		m_leftPageObj.GetComponent<Collider>().enabled = true;
		m_rightPageObj.GetComponent<Collider>().enabled = true;
		m_pageInput.GetComponent<Collider>().enabled = true;
	}

	public void SubmitTask() {

		var tmp_page = 0;
		
		// Typed pages are clamped, not wrapped: entering 7 with three pages gives 3, and
		// non-numeric text gives 1.
		if (int.TryParse(m_pageInput.text, out tmp_page)) {
			if (tmp_page > pageMax) {
				tmp_page = pageMax;
			} else if (tmp_page < 1) {
				tmp_page = 1;
			}
			numPage = tmp_page;
			m_pageInput.text = numPage.ToString();
		} else {
			numPage = 1;
			m_pageInput.text = numPage.ToString();
		}

		PageUpdate(numPage);
	}

	public void WindowOnOff( bool in_switchFlag ) {
		// Only the children are toggled; the root stays active so coroutines on this component,
		// such as MessageSpeech, keep running.
		for (int i = 0; i < transform.childCount; i++) {
			var children = transform.GetChild(i).gameObject;

			CommonUtil.SetActiveRecursively( children, in_switchFlag );
		}
	}

	private void LabelUpdate()
	{
		// The page input is rewritten as well, so it stays in step after arrow paging.
		m_pageLabel.text = StringTable.GetStringTable( StringTable.TableData.FRIEND_PAGE ) + numPage + "/" + pageMax;
		m_pageInput.text = numPage.ToString();
	}

	//他のクラスからの呼び出しメソッド
	private IEnumerator OnClickTask ( GameObject component ) {
		//コンポーネントに結び付けられている名前
		string name = component.name;

		// Buttons are matched by GameObject name, so a renamed button falls to the default case
		// and does nothing.
		switch ( name ) { //名前で場合分け
			case "BackButton": Delete();					break;
			// The click coroutine waits for MessageSpeech, including while the offline dialog is
			// open.
			case "SpeechButton": yield return MessageSpeech();	break;
			case "LeftPageButton":
				PageUpdate(numPage -1);
				break;
			case "RightPageButton":
				PageUpdate(numPage +1);
				break;
			default :										break;
		}
	}

	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ) );
	}

	public override void OnChildSubmit( GameObject component )
	{
		if( component.name == "PageInput" )
		{
			//ページ切り替え完了
			SubmitTask();
		}
		else if( component.name == "MessageInput" )
		{
			// Inputモードを終了したので、メッセージを更新
			MessageInputTask();
		}
	}

	public override void OnBackKey()
	{
		// While the offline dialog is open, Back closes only the dialog, which lets MessageSpeech
		// show the window again.
		if( friendNoExistDialog )
		{
			GameObject.Destroy( friendNoExistDialog );
		}
		else
		{
			Delete();
		}
	}


	private void SetFocus()
	{
		//コンポーネントフォーカスあてる
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ONE_DIMENTIONAL_VERTICAL, gameObject);
	}

	/// <summary>
	/// This order is the vertical focus order: sort pulldown, friend bars, paging controls, message
	/// input, send button, close button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		//フォーカスを当てるゲームオブジェクトをリストに保存する
		List<GameObject> result = new List<GameObject>();

		//ソートプルダウン部分
		result.AddRange( m_SortPullDownButton.GetFocusObjList() );

		foreach ( WisperFriendBar bar  in m_barList )
		{
			result.Add(bar.gameObject);
		}

		result.Add(m_leftPageObj);
		result.Add(m_pageInput.gameObject);
		result.Add(m_rightPageObj);

		result.Add(m_Input.gameObject);
		result.Add(m_speechButtonCollider.gameObject);
		result.Add(CloseLabel.transform.parent.gameObject);

		return result;
	}
}
