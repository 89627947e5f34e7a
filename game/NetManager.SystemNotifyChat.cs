/*
 * Turns each server system notification, given as a command string plus positional string
 * arguments, into chat lines, popups, tween messages, WvW log entries and calls into the guild,
 * party, quest, raid, room and event managers. DoSystemNotifyChatLog is the single entry point:
 * one switch maps each command to its handler, and most handlers read fixed argument slots without
 * checking how many arguments arrived. Many handlers first resolve a number into a record from
 * GlobalResources, such as quest, field, item or monster data, and skip their output when the
 * lookup returns null. Some handlers write shared state that other code reads later:
 * GuildManager.permmisionFlag, the player's guild fields, isGuildRoomOpen and the WvW log. The
 * partial class also derives per-frame packet-processing time budgets from the target frame rate
 * and starts the PV reserve check coroutine.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

//NetManager Task系
public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// Each case reads argS by fixed position, so the server must send at least as many arguments
	/// as a case indexes, or the indexer throws. Numeric arguments go through int.Parse, which
	/// throws FormatException on text that is not a number. The method is static, so per-session
	/// values come through the static inst.
	/// </summary>
	static void DoSystemNotifyChatLog(string command, string[] argS)
	{
		switch (command)
		{
		//--------------------------------------------------------
		default:
			// Unknown commands get a visible trace only in development builds and are ignored
			// otherwise.
			if (GameSystemBase.DevelopFlag)
			{
				Chat.AddSystemMessage("UnknownSystemNotifyChat:" + command);
			}
			break;

		//--------------------------------------------------------
		//WvW固定チャット
		case "wvw_fixed_chat":
			{
				// The table key is the prefix plus argS[1]; for example argS[1] = "3" gives
				// "WvWFixedChat3", which GetDefined then resolves to a TableData value.
				string eStr = "WvWFixedChat" + argS[1];
				StringTable.TableData data = (StringTable.TableData)StringTable.GetDefined(eStr);

				// A key that resolves to the dummy entry posts nothing at all.
				if (data == StringTable.TableData.STRING_WVW_FIXEDCHAT_DUMMY)
				{
					break;
				}

				// The rescue phrase number comes from the first value of a constant entry. If the
				// entry or that value is missing, the null-conditional and ?? chain falls back to
				// "101".
				string rescueNo = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WVW_RESCUE_COMMAND_NO)?.value[0] ?? "101";

				string text = StringTable.GetStringTable(data);
				// Only the rescue phrase takes a field name, read from the optional third
				// argument. For example, argS = {"<name>", "101", "12"} formats field 12's
				// field_jname into the text.
				if (argS[1] == rescueNo && argS.Length >= 3)
				{
					int fieldNo;
					if (int.TryParse(argS[2], out fieldNo))
					{
						FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);
						if (field != null)
						{
							// If the field number does not parse or names no field, the text is
							// posted as the raw template with its placeholder left in.
							text = string.Format(text, field.field_jname);
						}
					}
				}

				// argS[0] is passed as the speaker, and the fixed-chat channel type keeps these
				// lines apart from area phrases.
				Chat.AddMessage(argS[0], text, ChatType.WVWFIXED);
				break;
			}
		//--------------------------------------------------------
		// WVW area固定チャット
		// wvw_fixed_chat_area	<プレイヤー名> <StringTable_WVW_AreaFixedChat_Dataキー名>
		case "wvw_fixed_chat_area":
			{
				string eStr = "WvWAreaFixedChat" + argS[1];

				// Enum.IsDefined checks the name first because Enum.Parse throws ArgumentException
				// on an unknown name; unknown area phrase keys are dropped silently.
				if (!Enum.IsDefined(typeof(StringTable.TableData), eStr))
				{
					break;
				}

				StringTable.TableData e = (StringTable.TableData)Enum.Parse(typeof(StringTable.TableData), eStr);
				string text = StringTable.GetStringTable(e);

				Chat.AddMessage(argS[0], text, ChatType.WVWFIXED_AREA);
				break;
			}

		//--------------------------------------------------------
		//全鯖Worldバフメッセージ追加
		case "notify_worldbuf_all":
			{
				// The whole argument array is handed over unchanged, so WorldSpecialBonus alone
				// decides how the arguments are laid out.
				WorldSpecialBonus.AddMsg(argS);
			}
			break;
		//--------------------------------------------------------
		//ギルド加入
		case "notify_guild_add":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI15, argS[0]));
				// The chat message goes out first, and then the guild name tied to argS[0] is
				// refreshed.
				GuildManager.m_inst.JoinMemberGuildNameUpdate(argS[0]);
			}
			break;

		//--------------------------------------------------------
		//ギルド脱退
		case "notify_guild_remove":
			{
				// A removal only refreshes the name and posts no chat line.
				GuildManager.m_inst.JoinMemberGuildNameUpdate(argS[0]);
			}
			break;

		//--------------------------------------------------------
		//ギルド加入申請
		case "notify_guild_application":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI16, argS[0]));
				// Every receiver sees the chat line, but the entry is added to the application
				// list only when the local permission flag is set.
				if (GuildManager.permmisionFlag)
				{
					FriendManager.m_inst.ApplyListAdd(argS[0]);
				}
			}
			break;

		//--------------------------------------------------------
		//ギルド加入募集開始
		case "notify_guild_recruit_start":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI17, argS[0]));
			}
			break;

		//--------------------------------------------------------
		//ギルド加入募集停止
		case "notify_guild_recruit_stop":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI18, argS[0]));
			}
			break;

		//--------------------------------------------------------
		//ギルド情報変更
		case "notify_guild_info_change":
			{
				Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_647));
			}
			break;
		//--------------------------------------------------------
		//ギルド脱退(キャラ削除)
		case "notify_character_removed_guild":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI19));
				// This guard handles an empty argument array; the second line appears only when a
				// guild name came with the notification.
				var guildName = argS.Length < 1 ? string.Empty : argS[0];
				if (guildName != string.Empty)
				{
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_651), guildName));
				}
				// ギルド情報削除とエンブレム削除を追加
				var ctrl = PlayerController.inst;
				// The local player's guild name and guild and alliance numbers are cleared before
				// LifeBarUpdate runs, so that call reads the cleared values.
				ctrl.guildName = string.Empty;
				ctrl.fieldPlayer.guildNo = 0;
				ctrl.fieldPlayer.alliNo = 0;
				ctrl.LifeBarUpdate(true, true);
			}
			break;
		//--------------------------------------------------------
		//ギルド権限変更
		case "notify_character_changed_guild_permission":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI20));
				// The flag is inverted rather than set from an argument, so the local value
				// depends on receiving each permission change exactly once.
				GuildManager.permmisionFlag = !GuildManager.permmisionFlag;
			}
			break;
		//--------------------------------------------------------
		//パーティー加入
		case "notify_party_join":
			{
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_472), argS[0]));
				// The same formatted string goes to chat and to the inform window, which is called
				// with false here.
				UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_472), argS[0]), false);
			}
			break;

		//--------------------------------------------------------
		//パーティー脱退
		case "notify_party_leave":
			{
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_474), argS[0]));
				UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_474), argS[0]), false);
			}
			break;

		//--------------------------------------------------------
		//パーティー追放
		case "notify_party_expel":
			{
				Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_473));
				// Expulsion changes state only while logged in. Inside a quest map the player is
				// forced back to the entrance and the party reset below is skipped; otherwise the
				// party info is reset and the accept info is requested again.
				if (inst.isLogin)
				{
					if (QuestMapController.instance != null)
					{
						QuestMapController.instance.ReturnEntrance(QuestMapController.ReturnType.Forcing);
					}
					else if (PartyManager.inst != null)
					{
						PartyManager.inst.MyPartyInfoReset();
						PartyManager.inst.GetPartyAcceptInfo();
					}
				}
			}
			break;

		//--------------------------------------------------------
		//一部メンバーのフィールド依存レベルアップ制限を更新
		case "notify_party_updated_lvsync":
			{
				Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_471));
			}
			break;

		//--------------------------------------------------------
		//パーティー解散
		case "notify_area_party_diss":
			{
				Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_475));
				if (PartyManager.inst != null)
				{
					// On disband only the local party info is reset; no new accept info is
					// requested.
					PartyManager.inst.MyPartyInfoReset();
				}

			}
			break;

		//--------------------------------------------------------
		//パーティーリーダー変更
		case "notify_area_party_sece":
			{
				// This case formats the second argument, argS[1], into the same STRING_474
				// template that the leave case uses.
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_474), argS[1]));
			}
			break;

		//--------------------------------------------------------
		//ギルドレベルアップ
		case "notify_guild_levelup":
			{
				Chat.AddSystemMessage(string.Format(StringTable.SystemUI45, argS[0]));
			}
			break;

		//--------------------------------------------------------
		//ゲームメールを受信した
		case "notify_mail_recieve":
			{
				// Friend mail goes to the shared mail task with the Friend type; guild mail
				// further down uses the Guild type.
				CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.Friend);
			}
			break;

		//--------------------------------------------------------
		//gmメールを受信した
		case "notify_gm_mail_recieve":
			{
				// GM mail notices are dropped on WvW and sport servers. If no current server info
				// is set, this check passes and the notice can still show.
				if ((ServerInfo.currentServerInfo != null) && (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) || GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo)))
				{
					break;
				}
				if (GameSystemBase.NotifyEnable)
				{
					// With notifications on, three things happen together: a GM_MAIL tween message
					// is queued, the mail menu icon is added and the GM notify flag is set.
					TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(StringTable.GetStringTable(StringTable.TableData.STRING_2490),ApplyMessage.TYPE.GM_MAIL));
					MenuIconExec.AddIcon(MenuIconDatas.IconKind.Mail);
					MailNotifyWindow.SetNotifyFlag(MailNotifyWindow.NotifyType.GM, true);
				}
				break;
			}

		//--------------------------------------------------------
		//クエスト受注
		case "notify_quest_accept":
			{
				// Unknown quest numbers are ignored. For a known quest, OnAcceptQuest runs even
				// when the locale check hides the chat line.
				int questNo = int.Parse(argS[0]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null)
				{
					if (questData.isPermitLocale)
					{
						Chat.AddSystemMessage(string.Format(StringTable.SystemUI46, questData.quest_name));
					}
					GameSystem.inst.questManager.OnAcceptQuest(questNo);
				}

				break;
			}

		//--------------------------------------------------------
		//クエスト中止
		case "notify_quest_stop":
			{
				// This handler matches the accept case, with a stop message and OnStopQuest.
				int questNo = int.Parse(argS[0]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null)
				{
					if (questData.isPermitLocale)
					{
						Chat.AddSystemMessage(string.Format(StringTable.SystemUI47, questData.quest_name));
					}
					GameSystem.inst.questManager.OnStopQuest(questNo);
				}

				break;
			}

		//--------------------------------------------------------
		//クエストクリア
		case "notify_quest_finish":
			{
				// A clear only calls OnClearQuest for known quests and posts no chat line here.
				int questNo = int.Parse(argS[0]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null)
				{
					GameSystem.inst.questManager.OnClearQuest(questNo);
				}

				break;
			}

		//--------------------------------------------------------
		//全鯖クエスト進捗：アイテム収集型
		case "notify_world_quest_item_clear":
			{
				int questNo = int.Parse(argS[0]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null && questData.isPermitLocale)
				{
					// The three target item slots line up with argS[1] to argS[3]. Each slot with
					// a positive count posts one line. A slot is parsed only while the loop
					// reaches it, so argS needs four entries.
					QuestTargetInfo[] targetArray = new QuestTargetInfo[3]
					{
						questData.targetItem1,
						questData.targetItem2,
						questData.targetItem3
					};

					for (int i = 0; i < targetArray.Length; ++i)
					{
						int count = int.Parse(argS[i + 1]);
						ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(targetArray[i].id);
						if (itemData != null && count > 0)
						{
							Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_2922), itemData.jpName));
						}
					}
				}
				break;
			}

		//--------------------------------------------------------
		//全鯖クエストクリア
		case "notify_world_quest_clear":
			{
				int questNo = int.Parse(argS[0]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null && questData.isPermitLocale)
				{
					// Guerrilla raid quests post their clear line only while GuerrillaNotifyEnable
					// is set; other quests always post it.
					bool isNotifyEnable = true;
					// ゲリラはゲリラ時間のみ
					if (questData.isGuerrillaRaidQuest)
					{
						isNotifyEnable = GameSystemBase.GuerrillaNotifyEnable;
					}

					if (isNotifyEnable)
					{
						Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_2923), questData.quest_name));
					}
				}

				// UI開通チェック
				if (SceneManager.portalManager != null)
				{
					CommonUtilBase.StartCoroutine(SceneManager.portalManager.PortalUnlockCheck());
				}
				break;
			}

		//--------------------------------------------------------
		//ポータル開通チェック
		case "notify_portal_unlock_check":
			{
				// UI開通チェック
				if (SceneManager.portalManager != null)
				{
					CommonUtilBase.StartCoroutine(SceneManager.portalManager.PortalUnlockCheck());
				}
				break;
			}

		//--------------------------------------------------------
		//全鯖クエスト開催通知
		case "notify_world_quest_start":
			{
				int questNo = int.Parse(argS[0]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null && questData.isPermitLocale)
				{
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_2924), questData.quest_name));
				}
			}
			break;

		//--------------------------------------------------------
		//討伐クエンスト進捗更新
		case "notify_que_def":
			{
				int questNo = int.Parse(argS[0]);
				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);

				if (questData != null && questData.isPermitLocale)
				{
					QuestTargetInfo[] targetArray = new QuestTargetInfo[3]
					{
						questData.targetMob1,
						questData.targetMob2,
						questData.targetMob3
					};

					// All three progress values are parsed before the loop, so each must be
					// numeric even when its slot has no target.
					int[] progArray = new int[3]
					{
						int.Parse(argS[1]),
						int.Parse(argS[2]),
						int.Parse(argS[3])
					};

					for (int i = 0; i < targetArray.Length; ++i)
					{
						int prog = progArray[i];
						if (prog > 0)
						{
							Monster targetData = GlobalResources.GLOBAL_RESOURCES.monsterData.find(targetArray[i].id);
							if (targetData != null)
							{
								// For example, argS = {"500", "3", "0", "0"} posts only slot 0 as
								// "<STRING_2778> <monster>[3/<num>]" and records progress 3 for
								// that monster. Slots with zero progress change nothing.
								Chat.AddSystemMessage(string.Format("{0} {1}[{2}/{3}]",
										StringTable.GetStringTable(StringTable.TableData.STRING_2778),
										targetData.monster_jname,
										prog,
										targetArray[i].num));

								SceneManager.questProgressManager.SetTargetMobInfo(questNo, targetArray[i].id, prog);
							}
						}
					}

					// The progress check is reserved once after all three slots, with zero delay
					// and the DEFEAT type.
					SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFEAT);
					// 進捗データ送信だけだと受注チェックできていないNPCに進捗マークが出ないので
					// 受注チェック再実行
					SceneManager.fieldObjectManager.SetQuestState(questNo, true);
				}
				break;
			}

		//--------------------------------------------------------
		//採集クエンスト進捗更新
		case "notify_que_col":
			{
				int questNo = int.Parse(argS[0]);
				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);

				if (questData != null && questData.isPermitLocale)
				{
					QuestTargetInfo[] targetArray = new QuestTargetInfo[3]
					{
						questData.targetItem1,
						questData.targetItem2,
						questData.targetItem3
					};

					// This is the collection form of the defeat handler. It uses the item slots,
					// the STRING_2779 label, SetTargetItemInfo and the COLLECT reserve type.
					int[] progArray = new int[3]
					{
						int.Parse(argS[1]),
						int.Parse(argS[2]),
						int.Parse(argS[3])
					};

					for (int i = 0; i < targetArray.Length; ++i)
					{
						int prog = progArray[i];
						if (prog > 0)
						{
							ItemElement targetData = GlobalResources.GLOBAL_RESOURCES.itemData.find(targetArray[i].id);
							if (targetData != null)
							{
								Chat.AddSystemMessage(string.Format("{0} {1}[{2}/{3}]",
										StringTable.GetStringTable(StringTable.TableData.STRING_2779),
										targetData.jpName,
										prog,
										targetArray[i].num));

								SceneManager.questProgressManager.SetTargetItemInfo(questNo, targetArray[i].id, prog);
							}
						}
					}

					SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.COLLECT);
					// 進捗データ送信だけだと受注チェックできていないNPCに進捗マークが出ないので
					// 受注チェック再実行
					SceneManager.fieldObjectManager.SetQuestState(questNo, true);
				}
				break;
			}

		//--------------------------------------------------------
		//全鯖ボス討伐クエスト進捗
		case "notify_world_boss_quest_defeat":
			{
				int questNo = int.Parse(argS[0]);
				// bossIndex indexes a three-slot array directly, so it must be 0, 1 or 2 or the
				// array access throws.
				int bossIndex = int.Parse(argS[1]);

				QuestElement questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
				if (questData != null && questData.isPermitLocale)
				{
					QuestTargetInfo[] targetArray = new QuestTargetInfo[3]
					{
						questData.targetMob1,
						questData.targetMob2,
						questData.targetMob3
					};

					Monster targetData = GlobalResources.GLOBAL_RESOURCES.monsterData.find(targetArray[bossIndex].id);
					if (targetData != null)
					{
						Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_2925), targetData.monster_jname));
					}

					// 進捗データ送信だけだと受注チェックできていないNPCに進捗マークが出ないので
					// 受注チェック再実行
					SceneManager.fieldObjectManager.SetQuestState(questNo, true);
				}
				break;
			}

		//--------------------------------------------------------
		//ゲリラ通知
		case "notify_guerrilla_accept":
			{
				// The quest number is parsed before the enable check, so a non-numeric argument
				// throws even while guerrilla notices are off.
				var questNo = int.Parse(argS[0]);
				if (GameSystemBase.GuerrillaNotifyEnable)
				{
					var gQuestData = GlobalResources.GLOBAL_RESOURCES.questData.find(questNo);
					if (gQuestData != null)
					{
						if (gQuestData.isPermitLocale == true)
						{
							// The check is keyed by main player number and quest number. When it
							// passes, that key is set to 1 before the popup shows.
							if (QuestUtilBase.isGuerrillaAcceptNotify(inst.mainPlayer.playerNo, questNo))
							{
								QuestUtilBase.SetIntGuerrillaAccept(inst.mainPlayer.playerNo, questNo, 1);
								UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_2793), gQuestData.quest_name), true);
							}
						}
					}
				}
			}
			break;

		//--------------------------------------------------------
		//準備区域陥落通知
		case "notify_fort_owner_change":
			if (TowerAttackController.m_inst != null)
			{
				// With no tower attack controller active, the notification is dropped.
				TowerAttackController.m_inst.RecieveCrystalBreak(argS);
			}
			break;

		//--------------------------------------------------------
		//準備区域奪取完了通知
		case "notify_siege_finish":
			if (TowerAttackController.m_inst != null)
			{
				TowerAttackController.m_inst.FinishRecieve(argS);
			}
			break;

		//--------------------------------------------------------
		// 新規ログインボーナス
		case "notify_world_login_bonus":
			{
				if (GameSystemBase.NotifyEnable == false)
				{
					break;
				}

				// The cast on null picks the Action<bool> overload, so the dialog has no callback;
				// argS[0] is shown and the title is empty.
				UGUI.OkDialog.Create((Action<bool>)null, string.Empty, argS[0], UGUI.DialogBase.BackgroundType.BlurButton);
				break;
			}

		//--------------------------------------------------------
		// 準備区域で包囲UI通知
		case "notify_siege_activate":
			// The siege message is gated on its own flag, separate from NotifyEnable.
			if (GameSystemBase.SiegeNotifyEnable)
			{
				Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_3501));
			}
			break;

		//--------------------------------------------------------
		//テクニカルバトル報酬通知
		case "notify_techbtl_gain":
			{
				if (TechBattleRoomController.instance != null)
				{
					// Exactly two arguments mean a single reward with InventoryType.Item. Any
					// other count is read as groups of three, with the third value cast to
					// InventoryType.
					if (argS.Length == 2)
					{
						TechBattleRoomController.instance.AddRewardItem(int.Parse(argS[0]), int.Parse(argS[1]), InventoryType.Item);
					}
					else
					{
						// i + 2 < Length drops an incomplete trailing group. For example, 7
						// arguments process i = 0 and i = 3 and ignore the seventh, and 1 argument
						// processes nothing.
						for (int i = 0; i + 2 < argS.Length; i += 3)
						{
							TechBattleRoomController.instance.AddRewardItem(int.Parse(argS[i]), int.Parse(argS[i + 1]), (InventoryType)int.Parse(argS[i + 2]));
						}
					}
				}
			}
			break;

		//--------------------------------------------------------
		//テクニカルバトル進捗通知
		case "notify_techbtl_progress":
			if (TechBattleRoomController.instance != null)
			{
				TechBattleRoomController.instance.MobKillCount = int.Parse(argS[0]);
				TechBattleRoomController.instance.MobRemainCount = int.Parse(argS[1]);
				// The player's own kill count is optional and defaults to 0 when only two
				// arguments arrive.
				TechBattleRoomController.instance.MobMyKillCount = (argS.Length < 3) ? 0 : int.Parse(argS[2]);
			}
			break;

		//--------------------------------------------------------
		//能動的ギルドマスター移譲申請
		case "notify_new_guild_master_ask":
			// Two table strings are joined with a newline into one chat line before the request is
			// added to the application list.
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_469) + "\n" + StringTable.GetStringTable(StringTable.TableData.STRING_453));
			FriendManager.m_inst.ApplyListAddGuildMaster(argS[0]);
			break;

		//--------------------------------------------------------
		//ギルドマスター移譲受諾(承認)結果通知、Chat.AddSystemMessage(メール)
		case "notify_new_guild_master_ans_no":
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1003), argS[0]));
			break;

		//--------------------------------------------------------
		//ギルドマスター変更、Chat.AddSystemMessage(メール)
		case "notify_guild_info_master_change":
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_701), argS[0]));
			break;

		//--------------------------------------------------------
		//ギルドサブマスター任命、Chat.AddSystemMessage(メール)
		case "notify_guild_sub_master_enable":
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_648), argS[0]));
			break;

		//--------------------------------------------------------
		//ギルドサブマスター変更、Chat.AddSystemMessage(メール)
		case "notify_guild_sub_master_disable":
			Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_649), argS[0]));
			break;

		//--------------------------------------------------------
		// ACSHOP に新商品
		case "notify_newsale":
			// The sale icon is skipped on platforms whose settings set IgnoreACShop.
			if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
			{
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.Sale);
			}
			break;

		//--------------------------------------------------------
		//WvW 聖域扉の召喚
		case "wvw_announce_sp_summon":
			{
				int fieldNo = int.Parse(argS[0]);
				// argS[1] is skipped. The gate type number is formatted as a raw integer next to
				// the field name.
				int gateDefType = int.Parse(argS[2]);
				FieldElement fElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);

				if (fElement != null)
				{
					// One formatted message feeds the tween queue, chat and the WvW log, in that
					// order.
					string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4166), fElement.field_jname, gateDefType);
					TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
					Chat.AddSystemMessage(msg);
					WvWLog.AddMessage(msg);
				}
			}
			break;

		//--------------------------------------------------------
		//WvW 聖域扉の暗殺
		case "wvw_announce_sp_summon_die":
			{
				int fieldNo = int.Parse(argS[0]);
				int gateDefType = int.Parse(argS[2]);
				FieldElement fElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);

				if (fElement != null)
				{
					// This case matches the summon case but uses the STRING_4167 template.
					string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4167), fElement.field_jname, gateDefType);
					TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
					Chat.AddSystemMessage(msg);
					WvWLog.AddMessage(msg);
				}
			}
			break;

		//--------------------------------------------------------
		//WvW包囲バフ有効化通知
		case "notify_wvw_activate":
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_4168));
			// The string is fetched again for the WvW log, so chat and log get the same text.
			WvWLog.AddMessage(StringTable.GetStringTable(StringTable.TableData.STRING_4168));
			break;

		//--------------------------------------------------------
		//WvW包囲バフ失効ｰ通知
		case "notify_wvw_finish":
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_4169));
			WvWLog.AddMessage(StringTable.GetStringTable(StringTable.TableData.STRING_4169));
			// The end-of-WvW task starts as a coroutine on GameSystem.inst after the finish
			// message is logged.
			GameSystem.inst.StartCoroutine(WvWLogoutWindow.EndWvWTask());
			break;

		//--------------------------------------------------------
		//WvW目的地
		case "wvw_announce_obj":
			{
				int fieldNo = int.Parse(argS[0]);
				int hpPercent = int.Parse(argS[2]);
				int forceNo = int.Parse(argS[3]);
				int objectNo = int.Parse(argS[4]);

				// Only players whose team type, as an int, equals forceNo see the objective
				// message; argS[1] is not read.
				if ((int)PlayerController.inst.fieldPlayer.teamType == forceNo)
				{
					FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);
					WvWObjectElement obElement = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindByID(objectNo);

					if ((fieldElement != null) && (obElement != null))
					{
						// If the object has none of the three type flags, objName stays empty and
						// the message is still sent.
						string objName = string.Empty;

						//オブジェクトタイプの判別
						if (obElement.isObeliskObject)
						{
							objName = StringTable.GetStringTable(StringTable.TableData.STRING_4171);	//塔
						}
						else if (obElement.isGateDefObject)
						{
							objName = StringTable.GetStringTable(StringTable.TableData.STRING_4172);		//門
						}
						else if (obElement.isCoreObject)
						{
							objName = StringTable.GetStringTable(StringTable.TableData.STRING_4173);		//結晶
						}

						string hpMsg = string.Empty;
						// The HP bands are above 70, 41 to 70, 21 to 40, and 20 or less, which
						// includes negative values. For example, 45 percent selects STRING_4175.
						if (hpPercent > 70)
						{
							hpMsg = StringTable.GetStringTable(StringTable.TableData.STRING_4174);
						}
						else if (hpPercent > 40)
						{
							hpMsg = StringTable.GetStringTable(StringTable.TableData.STRING_4175);
						}
						else if (hpPercent > 20)
						{
							hpMsg = StringTable.GetStringTable(StringTable.TableData.STRING_4176);
						}
						else
						{
							hpMsg = StringTable.GetStringTable(StringTable.TableData.STRING_4177);
						}

						string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4170), fieldElement.field_jname, objName, hpMsg);

						TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
						Chat.AddSystemMessage(msg);
						WvWLog.AddMessage(msg);
					}
				}
			}
			break;

		//--------------------------------------------------------
		//WvW結晶変化数
		case "notify_wvw_crystal":
			{
				int addCount = int.Parse(argS[0]);
				string emMsg = string.Empty;
				// The sign picks the gain or loss template, and zero posts nothing. For example,
				// -3 selects STRING_4179 and formats 3, because the value is passed through
				// Mathf.Abs.
				if (addCount > 0)
				{
					emMsg = StringTable.GetStringTable(StringTable.TableData.STRING_4178);
				}
				else if (addCount < 0)
				{
					emMsg = StringTable.GetStringTable(StringTable.TableData.STRING_4179);
				}

				if (emMsg != string.Empty)
				{
					string msg = string.Format(emMsg, Mathf.Abs(addCount));
					UGUI.InformTextWindow.ShowText(msg, true);
					Chat.AddSystemMessage(msg);
					WvWLog.AddMessage(msg);
				}
			}

			break;

		//--------------------------------------------------------
		//WvW奪取
		case "wvw_occupy_announce":
			{
				int fieldNo = int.Parse(argS[0]);
				int forceNo = int.Parse(argS[1]);
				int ctrlType = int.Parse(argS[2]);

				FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);
				if (fieldElement != null)
				{
					string nationName = string.Empty;

					// Only force numbers 1 to 3 have names. Any other value posts no message, but
					// the force update below can still run.
					if (forceNo == 1)
					{
						nationName = StringTable.GetStringTable(StringTable.TableData.STRING_4078);
					}
					else if (forceNo == 2)
					{
						nationName = StringTable.GetStringTable(StringTable.TableData.STRING_4079);
					}
					else if (forceNo == 3)
					{
						nationName = StringTable.GetStringTable(StringTable.TableData.STRING_4080);
					}

					if (nationName != string.Empty)
					{
						string msg = string.Empty;
						// ctrlType 1 uses a template with the nation first, and every other value
						// uses one with the field first.
						if (ctrlType == 1)
						{
							msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4181), nationName, fieldElement.field_jname);
						}
						else
						{
							msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4180), fieldElement.field_jname, nationName);
						}

						//重複判定
						bool isApplyMessage = true;
						int logCount = 0;
						for (int i = WvWLog.Instance.Log.Count - 1; i >= 0; i--)
						{
							if (logCount >= 2)
							{
								break;
							}

							if (WvWLog.Instance.Log[i] == msg)
							{
								isApplyMessage = false;
								break;
							}

							logCount++;
						}

						//メッセージ出力
						if (isApplyMessage)
						{
							TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
							Chat.AddSystemMessage(msg);
							WvWLog.AddMessage(msg);
						}
					}
				}

				//現在のフィールドに関係する場合のみ勢力を更新
				int currentFieldNo = inst.channelFieldNo;
				// The force update is separate from the message. It runs when the notice is for
				// the current field, or when ctrlType is 1 and the current field is affected by a
				// core field, even if the message was suppressed or the field was unknown.
				if (fieldNo == currentFieldNo || (ctrlType == 1 && GlobalResources.GLOBAL_RESOURCES.wvwFieldData.IsAffectedByCoreField(currentFieldNo)))
				{
					SceneManager.wvwForceObjectManager.SetForceType(forceNo);
				}
			}
			break;

		//--------------------------------------------------------
		//WvWの報償地域（自エリア限定）
		case "wvw_announce_routine":
			{
				CompactDictionary<int, int> ForceList = new CompactDictionary<int, int>();

				//リストに入れる
				for (int i = 0; i < argS.Length - 1; i += 2)
				{
					int forceNo = int.Parse(argS[i]);
					int controlCount = int.Parse(argS[i + 1]);
					ForceList.Add(forceNo, controlCount);
				}

				// Each part ends with a space, and forces with no name are skipped. The log gets
				// the same text as chat.
				string msg = StringTable.GetStringTable(StringTable.TableData.STRING_4182) + " ";
				foreach (var item in ForceList.GetEnumerable())
				{
					string nationName = WvWForceInfoControler.GetForceName(item.Key);
					if (string.IsNullOrEmpty(nationName) == false)
					{
						msg += string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4183), nationName, item.Value) + " ";
					}
				}

				Chat.AddSystemMessage(msg);
				WvWLog.AddMessage(msg);
			}
			break;

		//--------------------------------------------------------
		//ユーザーレイド開始通知
		case "notify_user_raid_start":
			{
				int actId = int.Parse(argS[0]);
				int eventFieldId = int.Parse(argS[1]);
				int userRaidCount = int.Parse(argS[2]);
				string playerName = argS[3];

				// With raid notices on, the total count is saved every time, before and apart from
				// the duplicate check keyed by main player number and actId.
				if (GameSystemBase.RaidNotifyEnable)
				{
					//開放数替え
					UserRaidUtil.SaveUserRaidTotalNum(userRaidCount);

					//重複チェック
					if (UserRaidUtil.isUserRaidStartNotify(inst.mainPlayer.playerNo, actId))
					{
						//開始済み
						UserRaidUtil.SetIntUserRaidStart(inst.mainPlayer.playerNo, actId, 1);

						//メッセージ表示
						var field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(eventFieldId);
						if (field != null)
						{
							var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4350), playerName, field.field_jname);
							UGUI.InformTextWindow.ShowText(msg, true);
							Chat.AddSystemMessage(msg);
						}
					}
				}
			}
			break;
		case "notify_user_raid_clear":
		{
			int eventFieldId = int.Parse(argS[0]);
			int userRaidClearCount = int.Parse(argS[1]);
			int clearIdLength = argS.Length;
			// When fewer than three arguments arrive, clearId is -1, which skips the duplicate
			// check and always shows the message.
			int clearId = (clearIdLength < 3) ? -1 : int.Parse(argS[2]);

			if (GameSystemBase.RaidNotifyEnable)
			{
				//開放数替え
				UserRaidUtil.SaveUserRaidTotalNum(userRaidClearCount);

				//重複チェック
				bool isSendMessage = true;
				if (clearId >= 0)
				{
					if (UserRaidUtil.isUserRaidClearNotify(inst.mainPlayer.playerNo, clearId))
					{
						isSendMessage = true;

						UserRaidUtil.SetIntUserRaidClear(inst.mainPlayer.playerNo, clearId, 1);
					}
					else
					{
						isSendMessage = false;
					}
				}

				//メッセージ表示
				if (isSendMessage)
				{
					// The event field number is formatted directly as a number, not as a field
					// name.
					var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4351), eventFieldId);
					UGUI.InformTextWindow.ShowText(msg, true);
					Chat.AddSystemMessage(msg);
				}
			}
		}
		break;
		case "notify_user_raid_acc_clear":
		{
			int clearId = int.Parse(argS[0]);
			int alertCount = int.Parse(argS[1]);
			int userRaidCount = int.Parse(argS[2]);

			if (GameSystemBase.RaidNotifyEnable)
			{
				//開放数替え
				UserRaidUtil.SaveUserRaidTotalNum(userRaidCount);

				//重複チェック
				if (UserRaidUtil.isUserRaidClearNotify(inst.mainPlayer.playerNo, clearId))
				{
					UserRaidUtil.SetIntUserRaidClear(inst.mainPlayer.playerNo, clearId, 1);

					//メッセージ表示
					var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4352), alertCount);
					UGUI.InformTextWindow.ShowText(msg, true);
					Chat.AddSystemMessage(msg);
				}
			}
		}
		break;
		case "notify_user_raid_fail":
		{
			int alertCount = int.Parse(argS[0]);

			int userRaidCountLength = argS.Length;
			// Both counts are optional and default to -1. The total is saved only when it is above
			// zero, so a zero or missing count leaves the stored total unchanged.
			int userRaidCount = (userRaidCountLength < 2) ? -1 : int.Parse(argS[1]);

			int clearIdLength = argS.Length;
			int clearId = (clearIdLength < 3) ? -1 : int.Parse(argS[2]);

			if (GameSystemBase.RaidNotifyEnable)
			{
				// 開放数替え
				if (userRaidCount > 0)
				{
					UserRaidUtil.SaveUserRaidTotalNum(userRaidCount);
				}

				// 重複チェック
				bool isSendMessage = true;
				// The duplicate check runs only when a clear id was sent and uses the
				// fail-specific check and set pair.
				if (clearId >= 0)
				{
					if (UserRaidUtil.isUserRaidFailNotify(inst.mainPlayer.playerNo, clearId))
					{
						isSendMessage = true;

						UserRaidUtil.SetIntUserRaidFail(inst.mainPlayer.playerNo, clearId, 1);
					}
					else
					{
						isSendMessage = false;
					}
				}

				// メッセージ表示
				if (isSendMessage)
				{
					var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4353), alertCount);
					UGUI.InformTextWindow.ShowText(msg, true);
					Chat.AddSystemMessage(msg);
				}
			}
		}
		break;

		//--------------------------------------------------------
		//ギルドメール通知
		case "notify_guild_mail_recieve":
			CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.Guild);
			break;

		//--------------------------------------------------------
		//ギルドルーム開放
		case "notify_guild_room_open":
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_804));
			// The flag lives on the shared instance, so code reading inst.isGuildRoomOpen sees the
			// room as open from here on.
			inst.isGuildRoomOpen = true;
			break;

		//--------------------------------------------------------
		//ギルドルーム設備の設定が変わったことを通知
		case "notify_guild_layout_change":
			// Variables declared directly in a switch section share the whole switch block's
			// scope; that is why the room task names below get numeric suffixes.
			var mapNo = 0;
			var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("GuildRoomMapNo");
			if (constElement != null)
			{
				// If the constant is missing or does not parse, mapNo stays 0, and the prompt then
				// shows only when channelFieldNo is also 0.
				int.TryParse(constElement.value[0], out mapNo);
			}
			if (mapNo == inst.channelFieldNo)
			{
				// The lambda captures mapNo, and the move to the next channel starts only when the
				// window's callback runs, not when the notification arrives.
				var resCo = (System.Action)(() =>
				{
					inst.StartCoroutine(inst.ResCoWindowMoveToNextChannelTask(mapNo));
				});
				OKWindowWithMultiMessage.Create(resCo, StringTable.GetStringTable(StringTable.TableData.STRING_4651), StringTable.GetStringTable(StringTable.TableData.STRING_4897));
			}
			break;

		//--------------------------------------------------------
		//マイルーム設備の設定が変わったことを通知
		case "notify_myroom_layout_change":
			// A new task object is created and executed for each notification.
			var myRoomLayoutChangeTask = new MyRoomEdit.MyRoomLayoutChangeTask();
			myRoomLayoutChangeTask.Execute();
			break;

		//--------------------------------------------------------
		//マイルーム所有者がログアウトしたことを通知
		case "notify_myrooom_owner_logout":
			var myRoomKickedOutTask = new MyRoomEdit.MyRoomKickedOutTask();
			// All three room notices share one kicked-out task class and differ only in the
			// message string passed to Execute.
			myRoomKickedOutTask.Execute(StringTable.GetStringTable(StringTable.TableData.STRING_5200));
			break;

		//--------------------------------------------------------
		//マイルームの公開状態が変わったことを通知
		case "notify_myrooom_change_type":
			var myRoomKickedOutTask2 = new MyRoomEdit.MyRoomKickedOutTask();
			myRoomKickedOutTask2.Execute(StringTable.GetStringTable(StringTable.TableData.STRING_5210));
			break;

		//--------------------------------------------------------
		//マイルームに訪問可能かどうかが変わったことを通知
		case "notify_myroom_remove_friend":
			var myRoomKickedOutTask3 = new MyRoomEdit.MyRoomKickedOutTask();
			myRoomKickedOutTask3.Execute(StringTable.GetStringTable(StringTable.TableData.STRING_5213));
			break;

		//--------------------------------------------------------
		//課題：ポータルオープン
		case "notify_challlange_portal":
			Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.STRING_3736));
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.STRING_3736), true);
			break;
		//--------------------------------------------------------
		//シヴィルウォー：開始
		case "notify_sangokusi_start":
			if (NicoEventMenuManager.m_instance != null)
			{
				NicoEventMenuManager.m_instance.CreateStartEffect();
			}
			break;
		//--------------------------------------------------------
		//シヴィルウォー：終了
		case "notify_sangokusi_finish":
			if (NicoEventMenuManager.m_instance != null)
			{
				NicoEventMenuManager.m_instance.CreateFinishEffect();
			}
			break;

		//--------------------------------------------------------
		//サイバーテロ：開始
		case "notify_ev201509_start":
			// The controller is tested through its implicit conversion to bool before the effect
			// is created.
			if (GameSystem.inst.battleRoyaleEventController)
			{
				GameSystem.inst.battleRoyaleEventController.CreateStartEffect();
			}
			break;
		//--------------------------------------------------------
		//サイバーテロ：終了
		case "notify_ev201509_finish":
			if (GameSystem.inst.battleRoyaleEventController)
			{
				GameSystem.inst.battleRoyaleEventController.CreateFinishEffect();
			}
			break;

		//--------------------------------------------------------
		//パーティ獲得EXPモード変更
		case "notify_switch_party_exp_type":
			int partyExpModeNum = int.Parse(argS[0]);
			// The cast to the enum does not check range, so an unknown number reaches
			// ShowChangePartyTypeMessage as an undefined enum value.
			PartyMessage.ShowChangePartyTypeMessage((PartyMessage.PartyExpMode)partyExpModeNum);
			break;
		//--------------------------------------------------------
		//獲得経験値倍率の実行結果
		case "exec_gain_exp_rate":
			{
				var resultExecGainExpRate = (ServerApiResult)int.Parse(argS[0]);
				// Only two result codes show a yellow notice; every other result is ignored
				// without output.
				switch (resultExecGainExpRate)
				{
					case ServerApiResult.ExecGainExpRate_OkNonStart:
						UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.STRING_260), true, Color.yellow);
						break;
					case ServerApiResult.ExecGainExpRate_OkLimited:
						UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.STRING_5458), true, Color.yellow);
						break;
					default:
						break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// システムパケットの処理最大時間(ms)
	/// </summary>
	float systemPacketExecMaxTime
	{
		get
		{
			// The per-frame budget for system packets is the overall packet budget scaled by
			// fadeTime.
			return allPacketExecMaxTime * fadeTime;
		}
	}

	/// <summary>
	/// パケットの処理最大時間(ms)
	/// </summary>
	float allPacketExecMaxTime
	{
		get
		{
			// The budget is half of one frame in milliseconds, with the frame rate capped at 60
			// and a non-positive target treated as 60. For example, a target of 30 gives 1000 / 30
			// * 0.5 ≈ 16.7 ms, while 120 or -1 gives 1000 / 60 * 0.5 ≈ 8.3 ms.
			return 1000f / Mathf.Min((Application.targetFrameRate > 0) ? Application.targetFrameRate : 60, 60) * 0.5f;
		}
	}

	Coroutine CheckPvReserve()
	{
		// The coroutine runs on this MonoBehaviour, and the returned handle lets the caller yield
		// on it or stop it.
		return StartCoroutine(CheckPvReserveInternal());
	}
}
