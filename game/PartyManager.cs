/**
 * @brief パーティ情報管理
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/**
 * @brief パーティ情報管理
 */
public class PartyManager : MonoBehaviour {
	public static readonly int PARTY_SHARE_LEVEL_LIMIT = 11;
	/// <summary>
	/// Default member cap. Awake overwrites it from the constant table when that entry exists, and
	/// GetPartyInfoExec uses it when no own recruitment is known.
	/// </summary>
	public static int PARTY_MEMBER_MAX = 6;
	/// @brief 加入申請情報
	public PartyAcceptInfo? myPartyAcceptInfo;
	/// @brief 加入申請ボタン
	private PartyRecruitButton m_RecruitButtonPre;
	/// @brief 申請ボタンリスト
	private List<PartyRecruitButton> m_RecruitButtonList;
	/// @brief エリアパーティフラグ
	private bool m_IsAreaParty = false;
	/// <summary>
	/// Members from the last server reply. An empty array means no party. It is always replaced as
	/// a whole, never edited in place.
	/// </summary>
	public	PartyMemberInfo[] memberInfoS = new PartyMemberInfo[0];
	/// <summary>
	/// Server party id. checkVoiceChat turns it into the voice room name, so all members of one
	/// party pick the same room.
	/// </summary>
	public	long			 partyId	= 0;
	/// @brief リーダーキャラ番号
	public	int					leaderCharaNo	= 0;
	/// @brief リーダー情報
	public	PartyMemberInfo?	leaderInfo	= null;
	/// @brief 参加者リスト情報
	public	PartyAcceptInfo[]	acceptInfoS		= new PartyAcceptInfo[0];
	/// <summary>
	/// True while the local player's own recruitment is active. isMyRecruit requires it, so
	/// clearing it stops CancelRecruit from sending anything.
	/// </summary>
	public bool recruitFlag = false;
	/// <summary>
	/// Assigned in Awake, so the most recently woken instance is the one others reach.
	/// </summary>
	public static PartyManager inst;
	/// @brief 情報更新の時間
	private DateTime prevInfoTime = DateTime.FromFileTime(0);
	/// @brief フィールド加入者リストの時間
	private DateTime lastAcceptListTime = DateTime.FromFileTime(0);
	/// <summary>
	/// Cleared by PartyReset and MyPartyInfoReset. It stays public for other code but is hidden
	/// from the Inspector.
	/// </summary>
	[HideInInspector]
	public bool				memberInfoUiShowable = true;
	/// @brief OPCのパーティバーの表示制御
	private bool			m_partyBarDispEnable	= true;	//!< パーティバーの表示制御

	/**
		* @brief ネットマネージャー取得
		*/
	private NetManager netMane
	{
		get
		{
			return NetManager.inst;
		}
	}
	/*
=========================================================================
	エリアパーティフラグ
=========================================================================
*/
	public bool IsAreaParty { get { return m_IsAreaParty; }
		set { m_IsAreaParty = value; }
	}
	//--------------------------------------------------------------------------------------------
	// 初期化
	//--------------------------------------------------------------------------------------------
	void Awake()
	{
		// With the static instance and DontDestroyOnLoad, this object and its party state survive
		// scene loads.
		inst = this;
		DontDestroyOnLoad( gameObject );
		// Created here rather than in Start, because PartyButtonDelete and GetPartyAcceptInfo
		// index the list without a null check.
		m_RecruitButtonList			= new List<PartyRecruitButton>();

		// If the constant is missing, the default of 6 stays in effect.
		var maxConst = GlobalResources.GLOBAL_RESOURCES.constData
									  .Find(GameConstants.PARTY_MAX_MEMBER_CONST_NAME);

		if (maxConst != null) {
			// Only the first value string is parsed. A non-numeric value makes Int32.Parse throw a
			// FormatException.
			PARTY_MEMBER_MAX = Int32.Parse(maxConst.value[0]);
		}
	}
	void Start()
	{
		// Prefab loaded once and cloned for each recruitment button. Start runs before the first
		// Update, so it is ready before the first accept-list poll.
		m_RecruitButtonPre = Resources.Load<PartyRecruitButton>("UGUI/OverheadPanel/PartyRecruitButton");
		m_partyBarDispEnable = CommonApi.LoadPartyBarEnable();
	}

