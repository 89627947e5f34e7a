//----------------------------------------------
// サーバ時刻
//----------------------------------------------
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// サーバ時計時刻更新処理マネージャー
/// </summary>
public class ServerTimeManager : MonoBehaviour {
	/// <summary>
	/// Holds the last time received from the server; until the first response arrives it is the
	/// local clock at creation.
	/// </summary>
	private DateTime serverTime = DateTime.Now;
	private readonly float GET_SEVERTIME_INTERVAL = 50f;
	private float intervalTimer = 0;
	/// <summary>
	/// Unscaled seconds since serverTime was stored, corrected for request delay; EmulationTime
	/// adds this to serverTime.
	/// </summary>
	private float emulationTimer = 0;
	private bool isReqest = false;
	private Coroutine serverRquestCR = null;


	public DateTime SeverTime { get { return serverTime; } }
	public DateTime EmulationTime { get { return serverTime.AddSeconds(emulationTimer); } }

	/// <summary>現在時刻</summary>
	private void Update()
	{
		// This keeps advancing while a request is in flight or the user is logged out, and it
		// ignores timeScale. intervalTimer uses scaled time, so the refresh interval stretches
		// when the game is slowed.
		emulationTimer += Time.unscaledDeltaTime;
		if(isReqest==true || NetManager.inst.isLogin==false)
		{	/// 要求中or非ログイン中はスキップ
			return;	
		}

		intervalTimer += Time.deltaTime;
		if(GET_SEVERTIME_INTERVAL < intervalTimer)
		{
			// The coroutine sets isReqest before its first yield, so the next frame's Update
			// returns early instead of starting a duplicate request.
			StartCoroutine(GetSeverTimeExec());
		}
	}

	/// <summary>
	/// Callers can yield on the result to wait for a fresh time. If a request is already running,
	/// this waits for it to finish without sending another.
	/// </summary>
	public Coroutine UpdateSeverTimeChace()
	{
		return StartCoroutine(GetSeverTimeExec());
	}

	/// <summary>
	/// サーバー時刻取得処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator GetSeverTimeExec()
	{
		if (isReqest == true)
		{	/// 既に要求中は終了まで待ち
			while (isReqest == true) yield return null;
			yield break;
		}
		isReqest = true;
		// Subtracting this snapshot leaves only the time spent during the round trip, and halving
		// it estimates the one-way delay. For example, 40.0 at the start and 40.6 on the reply
		// gives 0.6, then 0.3 seconds.
		float prevEmulationTime = emulationTimer;
		serverRquestCR = CommonApi.GetServerTimeOnLocale((DateTime t) =>
		{
			/// サーバー時刻取得して保存
			serverTime = t;
			emulationTimer -= prevEmulationTime;
			emulationTimer *= 0.5f;	/// 平均的な取得誤差を半分しておく
		});

		yield return serverRquestCR;
		serverRquestCR = null;		/// ここでまでくると処理完了されてるはずなのでnullクリア

		// The interval is counted from the end of the request, not from its start.
		intervalTimer = 0;
		isReqest = false;
	}

	/// <summary>
	/// リセット処理
	/// </summary>
	public void Reset()
	{
		// Only the request state is cleared; serverTime and emulationTimer keep their values.
		isReqest = false;
		intervalTimer = 0;

		if (serverRquestCR != null)
		{
			NetManager.inst.StopCoroutine(serverRquestCR); /// 途中停止
			serverRquestCR = null;
		}
	}
}
