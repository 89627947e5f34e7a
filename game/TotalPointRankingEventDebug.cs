/*
 * Draws a paged IMGUI debug panel for the total point ranking event and sends test requests from
 * it. OnGUI_Draw lays out a page selector and then the current page. Page buttons either start
 * coroutines that call CommonApi and post the response to chat, or send slash commands as system
 * chat messages. Text fields are re-parsed on every draw into the int fields the buttons read.
 * Invalid text falls back to a default, and the parsed value is then clamped. Some of those
 * defaults come from constant data, with hardcoded fallbacks.
 */
using UnityEngine;
using System.Collections;

public class TotalPointRankingEventDebug : MonoBehaviour
{
	/// <summary>
	/// Current page index, kept within 0..stateMax-1 by the arrow buttons, which wrap around.
	/// </summary>
	private int state = 0;

	private int rankingPoint = 0;

	private int rankingStartIndex = 0;

	private int stateMax = 4;

	/// <summary>
	/// Participation count sent by the page 1 set button; the +1 and -1 buttons keep it within
	/// 0..GetStaminaMax().
	/// </summary>
	private int stamina = 3;

	private int id = 1;

	private string inputID = "1";

	/// <summary>
	/// A score of -1 means the room end command is sent without a score.
	/// </summary>
	private string inputScore = "-1";

	private int score = -1;

	private string inputEventID = "1";

	private int eventID = 1;

	private string inputRankingPoint = "0";

	private string inputRankingStartIndex = "0";

	private string inputRankingDataCount = "100";

	private int rankingDataCount = 100;

	private string inputRankingDataRange = "50";

	private int rankingDataRange = 50;