	void Update()
	{
		// Polls party info every 10 seconds while logged in. The timestamp is only updated inside
		// GetPartyInfoExec, so while logged out this test stays true and the request fires on the
		// first frame after login.
		if ( DateTime.Now - prevInfoTime >= TimeSpan.FromSeconds(10) )
		{
			if( netMane.isLogin )
			{
				GetPartyInfoExec();
			}
		}

		// Same 10-second polling for the accept list, driven by lastAcceptListTime.
		if( DateTime.Now - lastAcceptListTime >= TimeSpan.FromSeconds(10) )
		{
			if( netMane.isLogin )
			{
				GetPartyAcceptInfo();
			}
		}
	}

	//! @brief パーティ情報更新を通知
	public void notifyPartyInfoUpdate()
	{
		// Pushes both poll deadlines 10 seconds out, for callers that already hold fresh data.
		prevInfoTime = DateTime.Now;
		lastAcceptListTime = DateTime.Now;
	}

	/*******************************************************************************
	 * 募集キャンセル処理
	 * パーティ情報
	 * 引数：PartyAcceptInfo in_PartyAcceptInfo
	 *******************************************************************************/
	public void CancelRecruit(PartyAcceptInfo in_PartyAcceptInfo)
	{
		// Only the player's own recruitment can be cancelled. For any other info, nothing is sent
		// and no button is removed.
		if (isMyRecruit(in_PartyAcceptInfo))
		{
			recruitFlag = false;
		}
		else
		{
			return;
		}
		var canceled = in_PartyAcceptInfo;			//!< cancel 対象パーティ情報
		// Sends the change request with false for this recruitment. It then removes the seat's
		// button at once instead of waiting for the next accept-list poll.
		NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(false, in_PartyAcceptInfo), true);

