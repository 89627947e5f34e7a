/*
 * Provides an in-game IMGUI test panel for the weekly defense battle, split into four pages that
 * the arrow buttons cycle through. Each pass of OnGUI_Draw lays out the current page, reads its
 * text fields back into integer fields, and turns button presses into either system chat commands
 * or coroutines. The coroutines call CommonApi request methods and post their results to chat as
 * system messages, and room coroutines may go on to enter the battle map. The caller must invoke
 * OnGUI_Draw from an OnGUI pass, because GUILayout works only there.
 */
using System.Collections;
using UnityEngine;

public class DefenseDebug : MonoBehaviour
{
	/// <summary>
	/// Index of the page shown, kept in 0..stateMax-1 by the arrow buttons, which wrap around at
	/// both ends.
	/// </summary>
	private int state;

	/// <summary>
	/// Recovery-item use count sent by the set-count button, kept by its +1/-1 buttons in
	/// 0..GetUseRecoverItemUseMax().
	/// </summary>
	private int useCount;

	private int stateMax = 4;

	/// <summary>
	/// Entry ticket count sent by the two set-ticket buttons; it is only clamped when a +1/-1
	/// button is pressed, so this starting value is not checked against the configured maximum.
	/// </summary>
	private int stamina = 3;

	/// <summary>
	/// Each input string pairs with the int field below it; the string holds what the tester typed,
	/// and the int is re-parsed from it on every pass of the page.
	/// </summary>
	private string inputScore = "-1";

	/// <summary>
	/// Score sent with win/loss reports; -1 means no score argument is sent.
	/// </summary>
	private int score = -1;

	private int id = 1;

	private string inputID = "1";

	private int rankingID = 1;

	private string inputRankingID = "1";

	private int dataNo = 1;

	private string inputDataNo = "1";

	private int rewardRankingID = 1;

	private string inputRewardRankingID = "1";

	/// <summary>
	/// Item number used by the recovery-item button; the text field below starts with the same
	/// digits, so both agree before the first parse.
	/// </summary>
	private int useItemNo = 900000309;

	private string inputUseItemNo = "900000309";

