using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows another player's profile and the actions you can take on them. A Create factory builds the
/// window and calls one SetInfo overload, which fills the labels, records the kind and requests the
/// server profile. SetWindow then chooses which buttons are visible and SetFocus builds the
/// key-focus list. Clicks arrive by child name through OnChildClick. An action either hides this
/// window behind a sub-dialog and restores it with SetWindow, or calls the result callback and
/// destroys the window.
/// </summary>
public class FriendProfileExec : UiPanelControl
{
	// 使用されるコンポーネント類
	// Left
	[SerializeField] private UILabel LeftTitleLabel	= null;
	/// <summary>
	/// These caption labels get fixed strings once in SetText, while the value labels below are
	/// filled per player.
	/// </summary>
	[SerializeField] private UILabel RightTitleLabel = null;
	[SerializeField] private UILabel NameTextLabel = null;
	[SerializeField] private UILabel IDTextLabel = null;
	[SerializeField] private UILabel LevelTextLabel = null;
	[SerializeField] private UILabel JobTextLabel = null;
	[SerializeField] private UILabel InspectionTextLabel = null;
	[SerializeField] private UILabel GuildTextLabel = null;
	[SerializeField] private UILabel MessageTextLabel = null;
	[SerializeField] private UILabel MyRoomButtonLabel = null;

	[SerializeField] private UILabel ApplyButtonLabel = null;
	[SerializeField] private UILabel RemoveButtonLabel = null;
	[SerializeField] private UILabel InviteButtonLabel = null;
	[SerializeField] private UILabel AchieveButtonLabel = null;
	[SerializeField] private UILabel LeagueResultButtonLabel = null;
	[SerializeField] private UILabel BackButtonLabel = null; 

	/// <summary>
	/// Value labels, filled by the SetInfo overloads from the friend entry, the nearby-character
	/// entry or the fetched profile, and by SetCharacterProfileCommonElements when the profile
	/// arrives.
	/// </summary>
	[SerializeField] private UILabel NameLabel	= null;
	[SerializeField] private UILabel IDLabel = null;
	[SerializeField] private UILabel LevelLabel = null;
	[SerializeField] private UILabel JobLabel = null;
	[SerializeField] private UILabel InspectionLabel = null;
	[SerializeField] private UILabel GuildLabel = null;
	[SerializeField] private UILabel MessageLabel = null;

	[SerializeField] private GameObject ApplyButtonObj = null;
	[SerializeField] private UISlicedSprite ApplyButtonBack = null;
	/// <summary>
	/// Gray tint that ChangeFriendApplyButtonActive puts on the Apply button background and label
	/// when the button is disabled; white restores it.
	/// </summary>
	readonly UnityEngine.Color32 OFF_BUTTON_COLOR = new UnityEngine.Color32( 121, 121, 121, 255 );
	[SerializeField] private GameObject InviteButtonObj = null;
	[SerializeField] private UISlicedSprite InviteButtonBack = null;
	[SerializeField] private GameObject RemoveButtonObj = null;
	[SerializeField] private GameObject AchieveButtonObj = null;
	[SerializeField] private UISprite MyRoomButtonSprite = null;
	[SerializeField] private GameObject LeagueResultButtonObj = null;	// リーグ成績参照ボタンオブジェクト

	/// <summary>
	/// constData key whose first value is a comma-separated list of field numbers where the my-room
	/// button stays hidden even in a town.
	/// </summary>
	protected static readonly string IgnoreLobbyFieldNoKey = "MyRoomIgnoreLobbyFieldNo";

	/// <summary>
	/// Chooses the button layout in SetWindow and the focus order in GetFocusObjList. It also
	/// decides what Apply does in ApplyExec: a party invite for FriendMenu, a friend request for
	/// every other kind.
	/// </summary>
	public enum FriendProfileKind
	{
		Search = 0,
		FriendMenu,	
		Ranking,
		StreetStall,
	}

	/// <summary>
	/// Filled by the GetCharacterProfileStart callback; the int-player-number path yields on that
	/// request before reading it.
	/// </summary>
	private GetCharacterProfileRespons.CharacterProfileInfo m_prof = null;