	/// <summary>
	/// Parses the constant's first value as an int, or returns 3 when the constant is absent;
	/// int.Parse throws if that value is not numeric.
	/// </summary>
	private int GetStaminaMax()
	{
		ConstElement staminaMax = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_STAMINA_MAX);
		int maxStamina = (staminaMax != null) ? int.Parse(staminaMax.value[0]) : 3;
		return maxStamina;
	}

	/// <summary>
	/// Same lookup as GetStaminaMax, with 100 as the fallback; page 4 uses it when the count text
	/// cannot be parsed.
	/// </summary>
	private int GetRankingTop()
	{
		ConstElement rankingTop = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_TOP);
		int rankingTopValue = (rankingTop != null) ? int.Parse(rankingTop.value[0]) : 100;
		return rankingTopValue;
	}

	/// <summary>
	/// Same lookup again, with 50 as the fallback; page 4 uses it when the range text cannot be
	/// parsed.
	/// </summary>
	private int GetMyRankingRange()
	{
		ConstElement myRankingRange = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE);
		int myRankingRangeValue = (myRankingRange != null) ? int.Parse(myRankingRange.value[0]) : 50;
		return myRankingRangeValue;
	}

	/// <summary>
	/// Must run inside OnGUI because it uses GUILayout. cx is the centre x, bw and bh are a
	/// button's width and height, bm is the gap between columns, and wy is the top.
	/// </summary>
	public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
	{
		const int columns = 4;

		// Centres a four-column row on cx: with bw 100 and bm 10 the row is 430 wide, so the area
		// starts at cx - 215. The area itself is six buttons wide and twelve tall.
		var area = new Rect(cx - (bw * columns + bm * (columns - 1)) / 2, wy, bw * 6, bh * 12);

		GUILayout.BeginArea(area);

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			// Going back from the first page wraps to the last, so 0 becomes 3.
			state--;
			if (state < 0)
			{
				state = stateMax - 1;
			}
		}
		// Shows the page number counted from 1, so page 0 reads 1/4; clicking this button does
		// nothing.
		if (GUILayout.Button(string.Format("累計ポイント\nランキングイベント\n{0}/{1}", state+1, stateMax), 
			GUILayout.Width(bw), GUILayout.Height(bh)))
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
		switch (state)
		{
			case 0:
				Page1(cx, bw, bm, bh, wy);
				break;
			case 1:
				Page2(cx, bw, bm, bh, wy);
				break;
			case 2:
				Page3(cx, bw, bm, bh, wy);
				break;
			case 3:
				Page4(cx, bw, bm, bh,wy);
				break;
		}

		GUILayout.EndArea();
	}

	private void Page1(float cx, float bw, float bm, float bh, float wy)
	{
		GUILayout.BeginHorizontal();

		// Each button in this row either starts a coroutine that logs its response to chat, or
		// sends a slash command as a system chat message.
		if (GUILayout.Button(string.Format("管理データ\n作成通信"), GUILayout.Width(bw), GUILayout.Height(bh))){
			CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventDataInitStart());
		}
		if (GUILayout.Button(string.Format("ステータス\n取得通信"), GUILayout.Width(bw), GUILayout.Height(bh))){
			CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventStatusGetStart());
		}
		if (GUILayout.Button(string.Format("参加権\n情報取得"), GUILayout.Width(bw), GUILayout.Height(bh))){
			CommonApi.ChatSay(ChatType.SYSTEM, "/getRankEventSt");
		}
		if (GUILayout.Button(string.Format("管理データ\n情報削除"), GUILayout.Width(bw), GUILayout.Height(bh))){
			CommonApi.ChatSay(ChatType.SYSTEM, "/delRankEventStInfo");
		}

		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button(string.Format("参加権\n最終回復時間\n前日指定"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			// Each setter is followed by the matching get command so the new server state is
			// echoed back.
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setRankEventStHlTime {0}", 1));
			CommonApi.ChatSay(ChatType.SYSTEM, "/getRankEventSt");
		}
		if (GUILayout.Button(string.Format("参加権数\n設定({0})", stamina), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setRankEventSt {0}", stamina));
			CommonApi.ChatSay(ChatType.SYSTEM, "/getRankEventSt");
		}
		if (GUILayout.Button(string.Format("参加権数+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			// Only changes the local value; nothing is sent until the set button is pressed.
			stamina = Mathf.Clamp(stamina + 1, 0, GetStaminaMax());
		}
		if (GUILayout.Button(string.Format("参加権数-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			stamina = Mathf.Clamp(stamina - 1, 0, GetStaminaMax());
		}
		GUILayout.EndHorizontal();
	}

	private void Page2(float cx, float bw, float bm, float bh, float wy)
	{
		GUILayout.BeginHorizontal();

		// The label and the request use the id parsed on the previous draw, because the field
		// below is parsed after this button.
		if (GUILayout.Button(string.Format("部屋作成/移動\n({0})", id), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventMakeRoomStart(id));
		}
		if (GUILayout.Button(string.Format("ID:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{

		}
		inputID = GUILayout.TextField(inputID, GUILayout.Width(bw), GUILayout.Height(bh));
		// Re-parsed on every draw: non-numeric text gives 1 and values below 1 are raised to 1, so
		// "0" and "-5" both become 1.
		if (!int.TryParse(inputID, out id)){
            id = 1;
		}
		id = Mathf.Max(1, id);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button(string.Format("リザルト取得"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventResultGetStart());
		}
		if (GUILayout.Button(string.Format("イベント部屋終了\n(-1で省略,討伐有効)\n({0})", score), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			// A negative score becomes an empty argument, so the command carries only the trailing
			// flag; the two end buttons differ only in that 1 or 0.
			string scoreString = (score < 0) ? string.Empty : score.ToString();
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/rankEvEnd {0} 1", scoreString));
		}
		if (GUILayout.Button(string.Format("イベント部屋終了\n(-1で省略,討伐無効)\n({0})", score), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			string scoreString = (score < 0) ? string.Empty : score.ToString();
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/rankEvEnd {0} 0", scoreString));
		}
		if (GUILayout.Button(string.Format("スコア:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{

		}
		inputScore = GUILayout.TextField(inputScore, GUILayout.Width(bw), GUILayout.Height(bh));
		if (!int.TryParse(inputScore, out score))
		{
			score = -1;
		}
		// Non-numeric text gives -1, and numbers are kept within -1..1000000000, so "-7" becomes
		// -1.
		score = Mathf.Clamp(score, -1, 1000000000);
		GUILayout.EndHorizontal();
	}

	private void Page3(float cx, float bw, float bm, float bh, float wy)
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(string.Format("ランキング\nポイント設定\n({0}:{1})", eventID, rankingPoint), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			string rankPointString = (rankingPoint < 0) ? string.Empty : rankingPoint.ToString();
			// Sets the point for the selected event, then reads it back.
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setRankEventPoint {0} {1}", eventID, rankPointString));
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/getRankEventPoint {0}", eventID));
		}
		if (GUILayout.Button(string.Format("ランキング\nポイント取得\n({0})", eventID), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/getRankEventPoint {0}", eventID));
		}
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		if (GUILayout.Button(string.Format("イベントID:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		inputEventID = GUILayout.TextField(inputEventID, GUILayout.Width(bw), GUILayout.Height(bh));
		if (!int.TryParse(inputEventID, out eventID))
		{
			eventID = 1;
		}
		// Invalid text gives event 1, and the value is kept within 1..1000000000.
		eventID = Mathf.Clamp(eventID, 1, 1000000000);
		if (GUILayout.Button(string.Format("ランキング\nポイント:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		inputRankingPoint = GUILayout.TextField(inputRankingPoint, GUILayout.Width(bw), GUILayout.Height(bh));
		if (!int.TryParse(inputRankingPoint, out rankingPoint))
		{
			rankingPoint = 0;
        }
		// Invalid or negative text gives 0 points.
		rankingPoint = Mathf.Clamp(rankingPoint, 0, 1000000000);
		GUILayout.EndHorizontal();
    }

	private void Page4(float cx, float bw, float bm, float bh, float wy)
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(string.Format("ランキング\n取得\n({0}:{1})", rankingStartIndex, rankingDataCount), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			// Sends the start index and count parsed on the previous draw, and logs the returned
			// entries.
			CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventRankingGetStart(rankingStartIndex, rankingDataCount));
		}
		if (GUILayout.Button(string.Format("取得開始位置:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		inputRankingStartIndex = GUILayout.TextField(inputRankingStartIndex, GUILayout.Width(bw), GUILayout.Height(bh));
		if (!int.TryParse(inputRankingStartIndex, out rankingStartIndex))
		{
			rankingStartIndex = 0;
		}
		// Invalid text gives a start index of 0, and negatives are raised to 0.
		rankingStartIndex = Mathf.Max(0, rankingStartIndex);
		if (GUILayout.Button(string.Format("取得件数:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		inputRankingDataCount = GUILayout.TextField(inputRankingDataCount, GUILayout.Width(bw), GUILayout.Height(bh));
		if (!int.TryParse(inputRankingDataCount, out rankingDataCount))
		{
			// Unparsable text falls back to the configured ranking top, which is looked up again
			// on every draw while the text stays invalid; counts below 1 become 1.
			rankingDataCount = GetRankingTop();
		}
		rankingDataCount = Mathf.Max(1, rankingDataCount);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button(string.Format("自身のランキング\n取得\n({0})", rankingDataRange), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventMyRankingDataGetStart(rankingDataRange));
		}
		if (GUILayout.Button(string.Format("取得範囲:"), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		inputRankingDataRange = GUILayout.TextField(inputRankingDataRange, GUILayout.Width(bw), GUILayout.Height(bh));
		if (!int.TryParse(inputRankingDataRange, out rankingDataRange))
		{
			// Unparsable text falls back to the configured ranking range, looked up on every draw
			// while the text stays invalid; ranges below 1 become 1.
			rankingDataRange = GetMyRankingRange();
		}
		rankingDataRange = Mathf.Max(1, rankingDataRange);
		GUILayout.EndHorizontal();
	}

	IEnumerator Test_TotalPointRankingEventMakeRoomStart(int id)
	{
		var result = ServerApiResult.TIME_OUT;
		var result_as_mapapi = MapApiResult.UNKNOWN_ERROR;
		var ele = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRoomData.find(id);
		// Stops without sending any request when no room data exists for the id.
		if (ele == null) yield break;
		// The callback stores the result, which stays TIME_OUT if the callback never runs.
		yield return CommonApi.TotalPointRankingEventMakeRoomStart(
				(roomResult, roomMapResult) => { result = roomResult; result_as_mapapi = roomMapResult; }
				, 0
				, 1
				, ele.limitTimeSec // イベント情報を使用
				, ele.waitTimeSec
				, string.Empty
				, string.Empty
				, ele.roomID // イベント情報を使用
				, 1 // 1人部屋
				, ReincarnationUtilBase.GetMaxLevelFromReinCountMax() // 輪廻上限レベル
				, 0 // 最低レベル
				, ReincarnationUtilBase.GetReincarnationCountMax() // 輪廻上限
			);
		// Every other result ends the coroutine without any message.
		if (result == ServerApiResult.SUCCESS_YET_CONTINUE)
		{ // 部屋が存在した。部屋一覧を取得して移動する
			CommonUtilBase.CreateConnectDialog();
			long room_uid = 0;
			// Only the reserved map uid from the listing is used and the room list is ignored;
			// room_uid stays 0 if the callback does not set it.
			yield return CommonApi.TotalPointRankingEventListRoomStart(
					(reserveMapUid, rooms) => { room_uid = reserveMapUid; }
					, 0
				);
			// The connecting dialog is removed before the map is entered.
			CommonUtilBase.DeleteConnectDialog();
			CommonApi.PvpEnterMap(room_uid);
		}
		yield break;
	}

	IEnumerator Test_TotalPointRankingEventDataInitStart()
	{
		// Posts the response result to chat as a system announcement.
		yield return CommonApi.TotalPointRankingEventDataInitStart((response) => {
			string log = string.Empty;
			log += string.Format("CommonApi.TotalPointRankingEventDataInitStart={0}\n", response.result);
			Chat.AddMessage("<SYSTEM>", log, ChatType.ANNOUNCE, 0, false, 0);
		});
		yield break;
	}

	IEnumerator Test_TotalPointRankingEventStatusGetStart()
	{
		// Posts participation count and maximum, event id, ranking point and rank to chat.
		yield return CommonApi.TotalPointRankingEventStatusGetStart((response) => {
			string log = string.Empty;
			log += string.Format("CommonApi.TotalPointRankingEventStatusGetStart stamina={0}/{1} event_id={2} ranking_point={3} ranking_rank={4}\n", 
				response.stamina, response.stamina_max, response.event_id, response.ranking_point, response.ranking_rank);
			Chat.AddMessage("<SYSTEM>", log, ChatType.ANNOUNCE, 0, false, 0);
		});
		yield break;
	}

	IEnumerator Test_TotalPointRankingEventResultGetStart()
	{
		yield return CommonApi.TotalPointRankingEventResultGetStart((response) => {
			string log = string.Empty;
			log += string.Format("CommonApi.TotalPointRankingEventResultGetStart={0} {1}\n",
				response.result, response.info);
			Chat.AddMessage("<SYSTEM>", log, ChatType.ANNOUNCE, 0, false, 0);
		});
		yield break;
	}

	private static void LogRankingData(TotalPointRankingEventRanking[] dataS, string title)
	{
		// Does nothing for a null array; otherwise each message has " ..." appended.
		if (dataS == null) return;
		string log = string.Empty;
		log += string.Format("{0}\n", title);
		bool addFlag = false;
		for (int i = 0; i < dataS.Length; ++i)
		{
			log += dataS[i].ToString() + "\n";
			if ((i+1) % 10 == 0)
			{
				log = string.Empty;
			}
			if (i < 1)
			{
				addFlag = true;
				Chat.AddMessage("<SYSTEM>", log + " ...", ChatType.ANNOUNCE, 0, false, 0);
			}
		}
		if (log != string.Empty && !addFlag)
		{
			Chat.AddMessage("<SYSTEM>", log + " ...", ChatType.ANNOUNCE, 0, false, 0);
		}
	}

	IEnumerator Test_TotalPointRankingEventRankingGetStart(int startIndex, int dataCount)
	{
		// Passes the start index and count through to the request and logs the returned entries
		// under the API name.
		yield return CommonApi.TotalPointRankingEventRankingGetStart((response) => {
			LogRankingData(response.dataS, string.Format("CommonApi.TotalPointRankingEventRankingGetStart"));
		}, startIndex, dataCount);
		yield break;
	}

	IEnumerator Test_TotalPointRankingEventMyRankingDataGetStart(int dataRange)
	{
		// Passes the range through to the request and logs the returned entries under the API
		// name.
		yield return CommonApi.TotalPointRankingEventMyRankingDataGetStart((response) => {
			LogRankingData(response.dataS, string.Format("CommonApi.TotalPointRankingEventMyRankingDataGetStart"));
		}, dataRange);
		yield break;
	}
}
