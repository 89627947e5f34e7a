/*
 * Maps each system packet type to its handler and runs received packets within a per-frame time
 * budget. Update calls ExecuteReceivePacket, which drains the socket into
 * responsePacketBufferCurrent, calls the handler registered by InitializePacketMetaData, and
 * raises packetRecieveEvent for each packet it processes. Packets left over when the budget runs
 * out are moved to responsePacketBufferNext before SwitchPacketBuffer is called. The MOBINFO and
 * CHRINFO handlers share charaInfoRequestList with the request side: a reply consumes its pending
 * request, takes its spawn position from it, and is parked in a retry-wait list when no display
 * slot is free.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// Several types share a handler: OPEN_MAP uses the COMMAND handler, CHRINFO_AC the CHRINFO
	/// handler, and the personal and ASF hard enemy counts the dungeon enemy count handler. Entries
	/// are assigned by key, so a later line for the same type would replace an earlier one. The
	/// first SystemPacketMeta argument is true for command, open map, both character info types,
	/// the team score and the auto-hunt status.
	/// </summary>
	private void InitializePacketMetaData()
	{
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ERROR] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ERROR);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_COMMAND] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_OPEN_MAP] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_PING] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PING);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHAT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHAT);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_SYSMSG] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_SYSMSG);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBFIELDOUT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDOUT);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_HITSKILL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_HITSKILL);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBINFO] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBINFO);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRINFO] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRINFO_AC] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_POS] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_DETAIL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DETAIL);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_POS_SHORT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS_SHORT);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_DIR_Y] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DIR_Y);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_LIGHT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_LIGHT);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_WARP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_WARP);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ADJUSTMOVE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ADJUSTMOVE);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CASTSPELL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVOKESKILL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL_WITH_DIRECTION);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_TRAP_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_TRAP_KBN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_JUMP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_JUMP);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ROLLING] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ROLLING);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRAVATAR] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRAVATAR);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_EXP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EXP);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRSTAT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRSTAT);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_SKILL_STATUS_INFO] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_SKILL_STATUS_INFO);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBFIELDCHANGE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDCHANGE);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_PORTALTOUCH] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PORTALTOUCH);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_PORTAL_SPAWN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PORTAL_SPAWN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBDROP_ITEM] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBDROP_ITEM);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_LONGTIMESKILLINFO] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_LONGTIMESKILLINFO);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRCOND] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRCOND);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRBUF] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRBUF_MIN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF_MIN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_FRIEND_ASK_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FRIEND_ASK_KBN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CREATION_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_KBN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CREATION_MULTI_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_MULTI_KBN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_EMOTION_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EMOTION_KBN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_HEAD_ICON_SET] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_HEAD_ICON_SET);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_PVP_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PVP_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ACHIEVE_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ACHIEVE_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVENTORYNOTIFYFULL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFYFULL);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVENTORYNOTIFY_REDUCE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFY_REDUCE);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EVERYDAYLOGIN_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_ENEMY_REMOVE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_ENEMY_REMOVE);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_PET_EQUPPING_STATE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PET_EQUPPING_STATE);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_NICOTEAM_GET_SCORE);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL_WEAPON_KBN);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_REFILE_FORCED_MOVE_MAP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_REFILE_FORCED_MOVE_MAP);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_INSPECTION_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INSPECTION_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_EQUIP_RELOAD] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EQUIP_RELOAD);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_BAG_FULL_ICON_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FULL_ICON_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_BAG_FREE_ICON_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FREE_ICON_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_PERSONAL_ENEMY_COUNT_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_HARD_ENEMY_COUNT_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH);
		systemPacketMetaDictionary[PacketType.PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE);
	}

	/// <summary>
	/// Two limits apply. Once the elapsed time reaches sysMaxTime, later system packets are
	/// deferred while packets without a meta entry still run. Once it reaches allMaxTime, isBusy
	/// defers every remaining packet. Example with limits of 5 and 10 ms: at 6 ms a system packet
	/// is deferred and its packetRecieveEvent is not raised, while an unregistered packet is still
	/// raised; from 10 ms on, everything left goes to the next buffer.
	/// </summary>
	private void ExecuteReceivePacket()
	{
		var sysMaxTime = systemPacketExecMaxTime;
		var allMaxTime = allPacketExecMaxTime;
		while(true)
		{
			// socketWapper is checked on each pass, and the drain ends at the first null from
			// popPacketTry, so every packet waiting at that moment is queued before any is run.
			if(null == socketWapper) break;
			var type = default(PacketType);
			var packet = socketWapper.popPacketTry(ref type);
			if(null == packet) break;
			responsePacketBufferCurrent.Add(
				new ReceivePacketInfo(type, packet)
				);
		}
		// The timer is restarted here so that the budget covers only dispatch, not the drain
		// above.
		packetExecRunTimer.Reset(); packetExecRunTimer.Start();
		var isBusy = false; // 次フレーム確実に処理するか
		for(int index = 0; index < responsePacketBufferCurrent.Count; ++index)
		{
			var elem = responsePacketBufferCurrent[index];
			if(isBusy)
			{
				responsePacketBufferNext.Add(elem);
				continue;
			}
			SystemPacketMeta meta;
			// Types with no meta entry skip the system time check and reach only
			// packetRecieveEvent.
			if(systemPacketMetaDictionary.TryGetValue(elem.type, out meta))
			{ // if is SystemPacket
				if(packetExecRunTimer.ElapsedMilliseconds >= sysMaxTime) 
				{ // ********** over exec time check **********
					responsePacketBufferNext.Add(elem);
					continue;
				}
				meta.action(elem.type, elem.packet);
			}
			if(null != packetRecieveEvent)
			{
				packetRecieveEvent(elem.type, elem.packet);
			}
			// If a handler or listener empties responsePacketBufferCurrent, the loop stops here,
			// and the packets after the current one are neither run nor deferred.
			if(0 >= responsePacketBufferCurrent.Count) break; // stop becouse buffer clear
			if(packetExecRunTimer.ElapsedMilliseconds >= allMaxTime)
			{ // ********** over exec time check **********
				isBusy = true;
			}
		}
		// By this point any deferred packets exist only in responsePacketBufferNext.
		responsePacketBufferCurrent.Clear();
		SwitchPacketBuffer();
		packetExecRunTimer.Stop();
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_ERROR(PacketType packetType, ResponsePacket packet)
	{
		var res = (ErrorResponsePacket)packet;
	}
	
	private void ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND(PacketType packetType, ResponsePacket packet)
	{
		var res = (CommandPacket)packet;
		// This splits at single spaces, so two spaces in a row give an empty argument, and an
		// empty all_args gives one empty argument.
		var args = res.all_args.Split(' ');
		DoCommand(res.command, args);
	}
	
	private void ExcuteSystemPacketEvent_PACKET_TYPE_PING(PacketType packetType, ResponsePacket packet)
	{
	}
	
	private void ExcuteSystemPacketEvent_PACKET_TYPE_CHAT(PacketType packetType, ResponsePacket packet)
	{
		var res = (ChatResponsePacket)packet;
		// The text is added to chat unless a login is in progress, the sender is black-listed or
		// the message is empty.
		if(!isLoginProgress && BlackListManager.NotContains(res.inCharacterNo) && !string.IsNullOrEmpty(res.inMessage))
		{ // Send Enable
			Chat.AddMessage(res.inName, res.inMessage, (ChatType)res.inChatType, res.inCharacterNo, res.inCharacterIsGm, res.inTargetCharacterNo);
		}
		// The stamp is handled apart from the text, so a packet with a positive stampNo and an
		// empty message still shows the icon, as long as stamp display is enabled.
		if(0 < res.stampNo && GameSystem.inst.stampUserData.stampDispEnable)
		{
			FieldPlayerController sender = null;
			if(res.inCharacterNo == PlayerController.inst.fieldPlayer.playerNo)
			{
				sender = PlayerController.inst;
			}
			else
			{
				// A sender other than the local player is looked up by character number among
				// other players; nothing is shown if none is found or it has no overhead panel.
				sender = opcManager.GetOPCByPlayerNo(res.inCharacterNo);
			}
			if(null != sender && null != sender.overheadPanel)
			{
				// show stamp icon
				sender.overheadPanel.stampIcon.Init(res.stampNo);
			}
		}
	}
	
	private void ExcuteSystemPacketEvent_PACKET_TYPE_SYSMSG(PacketType packetType, ResponsePacket packet)
	{
		var res = (SysMsgResponsePacket)packet;
		Chat.AddSystemMessage(res.inMessage);
	}
	
	private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDOUT(PacketType packetType, ResponsePacket packet)
	{
		var res = (MobfieldOutResponse)packet;
		fieldPlayerManager.Remove(res.seatId);
	}
	
	/// <summary>
	/// Applies a hit to the object at inHitSeatNumber: it sets the HP rate, lowers the local
	/// player's hp, refreshes the life bar, may show the damage number, and handles death at an HP
	/// rate of 0 or below. It returns early when the seat has no object or no fieldPlayer.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_HITSKILL(PacketType packetType, ResponsePacket packet)
	{
		var res = (HitSkillResponsePacket)packet;
		var hitMob = fieldPlayerManager.GetFieldPlayerBySeatId(res.inHitSeatNumber);
		if(null == hitMob) return;
		var fp = hitMob.fieldPlayer;
		if(null == fp) return;
		var ownerMob = fieldPlayerManager.GetFieldPlayerBySeatId(res.res_owner_seat_no);
		// srcPlayerNo is 0 when the attacker seat has no object or fieldPlayer; GetDamageDraw then
		// receives 0 as the source.
		int srcPlayerNo = (ownerMob && ownerMob.fieldPlayer) ? ownerMob.fieldPlayer.playerNo : 0;
		bool isMe = (fp.playerType == GameConstants.PlayerType.ME);
		hitMob.stHpRate = res.inHitHpPercent;
		if(isMe)
		{
			// Only the local player's hp is changed directly; for other targets just stHpRate and
			// the life bar change.
			var pc = hitMob as PlayerController;
			pc.playerStatus.hp -= res.inDamage;
		}
		hitMob.overheadPanel.lifebar.UpdateHpRate();
		var dispDamage = SceneManager.inst.GetDamageDraw(fp.playerNo, srcPlayerNo);
		bool isExceptionalDeath = false;
		// In a tech battle room, a TECH_BATTLE target hit from seat 0 gets no damage number and
		// dies through KillException instead of Kill.
		if(TechBattleRoomController.instance && fp.playerType == GameConstants.PlayerType.TECH_BATTLE && 0 == (int)res.res_owner_seat_no)
		{
			dispDamage = false;
			isExceptionalDeath = true;
		}
		if(dispDamage)
		{
			// Once dispDamage holds, the local player always sees its own damage. Damage on others
			// also needs viewDamage, rendering and CheckOtherPlayerShowDamege, and then starts
			// that player's HP bar show time.
			if(isMe)
				UGUI.DamageView.Instance.AddDamageDisp(res, hitMob, isMe);
			else if (res.viewDamage && fp.FieldPlayerCtrl.isRendering && this.CheckOtherPlayerShowDamege(fp))
			{
				UGUI.DamageView.Instance.AddDamageDisp(res, hitMob, isMe);
				fp.FieldPlayerCtrl.SetHpBarShowStartTime();
			}
		}
		// An HP rate of 0 or below counts as death, even if the hp value has not reached 0.
		if(0 >= res.inHitHpPercent)
		{
			if(isMe)
			{
				var pc = hitMob as PlayerController;
				pc.playerStatus.hp = 0;
				// In the tutorial the isDead check is skipped: every lethal hit kills, saves
				// BATTLE_RETRY and instantiates the return-to-center UI.
				if (TutorialManager.inst)
				{ // チュートリアル専用制御
					pc.Kill(); // 強制死
					TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE_RETRY;
					TutorialManager.inst.SaveProgress();
					GameObject.Instantiate(Resources.Load("ui/Tutorial/TutorialReturnCenter"));
				}
				else
				{
					// The isDead check keeps a second lethal hit from killing again and opening
					// the return-home dialog twice.
					if (!pc.isDead)
					{
						if (TowerAttackController.m_inst)
						{
							TowerAttackController.m_inst.DestroyObjReviveUI();
						}
						pc.Kill();
						this.StartReturnHomePointDialog();
					}
				}
			}
			else
			{
				if (isExceptionalDeath)
				{
					fp.FieldPlayerCtrl.KillException();
				}
				else
				{
					fp.FieldPlayerCtrl.Kill();
				}
				
				// In the tutorial, killing any other target marks the tutorial ended and saves it.
				if (TutorialManager.inst)
				{ // 完走処理
					TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.TUTORIAL_END;
					TutorialManager.inst.SaveProgress();
				}
			}
		}
	}
	
	/// <summary>
	/// Creates a mob from a MOBINFO reply. It consumes the pending request, returns if the seat
	/// already has a mob, chooses a position, and drops or cancels the mob when it is out of range.
	/// When CheckAddMob finds no slot it parks the seat for a retry. Otherwise it builds and
	/// initialises the mob, its buffs, overhead panel and spawn and add events.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBINFO(PacketType packetType, ResponsePacket packet)
	{
		var res = (MobInfoResponsePacket)packet;
		// requestListに存在すれば削除
		var requestIndex = charaInfoRequestList.FindIndex(item => item.seatId == res.inSeatNumber);
		CharaInfoRequest? reqInfo; reqInfo = null;
		// The pending request is removed before any check, so it is gone even when the mob is then
		// rejected or already present.
		if(requestIndex >= 0)
		{
			reqInfo = charaInfoRequestList[requestIndex];
			charaInfoRequestList.RemoveAt(requestIndex);
		}

		// 既にいればはじく
		var mobMob = mobManager.GetMobBySeatId(res.inSeatNumber);
		if(mobMob) return;

		bool isSelfSummonMob = (res.playerSummonerSeatNo == mainPlayer.SeatId);
		

		// 表示位置の決定
		Vector3 createPos = new Vector3(sqrDisplayPriorityOverThreshold, sqrDisplayPriorityOverThreshold, -10000.0f);
		bool ignoreRange = false;
		bool needPreferDisp = false;
		Vector3 createRot = Vector3.zero;
		// Position priority: a pending request's position beats the local player's position for
		// its own summons, which beats the far default (x and y at
		// sqrDisplayPriorityOverThreshold, z at -10000).
		if(isSelfSummonMob) 
		{ // 自分が召喚したモンスターは遠くても表示
			createPos = playerCtrl.transform.position;
		}
		if(reqInfo != null)
		{ // 出現位置情報があったら優先的に上書き
			createPos = reqInfo.Value.position;
			ignoreRange = reqInfo.Value.ignore_range;
			// chrInfoReqRot is nullable; without it the rotation stays zero.
			createRot = reqInfo.Value.chrInfoReqRot ?? createRot;
			needPreferDisp = reqInfo.Value.forcePrefer;
		}

		// The range check is skipped for the player's own summons and for requests with
		// ignore_range. It compares the squared distance with sqr_xxxx_recieve_radius, so no
		// square root is needed.
		if(!ignoreRange && !isSelfSummonMob)
		{ // 通常モブの表示は範囲外の場合拒否
			float sqrDistance = Vector3.SqrMagnitude(createPos - PlayerController.inst.transform.position);
			if(sqrDistance > playerCtrl.sqr_xxxx_recieve_radius)
			{
				// An out-of-range mob with a positive hp_rate_100 is simply dropped; one with a
				// missing or zero rate also has its creation cancelled.
				if(res.hp_rate_100.HasValue && 0 < res.hp_rate_100)
				{
					return;
				}
				mobManager.CancelCreateMobID(null, res.inSeatNumber);
				return;
			}
		}

		// 枠がなかったら待機に入れる
		bool isSuccess = this.CheckAddMob(res.inSeatNumber, createPos, needPreferDisp, isSelfSummonMob);
		if(!isSuccess)
		{
			// The retry entry expires at the current time plus chrInfoReqRetryWaitTime, after
			// which Update removes it. The same positive-HP rule as above decides whether the
			// creation is cancelled.
			mobInfoReqRetryWaitList.Add(new ChrInfoRetryWait(res.inSeatNumber, (Time.time + chrInfoReqRetryWaitTime), needPreferDisp));
			if(res.hp_rate_100.HasValue && 0 < res.hp_rate_100)
			{
				return;
			}
			mobManager.CancelCreateMobID(null, res.inSeatNumber);
			return;
		}

		// Mob作成情報
		Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(res.inMonsterNumber);
		// An unknown monster number marks the game play invalid, closes the socket and shows a
		// message box whose close starts the logout.
		if (monster == null)
		{
			SceneManager.invalidGamePlay = true;
			this.CloseSocket();
			StartCoroutine(CommonApiBase.MessageBoxTask(() => 
			{
				this.LogoutStart();
			}, StringTable.SystemUI9, StringTable.SystemUI11, true));
			 mobManager.CancelCreateMobID(null, res.inSeatNumber);
			 return;
		}
		// If the extra resource for the mesh cannot be loaded, the reply is dropped without
		// creating or cancelling anything.
		if (!mobManager.loadResouceExtra(monster.msh_name)) { return; }

		if(GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			var wvwObject = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindByID(res.WvwObjectId);
			// On WvW servers a stationary WvW object becomes a WvW mob, and an installation weapon
			// is only created when hp_rate_100 is positive. All other cases use AddNewMob with the
			// summoner's seat.
			if(null != wvwObject && wvwObject.stationaryFlg)
			{
				if(wvwObject.isInstallationWeapon)
				{
					if(!(res.hp_rate_100.HasValue && 0 < res.hp_rate_100.Value))
					{ // 起動してない兵器だったら何もしない
						mobManager.CancelCreateMobID(null, res.inSeatNumber);
						return;
					}
				}
				mobMob = mobManager.AddNewWvWMob(res.inSeatNumber, createPos, wvwObject);
			}
			else
			{
				mobMob = mobManager.AddNewMob(res.inSeatNumber, res.playerSummonerSeatNo, createPos);
			}
		}
		else
		{
			mobMob = mobManager.AddNewMob(res.inSeatNumber, res.playerSummonerSeatNo, createPos);
		}

		mobMob.ResetAliveTime();
		mobManager.loadResouceExtra(monster.msh_name);
		// When InitMob fails, the mob's GameObject is destroyed, and no buffs, panel or events
		// follow.
		if(!mobMob.InitMob(res, monster, mobManager))
		{
			GameObject.Destroy(mobMob.gameObject);
			return;
		}
		
		// ステータス効果情報をここで設定
		mobMob.SetSpeedBuf(res.moveSpeed - 1f, float.MaxValue);
		// The speeds are rates where 1 is normal, so subtracting 1 gives the buff amount: 1.2
		// gives +0.2 and 0.8 gives -0.2, each with float.MaxValue as its length.
		mobMob.SetAttackSpeedBuf(res.attackSpeed - 1f, float.MaxValue);
		mobMob.SetCastSpeedBuf(res.castSpeed - 1f, float.MaxValue);
		// For nullable fields that are missing, the mob keeps its current value.
		mobMob.stHpRate = res.hp_rate_100 ?? mobMob.stHpRate;
		mobMob.fieldPlayer.teamType = res.teamType ?? mobMob.fieldPlayer.teamType;
		mobMob.IgnoreRangeDisp = ignoreRange;
		// The base level is set only when a level is present and above 0.
		if(res.level.HasValue && 0 < res.level)
		{
			mobMob.stBaseLevel = res.level;
		}
		mobMob.SetPositionImmediate(createPos, createRot);

		// モブ出現イベント発火
		mobManager.ExecuteSummonMobSpawnEvent(mobMob);
		mobManager.ExecuteSummonMobTeamEvent(mobMob);

		// The overhead panel is created after the position is set and the spawn and team events
		// have run; onAdd listeners run last and see the finished mob.
		mobMob.overheadPanel = UIManager.inst.overheadRoot.AddPanelOPC(mobMob);
		mobMob.overheadPanel.InitAll();
		
		SceneManager.mobManager.CheckCreateSeatIDMob(mobMob);
		SceneManager.mobManager.onAdd.Invoke(mobMob);
	}
	
	/// <summary>
	/// Creates another player's object from a CHRINFO or CHRINFO_AC reply. Spectator teams are
	/// ignored. A reply for the local player number only sets its charge speed passive, and the
	/// local seat or an already-present seat is skipped. The rest follows the mob path: it takes
	/// the request's position, checks range, parks the seat when there is no slot, then creates and
	/// fills the player object.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO(PacketType packetType, ResponsePacket packet)
	{
		var res = (ChrInfoResponsePacket)packet;
		
		// リクエスト要求に入ってたら削除する
		var requestIndex = charaInfoRequestList.FindIndex(item => item.seatId == res.inSeatNumber);
		// As with mobs, the pending request is removed even when the player is then skipped.
		CharaInfoRequest? reqInfo; reqInfo = null;
		if(requestIndex >= 0)
		{
			reqInfo = charaInfoRequestList[requestIndex];
			charaInfoRequestList.RemoveAt(requestIndex);
		}

		// 観戦者なら無視、Me処理
		bool isSpectator = OPCManager.inst.IsSpectator(res.teamType);
		if(isSpectator) return;
		if(res.inPlayerNo == mainPlayer.playerNo)
		{ // インフォメーションでパッシブ情報だけ取得できれば良い
			mainPlayer.FieldPlayerCtrl.SetPassib_chargeSpeed(res.base_chargeSpeed);
			return;
		}

		// 自分のSeatIDだったら戻る
		if(res.inSeatNumber == (int)m_seatNo)
		{
			return;
		}

		// 既にいればはじく
		var opcOpc = opcManager.GetOPCBySeatId(res.inSeatNumber);
		if (opcOpc) { return; }
		// ブラックリスト判定
		bool isBlackList = false;
		// When CheckAddBlackListRegist returns true, the seat is added to BlackListSeatNos once.
		// isBlackList from the same call becomes IsBlackList on the created object.
		if(opcManager.CheckAddBlackListRegist(ref res.inPlayerNo, out isBlackList))
		{
			if(!BlackListManager.BlackListSeatNos.Contains(res.inSeatNumber))
			{ // リスト追加
				BlackListManager.BlackListSeatNos.Add(res.inSeatNumber);
			}
		}

		// スタッフなら常時表示を通す
		bool isEventStaff = (0 != res.eventstaff_type);

		// 最低限取得しておく値
		Vector3 createPos = new Vector3(sqrDisplayPriorityOverThreshold, sqrDisplayPriorityOverThreshold, -10000.0f);
		bool needPrefer = false;
		// Event staff (a non-zero eventstaff_type) get preferred display and skip the range check;
		// without a request they are created at the far default position.
		if(reqInfo != null)
		{ // リクエスト情報あったら触る
			createPos = reqInfo.Value.position;
			needPrefer = reqInfo.Value.forcePrefer || isEventStaff;
		}

		if(!isEventStaff)
		{ // スタッフなら初期表示する
			// 通常プレイヤーは距離を考慮する
			float sqrDistance = Vector3.SqrMagnitude(createPos - PlayerController.inst.transform.position);
			// Unlike mobs, an out-of-range player reply is dropped without a retry entry or any
			// cancel call.
			if(sqrDistance > playerCtrl.sqr_xxxx_recieve_radius)
			{
				return;
			}
		}

		// 枠がなかったら待機に入れる
		bool isSuccess = this.CheckAddOtherPlayer(res.inSeatNumber, createPos, needPrefer, res.teamType);
		// With no free slot, the seat waits in opcInfoReqRetryWaitList for chrInfoReqRetryWaitTime
		// and nothing is created.
		if(!isSuccess)
		{
			opcInfoReqRetryWaitList.Add(new ChrInfoRetryWait(res.inSeatNumber, (Time.time + chrInfoReqRetryWaitTime), needPrefer));
			return;
		}

		// AddNewOPC takes the seat, position, player number, name and alliance number by ref, and
		// the guild number by value.
		opcOpc = opcManager.AddNewOPC(ref res.inSeatNumber, GameConstants.PlayerType.OPC, ref createPos, ref res.inPlayerNo, ref res.inCharaName, res.guild_no, ref res.alli_no);
		opcOpc.stBaseLevel = res.level;
		opcOpc.jobNo = res.inProfession;
		opcOpc.guildName = res.guild_name;
		// For missing hp_rate_100 or teamType, the object keeps its current values.
		opcOpc.stHpRate = res.hp_rate_100 ?? opcOpc.stHpRate;
		opcOpc.fieldPlayer.teamType = res.teamType ?? opcOpc.fieldPlayer.teamType;
		opcOpc.EventstaffType = res.eventstaff_type;
		opcOpc.ReincarnationCount = res.reincarnationCount;
		opcOpc.SetServerStatus_moveSpeed(res.move_speed_rate);
		opcOpc.SetWvWPlayerData(res.WvWRank);
		opcOpc.SetPassib_chargeSpeed(res.base_chargeSpeed);
		opcOpc.ResetAliveTime();
		opcOpc.IsBlackList = isBlackList;
		opcOpc.overheadPanel = UIManager.inst.overheadRoot.AddPanelOPC(opcOpc);
		opcOpc.overheadPanel.InitAll();
		// The auto icon is shown when autorun_status is non-zero.
		opcOpc.ShowAutoIcon(0 != res.autorun_status);

		// The seat is taken off BlackListSeatNos once the object exists, whether or not it was
		// added above. A seat that was added but then skipped for range or slot stays on the list.
		BlackListManager.BlackListSeatNos.Remove(res.inSeatNumber);
		SceneManager.opcManager.onAdd.Invoke(opcOpc);
	}
}
