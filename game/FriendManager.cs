/*
 * Keeps the player's pending incoming party, friend and guild applications and runs outgoing
 * friend and party requests. The instance is published in m_inst and kept across scene loads.
 * Awake builds ApplyList with one list per ApplyKind, indexed by the enum's value. Start
 * subscribes to server pushes that feed ApplyListAdd, which stores an application, raises the menu
 * icon, and either adds a bar to an open ApplyCheckExec or queues a notice. Outgoing requests run
 * as coroutines that show an OK window, await the server, then report through chat or a new
 * window, with ApplySendPlayer holding players whose friend request is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendManager : MonoBehaviour
{
	/// <summary>
	/// One pending application. The guild constructor sets only name and newOld, so playerNo and
	/// party_no stay 0 and message stays null.
	/// </summary>
	public class ApplyInfo
	{
		public int playerNo;
		public string name;
		public string message;
		public NewOld newOld;
		public bool guildMasterTrust;
		public long party_no;

		public enum NewOld
		{
			New,
			Old
		}

		public ApplyInfo( int in_playerNo , string in_name , string in_message , NewOld in_newOld )
		{
			this.playerNo = in_playerNo;
			this.name = in_name;
			this.message = in_message;
			this.newOld = in_newOld;
			this.guildMasterTrust = false;
			this.party_no = 0;
		}

		public ApplyInfo( int in_playerNo , string in_name , string in_message , NewOld in_newOld ,long party_no)
		{
			this.playerNo = in_playerNo;
			this.name = in_name;
			this.message = in_message;
			this.newOld = in_newOld;
			this.guildMasterTrust = false;
			this.party_no = party_no;
		}



		public ApplyInfo( string in_name , NewOld in_newOld )
		{
			this.name = in_name;
			this.newOld = in_newOld;
			this.guildMasterTrust = false;
		}
	}

	public enum ApplyKind
	{
		Party,
		Friend,
		Guild,
		Max
	}

	/// <summary>
	/// Indexed by (int)ApplyKind: 0 is Party, 1 is Friend and 2 is Guild. Max is only the count.
	/// </summary>
	List< List< ApplyInfo > > ApplyList;
	/// <summary>
	/// Player numbers with a friend request still awaiting a server answer, used to refuse a second
	/// request to the same player.
	/// </summary>
	public List< int > ApplySendPlayer;

	public FriendMenuExec friendMenu;

	/// <summary>
	/// Default cap. Awake replaces it with the first value of the friend-max constant when that
	/// entry exists.
	/// </summary>
	public static int FRIEND_MEMBER_MAX = 100;

	public bool windowOpenFlag = false;
	public static FriendManager m_inst;
	public DateTime infoGetTime = DateTime.FromFileTime (0);

	public enum Result
	{
		Close = 0,
		Update,
		Back,
	}

	/// <summary>
	/// True while a guild master transfer entry sits in the guild list; it keeps
	/// ApplyListAddGuildMaster from adding a second one.
	/// </summary>
	bool m_guild_master_trust = false;
	public List< ApplyInfo > GetApplyList( ApplyKind kind )
	{
		return ApplyList[ (int)kind ];
	}

	/// <summary>
	/// Rebuilds the guild list keeping only master transfer entries, so ordinary guild applications
	/// are dropped while a pending transfer survives.
	/// </summary>
	public void GuildApplyInfoClear(){
		List< ApplyInfo > applyInfoList = ApplyList[(int)ApplyKind.Guild];
		List<ApplyInfo> list = new List<ApplyInfo> ();
		foreach (var i in applyInfoList) {
			if (i.guildMasterTrust) {
				list.Add (i);
			}
		}
		ApplyList [(int)ApplyKind.Guild] = list;
	}

	public bool isGuildMasterTrustApply(){

		List<ApplyInfo> applyInfoList = ApplyList [(int)FriendManager.ApplyKind.Guild];
		// Find returns null when no entry matches, which maps to false.
		ApplyInfo guildMasterTrustApply = applyInfoList.Find (
				(apply) => {
					return apply.guildMasterTrust;
				}
		);

		if (guildMasterTrustApply == null) {
			return false;
		} else {
			return true;
		}
	}

	void Awake(){
		m_inst = this;
		DontDestroyOnLoad (gameObject);
		// Must run before any other member touches ApplyList; GetApplyList and the Add methods
		// index it without checks.
		ApplyList = new List<List<ApplyInfo>> ();
		for( int i = 0 ; i < (int)ApplyKind.Max ; i++ )
		{
			ApplyList.Add( new List<ApplyInfo>() );
		}
		ApplySendPlayer = new List<int> ();

		// 最大フレンド所持数
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.FRIEND_MAX_MEMBER_CONST_NAME);
		if (constElement != null) {
			// int.Parse throws if the stored value is not an integer, and Awake stops at that
			// point.
			FRIEND_MEMBER_MAX = int.Parse(constElement.value[0]);
		}
	}

	// Use this for initialization
	void Start ()
	{
		// 個人勧誘フレンド申請受信
		CommonApi.ObserveFriendPromptStart(
			(res) =>{
				ApplyListAdd( res.charactor_no, res.charactor_name, res.message , ApplyKind.Friend ,0);
			}
		);

		// 個人勧誘インパーティー申請受信
		CommonApi.ObservePartyInvitePromptStart(
			(res) =>{
				ApplyListAdd( res.charactor_no, res.charactor_name, res.message , ApplyKind.Party , res.party_no);
			}
		);

	}

	void Update()
	{
		// While the friend menu is open, a logout closes it and restores the main UI.
		if (windowOpenFlag == true) {
			if (NetManager.inst.isLogin == false) {
				AllDelete ();
			}
		}
	}

	public void ApplyListCountCheck()
	{
		// The icon is removed only when all three lists are empty; the Add methods raise it again.
		if( ApplyList[ 0 ].Count <= 0 && ApplyList[ 1 ].Count <= 0 && ApplyList[ 2 ].Count <= 0 )
		{
			MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Apply );
		}
	}
	/// <summary>
	/// 全削除
	/// </summary>
	public void AllDelete()
	{
		UIManager.MainUIVisible =true;

		if( friendMenu != null )
		{
			Destroy( friendMenu.gameObject );
			friendMenu = null;
		}

		windowOpenFlag = false;
	}

	public bool GuildChangeMasterForceNoAnswer()
	{
		// With a transfer pending, this answers the server with 0 without waiting for its reply,
		// drops the entry and refreshes the icon. It returns false when there was nothing to
		// answer.
		if (m_guild_master_trust) {
			CommonApi.GuildChangeMasterAns (
				(res) => {
				}	//ギルドマスター移譲拒否
				, 0);
			ApplyListRemoveGuildMaster ();		//リストからギルドマスター申請を削除

			ApplyListCountCheck ();
			return true;
		} else {
			return false;
		}
	}

	public void ApplyListRemoveGuildMaster()
	{
		m_guild_master_trust = false;
		List< ApplyInfo > applyInfoList = ApplyList[ (int)ApplyKind.Guild ];

		// GuildMasterTrustを持つの要素を削除
		ApplyInfo guildMasterTrustApply = applyInfoList.Find (
				(apply) => {
					return apply.guildMasterTrust;
				}
		);
		// If no entry matches, Find yields null and Remove finds nothing to remove, so the list
		// stays unchanged.
		applyInfoList.Remove (guildMasterTrustApply);
	}

	public void ApplyListReset()
	{
		m_guild_master_trust = false;
		for( int kind = 0 ; kind < (int)ApplyKind.Max ; kind++ )
		{
			ApplyList[ kind ].Clear();
		}

		// Clearing ApplySendPlayer can also make an in-flight friendApplyTask skip its result
		// handling, since that step requires a non-empty list.
		if( ApplySendPlayer.Count > 0 )
		{
			ApplySendPlayer.Clear();
		}
	}

	public void Create()
	{
		// Create and AllDelete work as a pair: this opens the menu and hides the main UI, and
		// AllDelete destroys the menu and shows the main UI again.
		friendMenu = FriendMenuExec.Create();

		// メインUI非表示
		UIManager.MainUIVisible = false;
		windowOpenFlag = true;
	}

	/// <summary>
	/// アイコンから申請を追加
	/// </summary>
	void ApplyListAdd( int in_playerNo , string in_name , string in_message , ApplyKind in_applyKind , long party_no )
	{
		ApplyInfo addInfo = new ApplyInfo( in_playerNo , in_name , in_message , ApplyInfo.NewOld.New , party_no );
		string str = string.Empty;

		// Only Party and Friend have cases here. Any other kind would be stored with an empty
		// notice text.
		switch( in_applyKind )
		{
		case ApplyKind.Party:
			// Party and friend lists hold at most 10 entries. An eleventh application, or a friend
			// application from a blacklisted player, is declined on the server right away and
			// never stored.
			if( 10 <= ApplyList [(int)in_applyKind].Count) {
				CommonApi.AnswerPartyInviteStart (
					obj => {
					}	// パーティー勧誘 返信
					, in_playerNo, false
				);
				return;
			}
			str = StringTable.GetStringTable(StringTable.TableData.NEWS_APPLY_PARTY_OR_FRIEND) + "\n" + StringTable.GetStringTable( StringTable.TableData.NUMBER_INFO);
			break;
		case ApplyKind.Friend:
			if (10 <= ApplyList[(int)in_applyKind].Count || BlackListManager.Contains(in_playerNo)) {
				CommonApi.AnswerApplicationFriend (
					obj => {
					}	// フレンド申請返信
					, in_playerNo, false
				);
				return;
			}
			str = StringTable.GetStringTable(StringTable.TableData.NEWS_APPLY_FRIEND) + "\n" + StringTable.GetStringTable( StringTable.TableData.NUMBER_INFO);
			break;
		}
		ApplyList[ (int)in_applyKind ].Add( addInfo );

		MenuIconExec.AddIcon( MenuIconDatas.IconKind.Apply );

		// The kind is cast to BarKind by numeric value. An open check window gets a bar; otherwise
		// a notice is queued.
		if( ApplyCheckExec.inst != null )
		{
			ApplyCheckExec.inst.AddBar( addInfo , (ApplyCheckExec.BarKind)in_applyKind );
		}
		else
		{
			TweenMessageManager.Instance.AddMessageQueue (new ApplyMessage.Info (str, ApplyMessage.TYPE.APPLY));
		}
	}

	/// <summary>
	/// Guild applications carry only a name and have no size limit. A notice is queued only when
	/// the check window is closed, and no bar is added to an open one.
	/// </summary>
	public void ApplyListAdd( string in_name )
	{
		ApplyInfo addInfo = new ApplyInfo( in_name , ApplyInfo.NewOld.New );

		ApplyList[ (int)ApplyKind.Guild ].Add( addInfo );

		MenuIconExec.AddIcon( MenuIconDatas.IconKind.Apply );

		if( ApplyCheckExec.inst == null )
		{
			string str = StringTable.GetStringTable(StringTable.TableData.NEWS_APPLY_GUILD) + "\n" + StringTable.GetStringTable( StringTable.TableData.NUMBER_INFO );
			TweenMessageManager.Instance.AddMessageQueue (new ApplyMessage.Info (str, ApplyMessage.TYPE.APPLY));
		}
	}

	public void ApplyListAddGuildMaster(string in_name){
		if (m_guild_master_trust) {
			return;
		}
		m_guild_master_trust = true;
		ApplyInfo addInfo = new ApplyInfo( in_name , ApplyInfo.NewOld.New );
		addInfo.guildMasterTrust = true;
		ApplyList[ (int)ApplyKind.Guild ].Add( addInfo );

		MenuIconExec.AddIcon( MenuIconDatas.IconKind.Apply );

		if( ApplyCheckExec.inst == null )
		{
			string str = StringTable.GetStringTable(StringTable.TableData.NUMBER_TRANSGUILDMASTER) + "\n" + StringTable.GetStringTable( StringTable.TableData.NUMBER_INFO );
			TweenMessageManager.Instance.AddMessageQueue (new ApplyMessage.Info (str, ApplyMessage.TYPE.APPLY));
		}
	}

	public Coroutine FriendApplyTask( int in_playerNo , string in_name , string in_message , System.Action act = null )
	{
		return StartCoroutine( friendApplyTask( in_playerNo , in_name , in_message , act ) );
	}

	public IEnumerator friendApplyTask( int in_playerNo , string in_name , string in_message , System.Action act )
	{
		// The logged-in player number is captured before any wait, so a change of player during
		// the request can be detected afterwards.
		int loginNo = PlayerController.inst.fieldPlayer.playerNo;
		int friendNum = 0;
		// メニューを開いていたときのみ、FriendListを直接参照する
		if (friendMenu == null) {
			// With the menu closed, the friend count comes from a server listing; with it open,
			// friendMenu.FriendNum is used instead.
			yield return CommonApi.ListingFriend( (in_info) =>{
				friendNum = in_info.Length;
			}, false);
		}
		// OkWindowで表示するメッセージ決め
		OkWindowExec okWindow = OkWindowExec.Create( (res) => {
			if(act!=null) act();
		} );
		// Checks run in this order: blacklisted, friend list full (for example 100 of 100),
		// request already in flight. The first one that applies sets the window text and ends the
		// task.
		if (BlackListManager.Contains(in_playerNo)) {
			okWindow.SetLabel (StringTable.GetStringTable(StringTable.TableData.ERROR_MASSAGE_011), StringTable.GetStringTable(StringTable.TableData.NEWS_EXSISTENCE));
			yield break;
		}
		else if( friendMenu != null && friendMenu.FriendNum >= FRIEND_MEMBER_MAX )
		{
			okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.NUMBER_TOMANY ) , StringTable.GetStringTable( StringTable.TableData.NUMBER_FRIENDERROR_1 ) );
			yield break;
		}
		else if (friendMenu == null && friendNum >= FRIEND_MEMBER_MAX )
		{
			okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.NUMBER_TOMANY ) , StringTable.GetStringTable( StringTable.TableData.NUMBER_FRIENDERROR_1 ) );
			yield break;
		}
		for( int i = 0 ; i < ApplySendPlayer.Count ; i++ )
		{
			if( in_playerNo == ApplySendPlayer[ i ] )
			{
				okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.NUMBER_TOMANY ) , StringTable.GetStringTable( StringTable.TableData.NEWS_ALREADY_APPLIED ) );
				yield break;
			}
		}

		ServerApiResult result = (ServerApiResult)0;
		bool resultFlag = false;
		okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.NUMBER_TOMANY ) , StringTable.GetStringTable( StringTable.TableData.NUMBER_SENDING ) + "\n" + StringTable.GetStringTable( StringTable.TableData.NUMBER_NOTOFF ) );
		// The player is registered before the request, so a repeat call during the wait hits the
		// duplicate check. It is removed at the end of the task.
		ApplySendPlayer.Add( in_playerNo );
		yield return CommonApi.AskApplicationFriend(
			(res,flag)=>{
				result = res;
				resultFlag = flag;
			}, in_playerNo, in_message
		);


		// Results are handled only if the same player is still logged in and ApplySendPlayer was
		// not cleared in the meantime. Otherwise the sending window is destroyed without any
		// message.
		if( loginNo == PlayerController.inst.fieldPlayer.playerNo && ApplySendPlayer.Count > 0 )
		{
			// The server result and the answer flag together pick the outcome. OK with true adds
			// the friend, and OK with false reports a refusal. Friend_NG opens an already-applied
			// window, and any other result opens a failure window naming the player.
			if( result == ServerApiResult.OK && resultFlag == true )
			{
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.NEWS_ADD_FRIEND) , in_name ));
				GameSystem.inst.friendDatas.AddFriend( in_playerNo );
			}
			else if(result == ServerApiResult.OK && resultFlag == false )
			{
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.NEWS_CANCEL_FRIEND) , in_name ));
			}
			else if( result == ServerApiResult.Friend_NG )
			{
				GameObject newUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
				OkWindowExec windowCtrl = newUi.GetComponent<OkWindowExec>();
				windowCtrl.SetLabel( StringTable.GetStringTable( StringTable.TableData.ERROR_MASSAGE_011 ) , StringTable.GetStringTable( StringTable.TableData.NEWS_ALREADY_APPLIED ) );
			}
			else
			{
				GameObject newUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
				OkWindowExec windowCtrl = newUi.GetComponent<OkWindowExec>();
				windowCtrl.SetLabel( StringTable.GetStringTable( StringTable.TableData.ERROR_MASSAGE_011 ) , string.Format( StringTable.GetStringTable( StringTable.TableData.NEWS_FRIEND_FAILED ) , in_name ) );
			}
		}
		else
		{
			if( okWindow != null )
			{
				DestroyImmediate( okWindow.gameObject );
			}
		}

		ApplySendPlayer.Remove( in_playerNo );
	}

	public Coroutine FriendResult( ServerApiResult in_result, bool in_userResult, int in_playerNo )
	{
		return StartCoroutine( friendResult( in_result , in_userResult , in_playerNo) );
	}

	GetCharacterProfileRespons.CharacterProfileInfo prof;
	/// <summary>
	/// Reports the answer to a friend request by player number. The profile is fetched first
	/// because only it supplies the name used in the messages, and it is kept in the prof field.
	/// </summary>
	IEnumerator friendResult( ServerApiResult in_result, bool in_userResult, int in_playerNo )
	{

		yield return CommonApi.GetCharacterProfileStart ( (in_prof) => {
					prof = in_prof;
			}, in_playerNo
		);

		// Uses the same result mapping as friendApplyTask, but shows UGUI.OkDialog dialogs instead
		// of OK windows.
		if( in_result == ServerApiResult.OK && in_userResult == true )
		{
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.NEWS_ADD_FRIEND) , prof.character_name ));
			GameSystem.inst.friendDatas.AddFriend( in_playerNo );
		}
		else if(in_result == ServerApiResult.OK && in_userResult == false )
		{
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.NEWS_CANCEL_FRIEND) , prof.character_name ));
		}
		else if( in_result == ServerApiResult.Friend_NG )
		{
			UGUI.OkDialog.Create(
				null,
				StringTable.GetStringTable( StringTable.TableData.ERROR_MASSAGE_011 ), 
				StringTable.GetStringTable( StringTable.TableData.NEWS_ALREADY_APPLIED ),
				UGUI.DialogBase.BackgroundType.BlurButton
			);
		}
		else
		{
			UGUI.OkDialog.Create(
				null,
				StringTable.GetStringTable( StringTable.TableData.ERROR_MASSAGE_011 ), 
				string.Format( StringTable.GetStringTable( StringTable.TableData.NEWS_FRIEND_FAILED ) , prof.character_name),
				UGUI.DialogBase.BackgroundType.BlurButton
			);
		}
	}
		
	public Coroutine PartyApplyTask( int in_playerNo , string in_name , string in_message , System.Action act = null )
	{
		return StartCoroutine( partyApplyTask( in_playerNo , in_name , in_message , act ) );
	}

	IEnumerator partyApplyTask( int in_playerNo , string in_name , string in_message , System.Action act )
	{
		// Captured before the wait so a player change during the invite can be detected.
		int loginNo = PlayerController.inst.fieldPlayer.playerNo;

		OkWindowExec okWindow = OkWindowExec.Create( (res) => {
			if(act!=null) act();
		} );
		// A full party ends the task with a notice before any server call is made.
		if( PartyManager.inst.memberInfoS.Length >= PartyManager.PARTY_MEMBER_MAX )
		{
			okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.INFORMATION_PARTY ) , StringTable.GetStringTable( StringTable.TableData.NEWS_IN_PARTY ) + "\n" + StringTable.GetStringTable( StringTable.TableData.NEWS_CANNOT_INVITE_PARTY ) );
			yield break;
		}

		ServerApiResult result = (ServerApiResult)0;
		bool resultFlag = false;
		okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.INFORMATION_PARTY ) , StringTable.GetStringTable( StringTable.TableData.NEWS_PARTY_INVITE ) + "\n" + StringTable.GetStringTable( StringTable.TableData.NUMBER_NOTOFF ) );
		yield return CommonApi.AskPartyInviteStart(
			(res,flag)=>{
				result = res;
				resultFlag = flag;
			}, in_playerNo, in_message
		);


		// An acceptance (OK with true) adds no message here. Only a refusal goes to chat, and any
		// non-OK result opens a new failure window that replaces the okWindow reference.
		if( loginNo == PlayerController.inst.fieldPlayer.playerNo )
		{
			if( result == ServerApiResult.OK && resultFlag == false )
			{
				Chat.AddSystemMessage( string.Format( StringTable.GetStringTable( StringTable.TableData.NEWS_CANCEL_PARTY_INVITE ) , in_name ) );
			}
			else if( result != ServerApiResult.OK )
			{
			
				GameObject newUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
				okWindow = newUi.GetComponent<OkWindowExec>();
				okWindow.SetLabel( StringTable.GetStringTable( StringTable.TableData.INFORMATION_PARTY ) , StringTable.GetStringTable( StringTable.TableData.NEWS_INVITATION_FAILED ) );
			}
		}
		else
		{
			if( okWindow.gameObject != null )
			{
				DestroyImmediate( okWindow.gameObject );
			}
		}
	}

	/// <summary>
	/// Opens the input window the same way FriendInputExec.Create does, then yields once per frame
	/// until the window is destroyed. Unity's object comparison makes windowCtrl false after
	/// DestroyImmediate, so a caller can yield on this to wait for the answer delivered to result.
	/// </summary>
	public static IEnumerator InputApplyMessage(System.Action< bool , string > result , string title , string dispText1 , string dispText2 , string buttonText)
	{
		GameObject newUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendInputWindow");
		FriendInputExec windowCtrl = newUi.GetComponent<FriendInputExec>();
		windowCtrl.inputResult = result;
		windowCtrl.SetWindow(title , dispText1 , dispText2 , buttonText);

		while (windowCtrl) {
			yield return null;
		}
	}
}