		PartyButtonDelete(in_PartyAcceptInfo.seatNo);
	}

	/*************************************************
	 * パーティー待機名作成
	 * パーティー情報
	 * 引数：パーティーmai情報 in_PartyAcceptInfo
	 * 戻り値：募集ボタン out_PartyRecruitButton
	 *************************************************/
	private PartyRecruitButton CreatePartyRecruitButton(PartyAcceptInfo info)
	{
		// Buttons hang on the player's overhead panel, so null is returned when that player is
		// missing or not rendering. GetPartyAcceptInfo tries again on its next poll, because it
		// finds no button for the entry.
		FieldPlayerController fieldPlayer = FieldPlayerManager.inst.GetFieldPlayerBySeatId( info.seatNo );

		if( fieldPlayer == null || fieldPlayer.isRendering == false  )
		{
			return null;
		}

		PartyRecruitButton ret = GameObject.Instantiate(m_RecruitButtonPre,
			fieldPlayer.overheadPanel.rectTransform);
		ret.SetData(info, fieldPlayer);
		// The own recruitment button keeps its default visibility. All others follow
		// m_partyBarDispEnable, as SetPartyBarEnable also does.
		if(isMyRecruit(info) == false){
			ret.DispEnable = m_partyBarDispEnable;
		}

		return ret;
	}

	/*******************************************************************************
	 * 待機状態ボタン追加処理
	 * パーティ情報
	 * 引数：PartyAcceptInfo info
	 *******************************************************************************/
	public void AddPartyButton(PartyAcceptInfo info)
	{
		PartyRecruitButton button = CreatePartyRecruitButton(info);
		if (button == null) { return; }

		m_RecruitButtonList.Add(button);
	}

	/*******************************************************************************
	 * 待機状態ボタン削除処理
	 * パーティ情報
	 *******************************************************************************/
	public void PartyButtonAllDelete()
	{
		// Entries already destroyed compare equal to null under Unity and are skipped. The list is
		// emptied afterwards either way.
		if (m_RecruitButtonList != null)
		{
			for( int i = 0; i < m_RecruitButtonList.Count; ++i )
			{
				if( m_RecruitButtonList[i] != null )
				{
					GameObject.DestroyImmediate(m_RecruitButtonList[i].gameObject);
				}
			}
		}
		m_RecruitButtonList.Clear();
	}

	/*******************************************************************************
	 * 指定した待機状態ボタン削除処理
	 * パーティ情報
	 * 引数：SeatNo seet_id
	 *******************************************************************************/
	public void PartyButtonDelete(SeatNo seet_id)
	{
		// Removes destroyed entries it passes and stops at the first seat match. The i-- keeps the
		// index on the element that shifted into slot i.
		for( int i = 0; i < m_RecruitButtonList.Count; ++i )
		{
			if( m_RecruitButtonList[i] == null )
			{
				m_RecruitButtonList.RemoveAt(i);
				i--;
				continue;
			}

			// Only the first match is removed. A second button for the same seat would stay.
			if( m_RecruitButtonList[i].PartyInfo.seatNo == seet_id )
			{
				var delObj = m_RecruitButtonList[i].gameObject;
				m_RecruitButtonList.RemoveAt( i );
				DestroyImmediate( delObj );
				break;
			}
		}
	}

	/// <summary>
	/// Cancels the own recruitment first, while recruitFlag and leaderCharaNo still hold values,
	/// because CancelRecruit checks them through isMyRecruit. Only then does it clear the state and
	/// buttons.
	/// </summary>
	public void PartyReset()
	{
		if( myPartyAcceptInfo.HasValue )
		{
			CancelRecruit(myPartyAcceptInfo.Value);
		}
		memberInfoUiShowable = false;
		recruitFlag					= false;
		acceptInfoS					= new PartyAcceptInfo[0];
		memberInfoS					= new PartyMemberInfo[0];
		leaderCharaNo				= 0;
		leaderInfo					= null;
		PartyButtonAllDelete();
		// Timestamps are set to now, so the 10-second polling waits before fetching again.
		prevInfoTime				= System.DateTime.Now;
		lastAcceptListTime			= System.DateTime.Now;
		partyId						= 0;
	}

	/// <summary>
	/// Clears only the player's own party state and leaves the voice room. Unlike PartyReset, it
	/// keeps acceptInfoS, partyId and the buttons, and it sends nothing to the server.
	/// </summary>
	public void MyPartyInfoReset()
	{
		if (VoiceChatManager.Instance != null) {
			VoiceChatManager.Instance.LeaveCurrentRoom();
		}
		memberInfoUiShowable = false;
		recruitFlag					= false;
		memberInfoS					= new PartyMemberInfo[0];
		myPartyAcceptInfo			= null;
		leaderCharaNo				= 0;
		leaderInfo					= null;
		IsAreaParty = false;
	}

	/// <summary>
	/// Linear scan by playerNo. It returns false for a null or empty member array.
	/// </summary>
	public bool IsPartyMember( int playerNo )
	{
		var result = false;

		if( memberInfoS != null )
		{
			foreach( var member in memberInfoS )
			{
				if( member.playerNo == playerNo )
				{
					result = true;
					break;
				}
			}
		}

		return result;
	}
	/// @brief シートIDでパーティーメンバか判定
	public bool IsPartyMemberBySeatId(SeatNo seatId)
	{
		// Same scan as IsPartyMember, matching by seat instead of player number.
		bool result = false;

		if (memberInfoS != null)
		{
			for (int i = 0; i < memberInfoS.Length; ++i) {
				if (memberInfoS[i].seatNo == seatId) {
					result = true;
					break;
				}
			}
		}

		return result;
	}
	
	// 自分がパーティーに所属されているかどうか
	public bool IsPartyAffiliation() { return IsPartyMember(NetManager.inst.mainPlayer.playerNo); }

	/// <summary>
	/// Joins the party voice room once at least two members are logged in and disconnects below
	/// two. For example, with 3 members of whom 2 are logged in and no room yet, it joins. Later,
	/// with 1 logged in while connected, it disconnects. A muted config skips both.
	/// </summary>
	private void checkVoiceChat()
	{
		if (GameSystem.inst.voiceChatConfig.isMuteVoiceChat)
		{
			return;
		}

		// NOTE: これ自分で VoiceChat enable にして接続しに行く。。。
		if (VoiceChatManager.Instance == null)
		{
			// Initialize is called when no instance exists, before Instance is read below.
			VoiceChatManager.Initialize();
		}

		// パーティメンバーがログイン状態かを取得
		int loginCount = 0;
		if (memberInfoS != null)
		{
			for (int i = 0; i < memberInfoS.Length; ++i)
			{
				if (memberInfoS[i].logined)
				{
					++loginCount;
				}
			}
		}

		// ログインしたメンバーがいるか?
		if (VoiceChatManager.Instance.InRoom == false && 2 <= loginCount)
		{
			// The join runs inside the silent-mode warning callback. It connects first if neither
			// connecting nor connected, then applies volume and transmit before joining.
			GameSystem.inst.voiceChatConfig.CheckSilentModeWarning(() =>
				{
					var type = VoiceChatManager.RoomType.Party;
					string name = partyId.ToString();
					var vcm = VoiceChatManager.Instance;
					if (vcm.IsConnecting == false && vcm.IsConnected == false)
					{
						vcm.ConnectServer();
					}
					vcm.SetVolume(GameSystem.inst.voiceChatConfig.voiceChatVolume);
					vcm.Transmit = GameSystem.inst.voiceChatConfig.isSendVoiceChat; // The new room will take this new value.
					vcm.JoinRoom(type, name);
				}
			);
		}
		// 参加しているときに、メンバー数が2未満(パーティ解散)のとき
		else if (VoiceChatManager.Instance.IsConnected && loginCount < 2)
		{
			// Only reached when the join branch was not taken.
			VoiceChatManager.Instance.DisconnectServer();
		}
	}

	/*******************************************************************************
	 * パーティー情報を保持メッセージ
	 * 
	 *******************************************************************************/
	public void GetPartyInfoExec()
	{
		// Set before the request, so even a slow or failed reply holds the next poll off for 10
		// seconds.
		prevInfoTime = System.DateTime.Now;
		CommonApi.GetPartyMemberListStart(
			(PartyMemberInfo[] in_memberInfoS, PartyMemberInfo in_leaderInfo, bool is_area, long party_id) =>
			{
				// Leader and members are stored first. An empty list then overrides the leader
				// fields, so a null leaderInfo means no party.
				leaderCharaNo = in_leaderInfo.playerNo;
				leaderInfo = in_leaderInfo;
				memberInfoS = in_memberInfoS;
				IsAreaParty = is_area;
				partyId = party_id;

				if( in_memberInfoS.Length == 0 )
				{
					leaderCharaNo = 0;
					leaderInfo = null;
					myPartyAcceptInfo = null;
					recruitFlag = false;
					// No party: voice chat is torn down, and both the accept and join buttons are
					// enabled.
					VoiceChatManager.Kill();
					UIManager.inst.mainUI.SetPartyButtonActive(MainMenuExec.UIManagerKind.PARTY_ACCEPT, true);
					UIManager.inst.mainUI.SetPartyButtonActive(MainMenuExec.UIManagerKind.PARTY_JOIN, true);
				}
				else
				{
					// For each other member whose OPC is present, a pet number with no pet
					// controller yet makes SetPetInfo create the pet.
					foreach( var mem in in_memberInfoS )
					{
						if( mem.playerNo == PlayerController.inst.fieldPlayer.playerNo )
						{
							continue;
						}
						var opc = SceneManager.opcManager.GetOPCByPlayerNo(mem.playerNo);
						if (opc == null)
						{
							continue;
						}
						if (opc.TakePetNo > 0 && opc.PetCtrl == null)
						{
							opc.SetPetInfo(opc.TakePetNo);
						}
					}

					checkVoiceChat();

					// 上限人数未満のとき加入申請ボタンを表示させる
					{
						// With an own recruitment, the cap is its amount plus one; otherwise it is
						// PARTY_MEMBER_MAX. For example, amount 3 gives a cap of 4, so 3 members
						// show the accept button and 4 hide it. Only the leader ever sees it.
						int memberMax = myPartyAcceptInfo.HasValue ? myPartyAcceptInfo.Value.amount + 1
																   : PARTY_MEMBER_MAX;
						bool acceptBtnDrawEnable = leaderCharaNo == PlayerController.inst.playerStatus.charaNo
													&& in_memberInfoS.Length < memberMax;

						// While in a party, the join button is always hidden.
						UIManager.inst.mainUI.SetPartyButtonActive(
							MainMenuExec.UIManagerKind.PARTY_ACCEPT, acceptBtnDrawEnable );
						UIManager.inst.mainUI.SetPartyButtonActive(
							MainMenuExec.UIManagerKind.PARTY_JOIN, false );
					}
				}
				GameSystem.inst.chatDatas.CheckRemarkType();
			}
			, true
		);
	}

	// パーティ情報を取得のコルーチン
	public IEnumerator GetPartyInfoExecCor()
	{
		// Same handling as GetPartyInfoExec, but callers can yield until the reply arrives. It
		// passes false instead of true, ignores party id, skips voice chat and buttons, and keeps
		// leaderCharaNo on an empty list.
		prevInfoTime = DateTime.Now;
		yield return CommonApi.GetPartyMemberListStart(
			(PartyMemberInfo[] in_memberInfoS, PartyMemberInfo in_leaderInfo, bool is_area) =>
			{
				leaderCharaNo = in_leaderInfo.playerNo;
				leaderInfo = in_leaderInfo;
				memberInfoS = in_memberInfoS;
				IsAreaParty = is_area;

				if( in_memberInfoS.Length == 0 )
				{
					leaderInfo = null;
					myPartyAcceptInfo = null;
					recruitFlag = false;
				}
				else
				{
					foreach( var mem in in_memberInfoS )
					{
						if( mem.playerNo == PlayerController.inst.fieldPlayer.playerNo )
						{
							continue;
						}
						var opc = SceneManager.opcManager.GetOPCByPlayerNo(mem.playerNo);
						if (opc == null)
						{
							continue;
						}
						if (opc.TakePetNo > 0 && opc.PetCtrl == null)
						{
							opc.SetPetInfo(opc.TakePetNo);
						}
					}
				}

				GameSystem.inst.chatDatas.CheckRemarkType();
			}
			, false
		);
	}

	/*******************************************************************************
	 * パーティー加入申請リストを保持メッセージ
	 * 
	 *******************************************************************************/
	public void GetPartyAcceptInfo()
	{
		// Set before the request, as in GetPartyInfoExec.
		lastAcceptListTime = System.DateTime.Now;
		GetPartyAccept(
			(PartyAcceptInfo[] infoS)	=>
			{
				// Finds the own recruitment by the leader's seat. When nothing matches, the
				// previous myPartyAcceptInfo and recruitFlag are left as they were.
				acceptInfoS = infoS;
				for( int i = 0; i < infoS.Length; ++i )
				{
					if( leaderInfo.HasValue )
					{
						if( infoS[i].seatNo == leaderInfo.Value.seatNo )
						{
							myPartyAcceptInfo	= infoS[i];
							recruitFlag			= true;
							break;
						}
					}
				}

				// First pass: drops destroyed entries and destroys buttons whose seat and leader
				// pair no longer appears. A seat whose leader changed therefore gets a fresh
				// button.
				for( int i = 0; i < m_RecruitButtonList.Count; ++i )
				{
					if( m_RecruitButtonList[i] == null )
					{
						m_RecruitButtonList.RemoveAt(i);
						i--;
						continue;
					}

					bool find = false;
					foreach( var info in infoS )
					{
						if( info.seatNo == m_RecruitButtonList[i].PartyInfo.seatNo )
						{
							if( info.leader_no == m_RecruitButtonList[i].PartyInfo.leader_no )
							{
								find = true;
								break;
							}
						}
					}

					if( find == false )
					{
						var obj = m_RecruitButtonList[i].gameObject;
						m_RecruitButtonList.RemoveAt(i);
						DestroyImmediate( obj );
						--i;
					}
				}

				// Second pass: creates buttons for new entries and refreshes existing ones only
				// while their player is rendering.
				foreach( var info in infoS )
				{
					var button = m_RecruitButtonList.Find(item =>
					{
						return item != null && (info.seatNo == item.PartyInfo.seatNo && info.leader_no == item.PartyInfo.leader_no);
					});

					if( button == null )
					{
						PartyRecruitButton newButton = CreatePartyRecruitButton(info);
						if( newButton != null )
						{
							m_RecruitButtonList.Add(newButton);
						}
					}
					else
					{
						var fieldPlayer = FieldPlayerManager.inst.GetFieldPlayerBySeatId(info.seatNo);

						if( fieldPlayer != null && fieldPlayer.isRendering )
						{
							button.SetData(info, fieldPlayer);
						}
					}
				}
			}
		);
	}

	/// <summary>
	/// The response is filtered by the blacklist before dst sees it. The returned coroutine lets
	/// callers yield on the exchange.
	/// </summary>
	public static Coroutine GetPartyAccept(Action<PartyAcceptInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket(
			(PartyListAcceptAllChannelResponse	obj)	=>
			{
				RemoveBlackListFromPartyAcceptInfos(ref obj.infoS);
				dst(obj.infoS);
			}
			, new PartyListAcceptAllChannelRequest()
		);
	}
	/// <summary>
	/// Sends the same request with the same filtering as GetPartyAccept.
	/// </summary>
	public static Coroutine GetPartyAccepttAllChannel(Action<PartyAcceptInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket(
			(PartyListAcceptAllChannelResponse	obj)	=>
			{
				RemoveBlackListFromPartyAcceptInfos(ref obj.infoS);
				dst(obj.infoS);
			}
			, new PartyListAcceptAllChannelRequest()
		);
	}

	public static void RemoveBlackListFromPartyAcceptInfos(ref PartyAcceptInfo[] infoS)
	{
		// Keeps entries whose leader_no is zero or negative, or whose leader is not blacklisted.
		// For example, leaders 5 (blacklisted), 0 and 7 leave 0 and 7. The ref is needed because
		// FindAll returns a new array.
		infoS = Array.FindAll(infoS,
			(item) => {
				return item.leader_no <= 0 || BlackListManager.Contains(item.leader_no) == false;
			});
	}

	//! @brief パーティ情報をセット
	public void SetPartyInfo( PartyMemberInfo[] infos, PartyMemberInfo leader, bool is_area )
	{
		// Stores party data without touching partyId, voice chat or buttons. It does not reset
		// prevInfoTime, so the next poll can overwrite it.
		leaderCharaNo = leader.playerNo;
		leaderInfo = leader;
		memberInfoS = infos;
		IsAreaParty = is_area;

		if( infos.Length == 0 )
		{
			leaderInfo = null;
			myPartyAcceptInfo = null;
			recruitFlag = false;
		}
	}

	public void SetAcceptInfo( PartyAcceptInfo[] infos )
	{
		// Delays the next accept-list poll. Unlike GetPartyAcceptInfo, it neither sets recruitFlag
		// nor updates buttons.
		lastAcceptListTime = System.DateTime.Now;
		acceptInfoS = infos;

		// フィールド募集者リストから自分が含まれているかチェック
		// 含まれている場合は自分のフィールド募集者リストを更新
		if( leaderInfo.HasValue == false )
		{
			return;
		}

		foreach( var info in acceptInfoS )
		{
			if( info.seatNo == leaderInfo.Value.seatNo )
			{
				myPartyAcceptInfo = info;
				break;
			}
		}
	}
	
	/// パーティーの離脱します
	public IEnumerator PartySecede()
	{
		// Voice chat is killed and the leave request sent before local state is cleared.
		// recruitFlag and partyId keep their values, and the coroutine ends at once.
		VoiceChatManager.Kill();
		NetManager.inst.SendPacket( new PartyLeaveRequest(), true );
		myPartyAcceptInfo		= null;
		memberInfoS				= new PartyMemberInfo[0];
		leaderCharaNo			= 0;
		leaderInfo				= null;
		GameSystem.inst.chatDatas.CheckRemarkType();
		yield break;
	}

	/// <summary>
	/// Applies to all buttons except the own one. Buttons created later pick the value up in
	/// CreatePartyRecruitButton.
	/// </summary>
	public void SetPartyBarEnable( bool b ){
		m_partyBarDispEnable = b;
		foreach( var recruit in m_RecruitButtonList ){
			if( recruit == null ){
				continue;
			}
			if( isMyRecruit(recruit.PartyInfo) == false ){
				recruit.DispEnable = b;
			}
		}
	}

	bool isMyRecruit( PartyAcceptInfo in_PartyAcceptInfo )
	{
		// All four must hold: flag on, own info held, the logged-in character is the leader, and
		// the seat matches.
		return recruitFlag && myPartyAcceptInfo.HasValue && leaderCharaNo == ShortCutManager.m_inst.loginCharaNo
				&& in_PartyAcceptInfo.seatNo == myPartyAcceptInfo.Value.seatNo;
	}
}