	private bool partyFlag	= false;
	/// <summary>
	/// Target player number, passed to every server call and sub-window opened from here.
	/// </summary>
	private int  m_playerNo	= 0;
	private string m_name	= string.Empty;
	/// <summary>
	/// Set only by the FriendInfo overload; ApplyExec reads inLogined from it on the FriendMenu
	/// path, which is the kind that overload's Create selects.
	/// </summary>
	private FriendInfo friendInfo;

	/// <summary>
	/// Called with Back when the user leaves, or with Close after a finished apply or removal; the
	/// window destroys itself right after each call.
	/// </summary>
	System.Action<FriendManager.Result> result	= null;
	private bool m_enableLeagueMode		= false;	// リーグモードON（true)/OFF(false)
	/// <summary>
	/// Set by setInfo from the friend listing; in the non-FriendMenu layouts the Apply button is
	/// hidden when the target is already a friend. The other overloads leave it false.
	/// </summary>
	private bool m_is_friend	= false;
	/// <summary>
	/// Computed once in Awake and decides whether the my-room button is visible; MyRoomButtonCheck
	/// separately decides whether it is clickable.
	/// </summary>
	private bool isMyRoomButtonShowMap;

	private FriendProfileExec.FriendProfileKind kind;

	private UIFocusableComponent m_FocusCom = null;

	// 初期化
	public static FriendProfileExec Create( System.Action<FriendManager.Result> res, FriendInfo in_friendInfo )
	{
		// FriendMenu kind: the party-invite Apply, the Achieve button, and later a login check
		// against the friend entry.
		FriendProfileExec ui = CommonApiBase.CreateUi( "UI Root (2D)", "ui/FriendWindow/FriendProfileWindow" ).GetComponent<FriendProfileExec>();
		ui.SetInfo( res, in_friendInfo, FriendProfileExec.FriendProfileKind.FriendMenu );

		return ui;
	}
	public static FriendProfileExec Create( System.Action<FriendManager.Result> res, NearCharacterInfoResponse.NearCharacterInfo char_info )
	{
		// Search kind, built from a nearby-character entry that already carries name, level and
		// job.
		FriendProfileExec ui = CommonApiBase.CreateUi( "UI Root (2D)", "ui/FriendWindow/FriendProfileWindow" ).GetComponent<FriendProfileExec>();
		ui.SetInfo( res, char_info, FriendProfileExec.FriendProfileKind.Search );

		return ui;
	}
	public static FriendProfileExec Create( System.Action<FriendManager.Result> res, int in_playerNo )
	{
		FriendProfileExec ui = CommonApiBase.CreateUi( "UI Root (2D)", "ui/FriendWindow/FriendProfileWindow" ).GetComponent<FriendProfileExec>();
		// Ranking kind, known only by player number; SetInfo starts the loading coroutine and
		// returns before the profile has arrived.
		ui.SetInfo( res, in_playerNo, FriendProfileExec.FriendProfileKind.Ranking );

		return ui;
	}

	//ストリートスタンド用
	public static IEnumerator Create(System.Action<FriendManager.Result> res, System.Action<FriendProfileExec> prof, int in_playerNo)
	{
		// The caller must run this as a coroutine: prof receives the window only after the profile
		// and the friend listing have loaded.
		FriendProfileExec ui = CommonApiBase.CreateUi( "UI Root (2D)", "ui/FriendWindow/FriendProfileWindow" ).GetComponent<FriendProfileExec>();
		yield return ui.SetInfo( res, in_playerNo, FriendProfileExec.FriendProfileKind.StreetStall);
		prof( ui );
	}


	// 初期化
	protected override void Awake()
	{
		// コンポーネントを全ての子オブジェクトに追加
		this.AddRedirectComponentToAllChild( gameObject );
		this.inputEvent += () => this.BackEvent();

		// Read once here; SetWindow uses the stored value every time it rebuilds the layout.
		m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();		// リーグモードON（true)/OFF(false)
		
		// A null or empty member array both count as not being in a party.
		if( PartyManager.inst.memberInfoS == null || PartyManager.inst.memberInfoS.Length <= 0 ) {
			partyFlag = false;		// パーティ状態
		} else {
			partyFlag = true;
		}

		// テキストの設定
		SetText();

		if( !m_enableLeagueMode ) {
			// リーグ成績参照ボタンはOFFにしておく
			CommonUtilBase.SetActiveRecursively( LeagueResultButtonObj, false );
		}

		// The my-room button starts gray and unclickable until MyRoomButtonCheck reports that the
		// target owns a room.
		ChangeMyRoomButtonColor( false );

		// Evaluated once at creation, so a field change while the window is open does not update
		// it.
		isMyRoomButtonShowMap = CheckMyRooomButtonShowMap();
	}

