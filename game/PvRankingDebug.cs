/*
 * Draws a four-page IMGUI debug panel whose buttons either post slash commands through
 * CommonApi.ChatSay or start ranking-fetch coroutines. The page index, the staged PvP and GvG
 * values and the chosen job live in fields, so they persist between OnGUI passes and across page
 * changes. The +/- buttons change point values only locally, and those values reach the server
 * only when a set button sends them. Each ranking fetch runs through Test_PvpGetTotalRankingStart,
 * whose callback passes the result to LogPvRankingResponse, which posts at most the first ten
 * entries to chat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvRankingDebug : MonoBehaviour
{
	/// <summary>
	/// Current page, from 0 to stateMax - 1. The arrow buttons wrap it at both ends, so "&lt;" on
	/// page 0 goes to 3 and "&gt;" on page 3 goes to 0.
	/// </summary>
	int state = 0;
	int stateMax = 4;
	/// <summary>
	/// Staged values that are kept between frames. Every change keeps them within 0..100000, and
	/// they leave the client only through the matching set button.
	/// </summary>
	int pvpPoint = 0;
	int gvgPoint = 0;
	/// <summary>
	/// Index into the filtered job list built on page 2. It is re-clamped on every draw because
	/// that list is rebuilt on each pass.
	/// </summary>
	int rankingJobIndex = 0;

	public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
	{
		int max = 4;
		// Centres the area on cx by the width of four buttons plus three gaps, even though the
		// area is six buttons wide and twelve high. For example, bw=100 and bm=10 give x = cx -
		// 215.
		Rect area = new Rect(cx - ((bw * max) + (bm * (max - 1))) / 2f, wy, bw * 6f, bh * 12f);
		GUILayout.BeginArea(area);

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			state--;
			if (state < 0) state = stateMax - 1;
		}
		// Page indicator only, shown one-based (for example "1/4"). Clicking it does nothing.
		if (GUILayout.Button(string.Format("{0}/{1}", state + 1, stateMax), GUILayout.Width(bw), GUILayout.Height(bh)))
		{
		}
		if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			state++;
			if (state >= stateMax) state = 0;
		}
		GUILayout.EndHorizontal();

		if (state == 0)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("PvPポイント\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, "/getPvPScore");
			}
			if (GUILayout.Button(string.Format("PvPポイント\n設定({0})", pvpPoint), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// Sends the set command and then an immediate get, so the chat echoes the value
				// the server now reports.
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setPvPScore {0}", pvpPoint));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getPvPScore");
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("PvPポイント\n+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				pvpPoint = Mathf.Clamp(pvpPoint + 1, 0, 100000);
			}
			if (GUILayout.Button(string.Format("PvPポイント\n-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				pvpPoint = Mathf.Clamp(pvpPoint - 1, 0, 100000);
			}
			// RepeatButton returns true on every GUI event while it is held, so the value keeps
			// stepping rather than changing once per click.
			if (GUILayout.RepeatButton(string.Format("PvPポイント\n++"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				pvpPoint = Mathf.Clamp(pvpPoint + 1, 0, 100000);
			}
			if (GUILayout.RepeatButton(string.Format("PvPポイント\n--"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				pvpPoint = Mathf.Clamp(pvpPoint - 1, 0, 100000);
			}
			GUILayout.EndHorizontal();
		}
		else if (state == 1)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("GvGポイント\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, "/getGvGScore");
			}
			if (GUILayout.Button(string.Format("GvGポイント\n設定({0})", gvgPoint), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// Uses the same set-then-get order as the PvP page.
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setGvGScore {0}", gvgPoint));
				CommonApi.ChatSay(ChatType.SYSTEM, "/getGvGScore");
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("GvGポイント\n+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				gvgPoint = Mathf.Clamp(gvgPoint + 1, 0, 100000);
			}
			if (GUILayout.Button(string.Format("GvGポイント\n-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				gvgPoint = Mathf.Clamp(gvgPoint - 1, 0, 100000);
			}
			if (GUILayout.RepeatButton(string.Format("GvGポイント\n++"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				gvgPoint = Mathf.Clamp(gvgPoint + 1, 0, 100000);
			}
			if (GUILayout.RepeatButton(string.Format("GvGポイント\n--"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				gvgPoint = Mathf.Clamp(gvgPoint - 1, 0, 100000);
			}
			GUILayout.EndHorizontal();
		}
		else if (state == 2)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("今週PvP総合\nランキング\n取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.NORMAL, false, 1));
			}
			if (GUILayout.Button("先週PvP総合\nランキング\n取得", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.NORMAL, true, 1));
			}
			GUILayout.EndHorizontal();

			//ジョブ別ランキング情報
			List<JobElement> work = new List<JobElement>(GlobalResources.GLOBAL_RESOURCES.jobData.elements);
			if (work != null && work.Count > 0)
			{
				//次の職業はセレブリティだけど存在しないので、ジョブ情報の中からLock=1のみ取得出来るように指定する
				List<JobElement> lockJobList = work.FindAll(obj => (obj.jobRank <= 1));
				// Clamped before indexing because the filtered list is rebuilt each pass while the
				// stored index carries over.
				rankingJobIndex = Mathf.Clamp(rankingJobIndex, 0, lockJobList.Count - 1);
				JobElement jobinfo = lockJobList[rankingJobIndex];
				//今週セレブリティ職業ランキング取得通信
				GUILayout.BeginHorizontal();
				if (GUILayout.Button(string.Format("今週PvP職業\nランキング({0})\n取得通信", jobinfo.shortname), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					// Job rankings pass the selected job's id as featureNo, whereas the overall
					// PvP and GvG rankings pass 1.
					CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.JOB, false, jobinfo.id));
				}
				//先週セレブリティ職業ランキング取得通信
				if (GUILayout.Button(string.Format("先週PvP職業\nランキング({0})\n取得通信", jobinfo.shortname), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.JOB, true, jobinfo.id));
				}
				if (GUILayout.Button(string.Format("職業 <"), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					rankingJobIndex = Mathf.Clamp(rankingJobIndex - 1, 0, lockJobList.Count - 1);
				}
				if (GUILayout.Button(string.Format("職業 >"), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					rankingJobIndex = Mathf.Clamp(rankingJobIndex + 1, 0, lockJobList.Count - 1);
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("今週GvG総合\nランキング\n取得通信"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.GVG, false, 1));
			}
			if (GUILayout.Button(string.Format("先週GvG総合\nランキング\n取得通信"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.GVG, true, 1));
			}
			GUILayout.EndHorizontal();
		}
		else if (state == 3)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("PvP総合\nランキング報酬\n送信実行"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// Each button on this page only posts a fixed slash command. Nothing is staged or
				// checked locally.
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/PvPSendReward"));
			}
			if (GUILayout.Button(string.Format("PvP総合\nランキング報酬\n受取リセット"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/PvPSendRewardReset"));
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("PvP職業別\nランキング報酬\n送信実行"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/PvPJobSendReward"));
			}
			if (GUILayout.Button(string.Format("PvP職業別\nランキング報酬\n受取リセット"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/PvPJobSendRewardReset"));
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(string.Format("GvG総合\nランキング報酬\n送信実行"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/GvGSendReward"));
			}
			if (GUILayout.Button(string.Format("GvG総合\nランキング報酬\n受取リセット"), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/GvGSendRewardReset"));
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}

	#region Test Code

	/// <summary>
	/// Pvpランキング情報
	/// </summary>
	private IEnumerator Test_PvpGetTotalRankingStart(PvpTotalRankingCorse corse, bool is_last, int featureNo)
	{
		// Chooses this week's or last week's fetch. Both get the same course, 0 and featureNo
		// arguments, and both report through LogPvRankingResponse with a title that names the API
		// and the course.
		if (!is_last)
		{
			yield return CommonApi.PvpGetTotalRankingStart(
				(PvpTotalRanking[] infoS) =>
				{
					PvRankingDebug.LogPvRankingResponse(infoS, string.Format("CommonApi.PvpGetTotalRankingStart {0}", corse));
				}, corse, 0, featureNo);
		}
		else
		{
			yield return CommonApi.PvpGetLastWeekTotalRankingStart(
				(PvpTotalRanking[] infoS) =>
				{
					PvRankingDebug.LogPvRankingResponse(infoS, string.Format("CommonApi.PvpGetLastWeekTotalRankingStart {0}", corse));
				}, corse, 0, featureNo);
		}
		yield break;
	}

	private static void LogPvRankingResponse(PvpTotalRanking[] infoS, string title)
	{
		string logString = string.Empty;
		// The title goes only into the first message, because the buffer is cleared after each
		// full chunk of ten.
		logString += string.Format("{0}\n", title);
		if (infoS != null)
		{
			bool isLn = false;
			for (int i = 0; i < infoS.Length; i++)
			{
				logString += string.Format("[chr={0} lv={1} job={2} pt={3} name={4} rank={5}]",
					infoS[i].character_no,
					infoS[i].level,
					infoS[i].job_no,
					infoS[i].pvp_point,
					infoS[i].name,
					infoS[i].rankingRank
					);
				// Fires after every tenth entry (i = 9, 19, ...). However, i <= 10 holds only at i
				// = 9, so only the first ten entries are ever posted, and later chunks are built
				// and then dropped.
				if ((i + 1) % 10 == 0)
				{
					if (i <= 10)
					{
						isLn = true;
						Chat.AddMessage("<SYSTEM>", logString + " ...", ChatType.ANNOUNCE);
					}
					logString = string.Empty;
				}
			}
			// The remainder is posted only when no chunk went out, which means fewer than ten
			// entries. With 7 entries, one message carries the title and all 7; with 25, only the
			// first 10 appear. An empty array still posts the title alone, and a null array posts
			// nothing.
			if (logString != string.Empty)
			{
				if (!isLn)
				{
					Chat.AddMessage("<SYSTEM>", logString + " ...", ChatType.ANNOUNCE);
				}
			}
		}
	}
	#endregion
}