	/// <summary>
	/// Reads the ticket cap from the first value of a global constant entry and returns 3 if the
	/// entry is missing; int.Parse throws if that value is not a number.
	/// </summary>
	private int GetStaminaMax()
	{
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DEFENSE_STAMINA_MAX);
		int result = ((constElement != null) ? int.Parse(constElement.value[0]) : 3);
		return result;
	}

	/// <summary>
	/// Same lookup as GetStaminaMax, but for the recovery-item use limit, also falling back to 3.
	/// </summary>
	private int GetUseRecoverItemUseMax()
	{
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DEFENSE_RECOVER_ITEM_USE_LIMIT);
		int result = ((constElement != null) ? int.Parse(constElement.value[0]) : 3);
		return result;
	}

	/// <summary>
	/// Draws one IMGUI pass, so it runs several times per frame; cx is the horizontal center, bw/bh
	/// the button size, bm the gap and wy the top edge.
	/// </summary>
	public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
	{
		int buttonCount = 4;
		// Centers a row of buttonCount buttons on cx; for example cx=500, bw=100, bm=10 gives a row width
		// of 4*100+3*10=430 and x=285.
		float x = cx - (bw * (float)buttonCount + bm * (float)(buttonCount - 1)) / 2f;
		// The area is six buttons wide and twelve tall, so its left edge is set by the four-button
		// row even though the area itself is wider.
		Rect screenRect = new Rect(x, wy, bw * 6f, bh * 12f);
		GUILayout.BeginArea(screenRect);
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			state--;
			if (state < 0)
			{
				state = stateMax - 1;
			}
		}
		// The middle button does nothing when pressed; it only shows the page as 1-based, for
		// example state 0 shows 1/4.
		if (GUILayout.Button(string.Format("防衛戦\n{0}/{1}", state + 1, stateMax), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			state++;
			if (state >= stateMax)
			{
				state = 0;
			}
		}
		GUILayout.EndHorizontal();
		// Page 0 covers the data set-up calls, the ticket and recovery-item counters, and
		// recovery-item use.
		if (state == 0)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("防衛戦用データ\n作成通信", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseDataInitStart());
			}
			if (GUILayout.Button("防衛戦用データ\n取得通信", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseStatusGetStart());
			}
			if (GUILayout.Button("防衛戦参加権\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt");
			}
			if (GUILayout.Button("防衛戦参加権\n管理データ\n情報削除", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, "/delDefenseInfo");
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("参加権\n最終回復時間\n前日指定", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// Each set command is followed by /getDefenseSt so the resulting values are echoed
				// to chat straight after the change.
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseStHlTime {0}", 1));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt");
			}
			if (GUILayout.Button(string.Format("参加権数\n設定({0})", stamina), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseSt {0}", stamina));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt");
			}
			if (GUILayout.Button(string.Format("アイテムによる\n参加権数\n設定({0})", stamina), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseItemSt {0}", stamina));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt");
			}
			if (GUILayout.Button($"参加権数+1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// Clamping with the configured maximum means pressing +1 at the cap leaves the
				// value unchanged; for example with a cap of 3, a value of 3 stays 3.
				stamina = Mathf.Clamp(stamina + 1, 0, GetStaminaMax());
			}
			if (GUILayout.Button($"参加権数-1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				stamina = Mathf.Clamp(stamina - 1, 0, GetStaminaMax());
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("参加権使用回数\n回復時間\n前日指定", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseCntRstTime {0}", 1));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt");
			}
			if (GUILayout.Button(string.Format("参加権\n回復アイテム\n使用回数設定({0})", useCount), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseCnt {0}", useCount));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt");
			}
			if (GUILayout.Button($"使用回数+1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				useCount = Mathf.Clamp(useCount + 1, 0, GetUseRecoverItemUseMax());
			}
			if (GUILayout.Button($"使用回数-1", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				useCount = Mathf.Clamp(useCount - 1, 0, GetUseRecoverItemUseMax());
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("参加権アイテム\n使用\n({0})", useItemNo), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// The button reads useItemNo before the field below is parsed, so a press uses the
				// value parsed in the previous pass.
				CommonUtilBase.StartCoroutine(Test_DefenseStaminaRecoverItemUseStart(useItemNo));
			}
			if (GUILayout.Button($"ItemID:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			inputUseItemNo = GUILayout.TextField(inputUseItemNo, GUILayout.Width(bw), GUILayout.Height(bh));
			// A failed parse of empty or non-numeric text resets the number to 1 but leaves the
			// typed text as it is, so the label can differ from the field until the text is valid.
			if (!int.TryParse(inputUseItemNo, out useItemNo))
			{
				useItemNo = 1;
			}
			useItemNo = Mathf.Max(1, useItemNo);
			GUILayout.EndHorizontal();
		}
		else if (state == 1)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("防衛戦用\n部屋作成/移動\n({0})", id), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseMakeRoomStart(id));
			}
			if (GUILayout.Button($"ID:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			// The ID typed here picks the entry that Test_DefenseMakeRoomStart looks up in the
			// defense data table.
			inputID = GUILayout.TextField(inputID, GUILayout.Width(bw), GUILayout.Height(bh));
			if (!int.TryParse(inputID, out id))
			{
				id = 1;
			}
			id = Mathf.Max(1, id);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button($"防衛戦用\n部屋移動", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseRoomJoinStart());
			}
			if (GUILayout.Button($"防衛戦用\n部屋一覧取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseListRoomStart());
			}
			if (GUILayout.Button($"防衛戦\nリザルト取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseResultGetStart());
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("防衛戦勝利\n(-1で省略)\n({0})", score), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// A negative score becomes an empty argument, so "/defW " is sent with no value;
				// otherwise the score is appended, for example "/defW 500".
				string scoreText = ((score < 0) ? string.Empty : score.ToString());
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/defW {0}", scoreText));
			}
			if (GUILayout.Button(string.Format("防衛戦敗北\n(-1で省略)\n({0})", score), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				string scoreText = ((score < 0) ? string.Empty : score.ToString());
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/defL {0}", scoreText));
			}
			if (GUILayout.Button($"スコア:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			inputScore = GUILayout.TextField(inputScore, GUILayout.Width(bw), GUILayout.Height(bh));
			if (!int.TryParse(inputScore, out score))
			{
				score = -1;
			}
			// Parsing is followed by a clamp, so -5 becomes -1 and values above 1000000000 become
			// 1000000000.
			score = Mathf.Clamp(score, -1, 1000000000);
			GUILayout.EndHorizontal();
		}
		else if (state == 2)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("今週防衛戦\nランキング\n取得通信({0})", rankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseRankingGetStart(rankingID, is_last: false));
			}
			if (GUILayout.Button(string.Format("先週防衛戦\nランキング\n取得通信({0})", rankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseRankingGetStart(rankingID, is_last: true));
			}
			if (GUILayout.Button($"ID:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			inputRankingID = GUILayout.TextField(inputRankingID, GUILayout.Width(bw), GUILayout.Height(bh));
			if (!int.TryParse(inputRankingID, out rankingID))
			{
				rankingID = 1;
			}
			rankingID = Mathf.Max(1, rankingID);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("今週防衛戦\nランキング詳細\n取得通信({0}:{1})", rankingID, dataNo), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseRankingDetailGetStart(rankingID, is_last: false, dataNo));
			}
			if (GUILayout.Button(string.Format("先週防衛戦\nランキング詳細\n取得通信({0}:{1})", rankingID, dataNo), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_DefenseRankingDetailGetStart(rankingID, is_last: true, dataNo));
			}
			if (GUILayout.Button($"行番号:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			inputDataNo = GUILayout.TextField(inputDataNo, GUILayout.Width(bw), GUILayout.Height(bh));
			if (!int.TryParse(inputDataNo, out dataNo))
			{
				dataNo = 1;
			}
			// Unlike the other numbers, the row number also has an upper bound, so 0 becomes 1 and
			// 150 becomes 100.
			dataNo = Mathf.Clamp(dataNo, 1, 100);
			GUILayout.EndHorizontal();
		}
		else if (state == 3)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("今週防衛戦\nランキング報酬\n送信実行({0})", rewardRankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/DefSendReward {0}", rewardRankingID));
			}
			if (GUILayout.Button(string.Format("今週防衛戦\nランキング報酬\n受取リセット({0})", rewardRankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/DefSendRwdRes {0}", rewardRankingID));
			}
			if (GUILayout.Button($"ID:", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
			}
			inputRewardRankingID = GUILayout.TextField(inputRewardRankingID, GUILayout.Width(bw), GUILayout.Height(bh));
			if (!int.TryParse(inputRewardRankingID, out rewardRankingID))
			{
				rewardRankingID = 1;
			}
			rewardRankingID = Mathf.Max(1, rewardRankingID);
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}

	private IEnumerator Test_DefenseDataInitStart()
	{
		yield return CommonApi.DefenseDataInitStart(delegate(DefenseDataInitResponse response)
		{
			string message = string.Empty + $"CommonApi.DefenseDataInitStart={response.result}\n";
			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0);
		});
	}

	private IEnumerator Test_DefenseStatusGetStart()
	{
		yield return CommonApi.DefenseStatusGetStart(delegate(DefenseStatusGetResponse response)
		{
			string message = string.Empty + $"CommonApi.DefenseStatusGetStart stamina={response.stamina}/{response.stamina_max} item_use_count={response.item_use_count}/{response.item_use_count_max}\n";
			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0);
		});
	}

	/// <summary>
	/// Creates a room from the defense data entry for id, then lists rooms and enters the map whose
	/// uid that listing returns.
	/// </summary>
	private IEnumerator Test_DefenseMakeRoomStart(int id)
	{
		ServerApiResult result = ServerApiResult.PROC_Failed;
		MapApiResult result_as_mapapi = MapApiResult.Failed;
		DefenseElement ele = GlobalResources.GLOBAL_RESOURCES.defenseData.find(id);
		// An unknown id ends the coroutine quietly, with no message and no request.
		if (ele == null)
		{
			yield break;
		}
		// The callback copies both result codes into locals, so the success check after the yield
		// sees the values from the finished request.
		yield return CommonApi.DefenseMakeRoomStart(delegate(ServerApiResult apiResult, MapApiResult mapApiResult)
		{
			result = apiResult;
			result_as_mapapi = mapApiResult;
		}, 0, ele.join_num, ele.limit_time_sec, 30, string.Empty, string.Empty, ele.id, ele.limit_lv_min, ele.limit_lv_max, ele.limit_reincarnation_min, ele.limit_reincarnation_max);
		if (result == ServerApiResult.PROC_Sucess)
		{
			// The connect dialog stays open only while the room listing is in progress, and it is
			// closed before the map is entered.
			CommonUtilBase.CreateConnectDialog();
			long room_uid = 0L;
			yield return CommonApi.DefenseListRoomStart(delegate(long reserve_map_uid, PvpRoomInfo[] infoS)
			{
				// The first callback argument is kept as the map uid to enter; if the callback
				// never runs, room_uid stays 0 and PvpEnterMap gets 0.
				room_uid = reserve_map_uid;
			});
			CommonUtilBase.DeleteConnectDialog();
			CommonApi.PvpEnterMap(room_uid);
		}
	}

	private IEnumerator Test_DefenseResultGetStart()
	{
		yield return CommonApi.DefenseResultGetStart(delegate(DefenseResultResponsePacket response)
		{
			string message = string.Empty + $"CommonApi.DefenseResultGetStart={response.result} {response.info}\n";
			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0);
		});
	}

	/// <summary>
	/// Joins the first room in the defense room list, then fetches its details, reserves a place
	/// and enters the map.
	/// </summary>
	private IEnumerator Test_DefenseRoomJoinStart()
	{
		long roomUID = 0L;
		yield return CommonApi.DefenseListRoomStart(delegate(long reserve_map_uid, PvpRoomInfo[] infoS)
		{
			// An empty list leaves roomUID at 0, so the uid > 0 check below skips every later
			// step.
			if (infoS.Length > 0)
			{
				roomUID = infoS[0].room_uid;
			}
		});
		if (roomUID > 0)
		{
			PvpRoomDetailInfo? info = null;
			yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? detail)
			{
				info = detail;
			}, roomUID);
			if (info.HasValue)
			{
				bool isFinished = false;
				// A room is skipped when it is marked finished or when its duration plus wait time
				// is 10 seconds or less; for example 5+4=9 is skipped and 8+4=12 goes on.
				if (info.Value.finished || 10 >= info.Value.duration_sec + info.Value.waitTime_sec)
				{
					isFinished = true;
				}
				if (!isFinished)
				{
					ServerApiResult result = ServerApiResult.PROC_Failed;
					yield return CommonApi.PvpReserveStart(delegate(ServerApiResult arg_result)
					{
						result = arg_result;
					}, roomUID);
					// The map is entered only after the reservation succeeds; if it fails, nothing
					// is posted to chat.
					if (result == ServerApiResult.PROC_Sucess)
					{
						CommonApi.PvpEnterMap(roomUID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Posts the room list to chat in blocks of up to ten entries.
	/// </summary>
	private IEnumerator Test_DefenseListRoomStart()
	{
		yield return CommonApi.DefenseListRoomStart(delegate(long reserve_map_uid, PvpRoomInfo[] infoS)
		{
			string message = string.Empty;
			bool isPrinted = false;
			for (int i = 0; i < infoS.Length; i++)
			{
				message += $"[uid={infoS[i].room_uid} rule={infoS[i].rule} sec={infoS[i].duration_sec} wait={infoS[i].waitTime_sec} rest={infoS[i].rest_time_sec} join=({infoS[i].current_join}/{infoS[i].maximum_join}) map={infoS[i].map_no} team=({infoS[i].team_amount}/{infoS[i].team_capacity})]";
				// After every tenth entry the block is cleared; only the block ending at i=9 is
				// posted, and posting it sets isPrinted.
				if ((i + 1) % 10 == 0)
				{
					if (i <= 10)
					{
						isPrinted = true;
						Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0);
					}
					message = string.Empty;
				}
			}
			// With fewer than ten rooms nothing was posted inside the loop, so the remainder is
			// posted here; for example 7 rooms give one message, while 25 rooms give only the
			// first ten.
			if (message != string.Empty && !isPrinted)
			{
				Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0);
			}
		});
	}

	/// <summary>
	/// Sends the same callback to the current-week or last-week ranking request, chosen by is_last,
	/// with a title naming which request answered.
	/// </summary>
	private IEnumerator Test_DefenseRankingGetStart(int defense_id, bool is_last)
	{
		if (!is_last)
		{
			yield return CommonApi.DefenseRankingGetStart(delegate(DefenseRankingResponsePacket response)
			{
				LogDefenseRankingResponse(response, "CommonApi.DefenseRankingGetStart");
			}, defense_id);
		}
		else
		{
			yield return CommonApi.DefenseLastWeekRankingGetStart(delegate(DefenseRankingResponsePacket response)
			{
				LogDefenseRankingResponse(response, "CommonApi.DefenseLastWeekRankingGetStart");
			}, defense_id);
		}
	}

	private static void LogDefenseRankingResponse(DefenseRankingResponsePacket response, string title)
	{
		// A null dataS posts nothing at all, not even the title.
		if (response.dataS != null)
		{
			DefenseRanking[] dataS = response.dataS;
			string message = string.Empty;
			message = $"{title}\n";
			bool isPrinted = false;
			for (int i = 0; i < dataS.Length; i++)
			{
				message = message + dataS[i].ToString() + "\n";
				if ((i + 1) % 10 == 0)
				{
					Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0);
					message = string.Empty;
				}
			}
			if (message != string.Empty && !isPrinted)
			{
				Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0);
			}
		}
	}

	/// <summary>
	/// Chooses the current-week or last-week detail request by is_last, passing the ranking ID and
	/// the row number from page 2.
	/// </summary>
	private IEnumerator Test_DefenseRankingDetailGetStart(int defense_id, bool is_last, int data_no)
	{
		if (!is_last)
		{
			yield return CommonApi.DefenseRankingDetailGetStart(delegate(DefenseRankingDetailResponsePacket response)
			{
				LogDefenseRankingDetailResponse(response.dataS, "CommonApi.DefenseRankingDetailGetStart");
			}, defense_id, data_no);
		}
		else
		{
			yield return CommonApi.DefenseLastWeekRankingDetailGetStart(delegate(DefenseRankingDetailResponsePacket response)
			{
				LogDefenseRankingDetailResponse(response.dataS, "CommonApi.DefenseLastWeekRankingDetailGetStart");
			}, defense_id, data_no);
		}
	}

	private static void LogDefenseRankingDetailResponse(DefenseRanking.CharaInfo[] infoS, string title)
	{
		// A null character array posts nothing; each character is written as chr, lv, job and
		// name.
		if (infoS != null)
		{
			string message = string.Empty;
			message += $"{title}\n";
			bool isPrinted = false;
			for (int i = 0; i < infoS.Length; i++)
			{
				string memberLine = $"[chr={infoS[i].character_no} lv={infoS[i].level} job={infoS[i].job_no} name={infoS[i].name}]\n";
				message += memberLine;
				if ((i + 1) % 10 == 0)
				{
					Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0);
					message = string.Empty;
				}
			}
			if (message != string.Empty && !isPrinted)
			{
				Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0);
			}
		}
	}

	/// <summary>
	/// Sends the recovery-item use request for item_no and posts only its result code.
	/// </summary>
	private IEnumerator Test_DefenseStaminaRecoverItemUseStart(int item_no)
	{
		yield return CommonApi.DefenseStaminaRecoverItemUseStart(delegate(DefenseStaminaRecoverItemUseResponse response)
		{
			string message = string.Empty + $"CommonApi.DefenseStaminaRecoverItemUseStart={response.result}\n";
			Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0);
		}, item_no);
	}
}