	// テキストの設定
	private void SetText()
	{
		LeftTitleLabel.text					= StringTable.GetStringTable( StringTable.TableData.PartyProfile_TitleLabel );
		RightTitleLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_PlayerProfileLabel );

		// 左の説明文
		NameTextLabel.text					= StringTable.GetStringTable( StringTable.TableData.PartyProfile_NameLabel );
		IDTextLabel.text					= StringTable.GetStringTable( StringTable.TableData.PartyProfile_NoLabel );
		JobTextLabel.text					= StringTable.GetStringTable( StringTable.TableData.Menu_Job );
		InspectionTextLabel.text			= StringTable.GetStringTable( StringTable.TableData.PartyProfile_Opc );
		GuildTextLabel.text					= StringTable.GetStringTable( StringTable.TableData.PartyProfile_Guild );		
		MessageTextLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_Comment );	

		ApplyButtonLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_ApplyLabel );
		RemoveButtonLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_RemoveLabel );
		InviteButtonLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_InviteLabel );
		AchieveButtonLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_AchieveLabel );
		BackButtonLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_BackLabel );
		MyRoomButtonLabel.text				= StringTable.GetStringTable( StringTable.TableData.PartyProfile_MyroomLabel );
		LeagueResultButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.LeagueResult_ResultButton );
	}

	// 指定したプレイヤーNoの情報を表示する
	public void SetInfo( System.Action<FriendManager.Result> res, NearCharacterInfoResponse.NearCharacterInfo char_info, FriendProfileKind in_kind )
	{
		result			= res;

		// Cleared so that no stale comment shows while the profile request is pending.
		MessageLabel.text = string.Empty;
	
		m_playerNo		= char_info.player_no;
		m_name			= char_info.name;
		kind			= in_kind;

		NameLabel.text		= m_name;
		// "{0:#,0}" groups thousands, for example 1234567 becomes "1,234,567", with the separator
		// taken from the current culture.
		IDLabel.text		= string.Format( "{0:#,0}", m_playerNo );
		LevelLabel.text		= char_info.level.ToString();
		JobLabel.text		= GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName( char_info.job_no );
		// Not awaited: guild, comment and inspection labels are filled later by the callback,
		// after SetWindow has already run.
		CommonApi.GetCharacterProfileStart(( GetCharacterProfileRespons.CharacterProfileInfo prof ) => { 
			m_prof = prof;
			SetCharacterProfileCommonElements( m_prof );
		} , m_playerNo );

		// The my-room check runs alongside the profile request and re-colors the button when it
		// answers.
		StartCoroutine( MyRoomButtonCheck( char_info.player_no ) );

		// m_is_friend is still false at this point, so the Search layout shows Apply.
		SetWindow();
		SetFocus();
	}
	
	public void SetInfo( System.Action<FriendManager.Result> res, FriendInfo in_friendInfo, FriendProfileKind in_kind )
	{
		result			= res;

		MessageLabel.text = string.Empty;

		friendInfo		= in_friendInfo;

		m_name			= friendInfo.inCharaName;
		m_playerNo		= friendInfo.inCharaNo;
		kind			= in_kind;

		NameLabel.text		= m_name;
		IDLabel.text		= string.Format( "{0:#,0}", m_playerNo );
		LevelLabel.text		= friendInfo.inLevel.ToString();
		// The friend entry stores the job number in another type, so it is cast to int for the job
		// table lookup.
		JobLabel.text		= GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName((int)friendInfo.inJobNo );
		CommonApi.GetCharacterProfileStart(( GetCharacterProfileRespons.CharacterProfileInfo prof ) => {
			m_prof = prof;
			SetCharacterProfileCommonElements( m_prof ); 
		} , m_playerNo );

		StartCoroutine( MyRoomButtonCheck( in_friendInfo.inCharaNo ) );

		SetWindow();
		SetFocus();
	}

	// マイルームボタンをマップ上に表示させるかどうかのチェック
	private bool CheckMyRooomButtonShowMap()
	{
		// 現在のフィールドNo取得
		FieldElement fe = GlobalResources.GLOBAL_RESOURCES.fieldData.find( NetManager.inst.channelFieldNo );
		// タウンエリア以外の場合
		if( FieldType.Town != fe.field_type ) {
			// Outside town fields the my-room button is never shown.
			return false;
		}

		// マップ上で無視するフィールドNoチェック
		ConstElement constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find( IgnoreLobbyFieldNoKey );
		// With no such const entry, no town field is excluded.
		if( null != constElem ) {
			int filedNo = 0;
			// Only the first value is read. For "101,,203" RemoveEmptyEntries yields "101" and
			// "203"; entries that do not parse as int are skipped.
			string[] noArr = constElem.value[ 0 ].Split( new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries );
			foreach( string no in noArr ) {
				if( int.TryParse( no, out filedNo ) ) {
					if( filedNo == fe.field_no  ) {
						return false;
					}
				}
			}
		}

		return true;
	}
	
	// 指定したプレイヤーNoの情報を表示する
	public Coroutine SetInfo( System.Action<FriendManager.Result> res, int in_playerNo, FriendProfileKind in_kind )
	{
		// Returns the Coroutine so a caller, like the street-stall Create, can yield until loading
		// is done.
		return StartCoroutine( setInfo( res, in_playerNo, in_kind ) );
	}
	
	public IEnumerator setInfo( System.Action<FriendManager.Result> res, int in_playerNo, FriendProfileKind in_kind )
	{
		// The connect dialog stays up through both requests and is removed near the end.
		CommonUtilBase.CreateConnectDialog();

		result = res;

		// Activates the window and its children before the first layout is applied.
		CommonUtilBase.SetActiveRecursively( gameObject, true );

		kind		= in_kind;
		// The first layout is applied with m_is_friend still false; it is redone once the friend
		// check has answered.
		SetWindow();
		m_playerNo	= in_playerNo;

		// Yielded on, unlike the other overloads, so the label code below can read m_prof for
		// name, level and job.
		yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof) => { 
			m_prof = prof;
			SetCharacterProfileCommonElements( m_prof );
		} , m_playerNo );

		// 相手がフレンドかどうか確認
		yield return CommonApi.ListingFriend((FriendInfo[] friend_infos) => {
			// FindIndex returns -1 when no entry matches, so >= 0 means the target is in the
			// friend list.
			m_is_friend = System.Array.FindIndex( friend_infos, (FriendInfo friend_info) => { return friend_info.inCharaNo == m_playerNo; } ) >= 0;
		}, false );

		// No name was passed in on this path, so both the label and m_name come from the profile.
		NameLabel.text		= m_name = m_prof.character_name;
		IDLabel.text		= string.Format( "{0:#,0}", m_playerNo );
		LevelLabel.text		= m_prof.level.ToString();
		JobLabel.text		= GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName( m_prof.job_no );

		// Second layout, now that m_is_friend decides whether Apply is shown.
		SetWindow();

		CommonUtilBase.DeleteConnectDialog();
		SetFocus();
	}

	private void SetCharacterProfileCommonElements( GetCharacterProfileRespons.CharacterProfileInfo profile )
	{
		GuildLabel.text		= profile.guild_name;
		// The comment goes through the NG-word filter first, then invalid characters are replaced
		// before display.
		MessageLabel.text	= CommonUtilBase.ReplaceInvalidChars( GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString( profile.message ) );
		
		// 検査指数記録の公開でパーティメンバーに公開する設定になっているか
		if( profile.release_enabled )
		{
			// Shown as a formatted amount only when the player has enabled release; otherwise the
			// closed text is shown.
			InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount( profile.inspection_index, false );
		} else {
			// 非公開の場合はstringtableの文言を表示する
			InspectionLabel.text = StringTable.GetStringTable( StringTable.TableData.PartyProfile_Opc_Close_Text );
		}
	}

	private void ChangeFriendApplyButtonActive( bool enable ) {
		// Disabling the collider stops clicks; the color change only marks the state visually.
		ApplyButtonObj.GetComponent< UnityEngine.Collider >().enabled = enable;
		if( enable ) {
			ApplyButtonBack.color = Color.white;
			ApplyButtonLabel.color = Color.white;
		} else {
			ApplyButtonBack.color = OFF_BUTTON_COLOR;
			ApplyButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	// ボタンの表示非表示
	public void SetWindow()
	{
		// FriendMenu layout: Apply means party invite, Invite is hidden and Achieve is shown.
		// RemoveButtonObj is not touched here, so it keeps whatever state it already has.
		if( kind == FriendProfileKind.FriendMenu )
		{
			ChangeFriendApplyButtonActive( partyFlag );
			ApplyButtonLabel.text			= StringTable.GetStringTable( StringTable.TableData.PartyProfile_ApplyLabel );

			CommonUtilBase.SetActiveRecursively( InviteButtonObj, false );
			CommonUtilBase.SetActiveRecursively( AchieveButtonObj, true );

			if( true == m_enableLeagueMode )
			{
				// リーグが開催されているときだけ表示
				LeagueResultButtonObj.SetActive( true );
				// Keeps x and moves the league button to y 10 here, against y -90 in the
				// Search/Ranking layout.
				LeagueResultButtonObj.transform.localPosition = new Vector3( LeagueResultButtonObj.transform.localPosition.x, 10f, 0f );
			}
			else
			{
				LeagueResultButtonObj.SetActive( false );
			}

			MyRoomButtonSprite.transform.parent.gameObject.SetActive( isMyRoomButtonShowMap );
		}
		else if( kind == FriendProfileKind.StreetStall)
		{
			// StreetStall hides every action except Apply, which it also hides for existing
			// friends, and leaves Back as the main exit.
			ApplyButtonLabel.text			= StringTable.GetStringTable( StringTable.TableData.PartyProfile_NewInvitedLabel );
			ApplyButtonObj.SetActive(!m_is_friend);
			InviteButtonObj.SetActive( false );
			AchieveButtonObj.SetActive( false );
			RemoveButtonObj.SetActive( false );
			LeagueResultButtonObj.SetActive( false );
			MyRoomButtonSprite.transform.parent.gameObject.SetActive( false );
		}
		else
		{
			// Search and Ranking layout: Apply sends a friend request and is hidden for existing
			// friends.
			ApplyButtonLabel.text			= StringTable.GetStringTable( StringTable.TableData.PartyProfile_NewInvitedLabel );
			ApplyButtonObj.SetActive(!m_is_friend);
			CommonUtilBase.SetActiveRecursively( InviteButtonObj, false );
			CommonUtilBase.SetActiveRecursively( RemoveButtonObj, false );
			CommonUtilBase.SetActiveRecursively( AchieveButtonObj, false );

			if( true == m_enableLeagueMode )
			{
				CommonUtilBase.SetActiveRecursively( LeagueResultButtonObj, true );

				// リーグが開催されているときはボタンの位置を下に
				LeagueResultButtonObj.transform.localPosition = new Vector3( LeagueResultButtonObj.transform.localPosition.x, -90f, 0f );
			}
			else
			{
				CommonUtilBase.SetActiveRecursively( LeagueResultButtonObj, false );
			}

			MyRoomButtonSprite.transform.parent.gameObject.SetActive( isMyRoomButtonShowMap );
		}
		// Runs last in every branch, so whether the Apply button is clickable finally depends on
		// the current server group being a WvW group or not.
		ChangeFriendApplyButtonActive( !GameConstants.IsWvWServer( ServerInfo.currentServerInfo.serverGroupNo ) );
	}

	IEnumerator ApplyExec()
	{
		// Outside FriendMenu, Apply opens a message input. A confirmed message is cleaned and sent
		// as a friend request, then the window closes with Close; cancel restores the window.
		if( kind != FriendProfileKind.FriendMenu ) {
			CommonUtilBase.SetActiveRecursively( gameObject, false );
			FriendInputExec.Create( ( bool res, string message ) => {
				if( res ) {
					string safeText = CommonUtilBase.ReplaceInvalidChars( message );
					FriendManager.m_inst.FriendApplyTask( m_playerNo, m_name, safeText, () => {
						result( FriendManager.Result.Close );
						Object.DestroyImmediate( gameObject );
					} );
				}
				else {
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					SetWindow();
				}
			}, StringTable.GetStringTable( StringTable.TableData.PartyProfile_NewInvitedLabel ), string.Format( StringTable.GetStringTable( StringTable.TableData.FriendProfile_Apply_Mess1 ), m_name ), StringTable.GetStringTable( StringTable.TableData.FriendMenu_Apply_Next_Mess1 ) + ":", StringTable.GetStringTable( StringTable.TableData.FriendMenu_Apply_Next_Mess2 ) );
			yield break;
		}


		// A null member array or a full party (length at or above PARTY_MEMBER_MAX) only shows a
		// notice and returns to the profile.
		if( PartyManager.inst.memberInfoS == null || PartyManager.inst.memberInfoS.Length >= PartyManager.PARTY_MEMBER_MAX ) {
			CommonUtilBase.SetActiveRecursively( gameObject, false );
			OkWindowExec.Create( ( bool res ) => {
				CommonUtilBase.SetActiveRecursively( gameObject, true );
				SetWindow();
			}, StringTable.GetStringTable( StringTable.TableData.CommitButton ), StringTable.GetStringTable( StringTable.TableData.FriendMenu_Massage_20 ) );
			yield break;
		}

		// The online flag comes from the friend entry the window was opened with, which
		// PartyApplyExec may check again.
		if( friendInfo.inLogined ) {
			CommonUtilBase.SetActiveRecursively( gameObject, false );
			FriendInputExec.Create( ( bool res, string message ) => {
				if( res ) {
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					// The GameObject must be active for StartCoroutine to run, so it is
					// reactivated with its children hidden while the invite is sent.
					CommonUtilBase.SetChildActiveRecursively( gameObject, false );
					StartCoroutine( PartyApplyExec( message ) );
				}
				else {
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					SetWindow();
				}
			}, StringTable.GetStringTable( StringTable.TableData.CommitButton ), string.Format( StringTable.GetStringTable( StringTable.TableData.FriendMenu_Invite_Mess_1 ), m_name ), StringTable.GetStringTable( StringTable.TableData.FriendMenu_Apply_Next_Mess1 ) + ":", StringTable.GetStringTable( StringTable.TableData.FriendMenu_Invite_Mess_3 ) );
			yield break;
		}
		else {
			// An offline target gets a notice naming them, and the profile is then restored.
			CommonUtilBase.SetActiveRecursively( gameObject, false );
			OkWindowExec.Create( ( bool res ) => {
				CommonUtilBase.SetActiveRecursively( gameObject, true );
				SetWindow();
			}, StringTable.GetStringTable( StringTable.TableData.CommitButton ), string.Format( StringTable.GetStringTable( StringTable.TableData.FriendProfile_Apply_Mess2 ), friendInfo.inCharaName ) );
			yield break;
		}
	}

	IEnumerator PartyApplyExec( string message )
	{
		// Friend data counts as fresh for 180 seconds after infoGetTime. Fetched 100 s ago, the
		// invite goes straight out; fetched 200 s ago, the friend list is listed again and the
		// login state rechecked.
		if( System.DateTime.Now - FriendManager.m_inst.infoGetTime < System.TimeSpan.FromSeconds( 180.0 ) ) { 
			FriendManager.m_inst.PartyApplyTask( m_playerNo, m_name, message, () => {
				result( FriendManager.Result.Close );
				Object.DestroyImmediate( gameObject );
			});
		}
		else {
		FriendInfo[] friendInfos = new FriendInfo[ 0 ];
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.ListingFriend( (FriendInfo[] in_info) => friendInfos = in_info, true );
		// Nullable because FriendInfo is a struct; it stays null when the target is no longer in
		// the list.
		FriendInfo? info = null;
		foreach( FriendInfo friendInfo in friendInfos ) { 
			if( friendInfo.inCharaNo == m_playerNo ) { 
				info = friendInfo;
				break;
			}
		}

			CommonUtilBase.DeleteConnectDialog();
			// A target missing from the list or offline gets a notice, and the window then closes
			// with Close instead of returning to the profile.
			if( info == null || info.Value.inLogined == false ) {
			OkWindowExec.Create( ( bool res ) => {
				result( FriendManager.Result.Close );
				Object.DestroyImmediate( gameObject );
			}, StringTable.GetStringTable( StringTable.TableData.CommitButton ), string.Format( StringTable.GetStringTable( StringTable.TableData.FriendProfile_Apply_Mess2 ), m_name ) );
			}
			else {
				FriendManager.m_inst.PartyApplyTask( m_playerNo, m_name, message, () => {
					result( FriendManager.Result.Close );
					Object.DestroyImmediate( gameObject );
				} );
			}
		}

	}

	IEnumerator FriendRemoveExec()
	{
		CommonUtilBase.CreateConnectDialog();

		// Starts as FAIL, so the failure message is shown unless the callback reports OK.
		ServerApiResult res = ServerApiResult.FAIL;
		yield return CommonApi.DelFriend( ( ServerApiResult apiResult ) => {
			res = apiResult;
		}, m_playerNo );
		
		string title	= string.Empty;
		string text		= string.Empty;

		if( res == ServerApiResult.OK )
		{
			title	= StringTable.GetStringTable( StringTable.TableData.FriendMenu_FriendRemove );
			text	= string.Format( StringTable.GetStringTable( StringTable.TableData.FriendMenu_FrinedRemove_Mess01 ), m_name );

			// フレンドデータから削除
			GameSystem.inst.friendDatas.DeleteFriend( m_playerNo );
		}
		else
		{
			title	= StringTable.GetStringTable( StringTable.TableData.FriendMenu_FriendRemoveFailer );
			text	= StringTable.GetStringTable( StringTable.TableData.FriendMenu_FriendRemoveFailer_Mess );
		}

		CommonUtilBase.DeleteConnectDialog();

		// Both outcomes end in an OK window that closes the profile with Close.
		CommonUtilBase.SetActiveRecursively( gameObject, false );
		OkWindowExec.Create( ( bool res1 ) => {
			result( FriendManager.Result.Close );
			Object.DestroyImmediate( gameObject );
		}, title, text );
	}

	public override void OnChildClick( GameObject component )
	{
		// Runs as a coroutine so a case can wait on a dialog or server call.
		StartCoroutine( OnClickTask( component ) );
	}

	IEnumerator OnClickTask( GameObject component )
	{
		// Dispatches on the GameObject name, so these strings must match the prefab's child names.
		switch( component.name )
		{
			// Backボタンを押した
			case "BackButton":
				{
					result( FriendManager.Result.Back );
					Object.DestroyImmediate( gameObject );
				}
				break;

			// 申請
			case "ApplyButton":
				{
					yield return ApplyExec();
				}
				break;

			// ギルド加入
			case "GuildInviteButton":
				{
					break;
				}

			// フレンド削除ボタンを押した
			case "RemoveButton":
				{
					CommonUtilBase.SetActiveRecursively( gameObject, false );
					YesNoExec.Create(( bool res ) => {
						if( res ) {
							CommonUtilBase.SetActiveRecursively( gameObject, true );
							// Kept active with hidden children so FriendRemoveExec can run as a
							// coroutine on this object.
							CommonUtilBase.SetChildActiveRecursively( gameObject, false );
							StartCoroutine( FriendRemoveExec() );
						}
						else {
							CommonUtilBase.SetActiveRecursively( gameObject, true );
							SetWindow();
						}
					}, StringTable.GetStringTable( StringTable.TableData.FriendMenu_FriendRemove ), string.Format( StringTable.GetStringTable( StringTable.TableData.FriendMenu_FriendRemove_Mess01 ), m_name ) );
				}
				break;
			
			// 実績を見るボタンを押した
			case "AchieveButton":
				{
					CommonUtilBase.SetActiveRecursively( gameObject, false );
					AchievementOpcCategoryMenu.Create((bool res) => {
						CommonUtilBase.SetActiveRecursively( gameObject, true );
						SetWindow();
					}, m_playerNo);
				}
				break;

			case "MyRoomButton":
				{
					{
						bool isEnter = false;
						// The callback only records the answer; the loop below waits for it.
						YesNoExec ynw = YesNoExec.Create(( bool res ) => {
							isEnter = res;
						}, StringTable.GetStringTable( StringTable.TableData.PartyProfile_MyroomLabel ), StringTable.GetStringTable( StringTable.TableData.FriendMenu_MyRoomEnter ) );
						// Unity's bool conversion turns false once the dialog object is destroyed,
						// so this polls each frame until the dialog closes.
						while( ynw ) {
							yield return null;
						}

						if( isEnter ) {
							// Room info is loaded first; its callback then moves the map into the
							// target's room.
							yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo( 
																		() => {	
																			CommonApi.MapChangeCharactorRoom( m_playerNo );
																		}, m_playerNo, false );
						}
					}
				}
				break;

			// リーグ戦成績参照ボタンを押した
			case "LeagueResultButton":
				{
					CommonUtilBase.SetActiveRecursively( gameObject, false );

					// The league result window restores this window and its layout when it closes.
					LeagueResultWindow.Create( () => {
						CommonUtilBase.SetActiveRecursively( gameObject, true );
						SetWindow();
					}
					, m_playerNo, m_name );
				}
				break;
			
			// 名前変更履歴ボタン
			case "NameChangeHistoryButton":
				{
					CommonUtilBase.SetActiveRecursively( gameObject, false );
					// Opened by button name; the history task gets the player number and restores
					// this window on return.
					NameChangeHistory.StartTask( () => {
						CommonUtilBase.SetActiveRecursively( gameObject, true );
						SetWindow();
					}, m_playerNo );
				}
				break;
		}
	}

	// マイルーム持ち チェック
	private void ChangeMyRoomButtonColor( bool flag )
	{
		// True gives the normal label, white colors and an enabled collider on the button object;
		// false gives the "none" label, gray and no clicks.
		if( flag ) {
			MyRoomButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.PartyProfile_MyroomLabel );
			MyRoomButtonLabel.color = Color.white;
			MyRoomButtonSprite.color = Color.white;
			MyRoomButtonSprite.transform.parent.GetComponent< Collider >().enabled = true;
		}
		else {
			MyRoomButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.PartyProfile_MyroomLabel_none );
			MyRoomButtonLabel.color = Color.gray;
			MyRoomButtonSprite.color = Color.gray;
			MyRoomButtonSprite.transform.parent.GetComponent< Collider >().enabled = false;
		}
	}

	// マイルームチェック
	private IEnumerator MyRoomButtonCheck( int playerNo )
	{
		// The connect counter is raised before the request and lowered inside the callback.
		ConnectCounter.GetInstance().PlusCount();
		yield return CommonApi.GetMyRoomBaseInfo( ( ServerApiResult result, MyRoomBaseInfo my_room_base_info ) => { 
			ConnectCounter.GetInstance().MinusCount();
			// The lambda's result parameter is the server status, not the window's callback field.
			// A Capacity of 0 leaves the button gray; 1 or more enables it.
			ChangeMyRoomButtonColor( ( 0 < my_room_base_info.Capacity ) );
		}, playerNo );

		yield break;
	}

	// Androidのキーが押されたら終了
	public override void OnBackKey()
	{
		// The hardware back key behaves like BackButton.
		result( FriendManager.Result.Back );
		Object.DestroyImmediate( gameObject );
	}

	//FocusableComponentによるfocusセット
	private void SetFocus(){
		// SPREAD_LIST navigation over the ordered list from GetFocusObjList; hidden buttons are
		// included as well.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.SPREAD_LIST, gameObject);
		m_FocusCom.onCancelKeyAction = ()=>{
			// The cancel key moves focus to the Back button (the label's parent) instead of
			// closing the window.
			m_FocusCom.SelectObject(BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	//FocusableComponent用オブジェクトリスト取得
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add (ApplyButtonObj);
		list.Add (RemoveButtonObj);

		// In FriendMenu the league button comes before Achieve, otherwise after it, matching
		// SetWindow, which puts that button at y 10 in FriendMenu and at -90 in other layouts.
		if( kind == FriendProfileKind.FriendMenu )
		{
			list.Add (LeagueResultButtonObj);
			list.Add (AchieveButtonObj);
		}
		else
		{
			list.Add (AchieveButtonObj);
			list.Add (LeagueResultButtonObj);
		}
		
		list.Add (MyRoomButtonLabel.transform.parent.gameObject);
		list.Add (BackButtonLabel.transform.parent.gameObject);

		return list;
	}
}
