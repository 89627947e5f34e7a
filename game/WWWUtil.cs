/*
 * Wraps Unity's WWW and UnityWebRequest in coroutines that download with retries and report
 * results through callbacks rather than return values. The three public LoadWWW overloads share a
 * private loop that rebuilds the WWW after each failure, waiting three seconds between attempts.
 * LoadWWWInterruption saves a download to a file while showing a cancel window and an optional
 * progress bar. HttpRequestTask makes one UnityWebRequest per attempt. WebAPIRequestTask checks
 * the account fields in the post body, then calls HttpRequestTask with no inner retries,
 * refreshing the token and rewriting the body once on a 401. Every timeout here measures time
 * without progress, not total elapsed time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;
using UnityEngine.Networking;

public class WWWUtil
{
	public static string[] GetHostPathByFullPath(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}

		int protoIndex = url.IndexOf("://");
		if (0 <= protoIndex)
		{
			protoIndex += "://".Length;
			url = url.Substring(protoIndex, url.Length - protoIndex);
		}

		string[] parts = new string[2];

		int pathIndex = url.IndexOf("/");
		if (0 <= pathIndex)
		{
			parts[0] = url.Substring(0, pathIndex);
			parts[1] = url.Substring(pathIndex, url.Length - pathIndex);
		}
		else
		{
			parts[0] = url;
			parts[1] = string.Empty;
		}

		return parts;
	}

	/// <summary>
	/// Each public overload pulls its payload from the WWW in a lambda. After every attempt has
	/// failed, the shared loop passes a null WWW, so dst receives null data along with the error
	/// text.
	/// </summary>
	public static	IEnumerator LoadWWW (Action<string, byte[]> dst, String url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30f, int tryCount = 6)
	{
		return LoadWWW ((error, www) =>
		{
			byte[] data = (www != null) ? www.bytes : null;
			dst (error, data);
		}, url, postData, headers, timeOut, tryCount);
	}

	public static	IEnumerator LoadWWW (Action<string, string> dst, String url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30f, int tryCount = 6)
	{
		return LoadWWW ((error, www) =>
		{
			string data = (www != null) ? www.text : null;
			dst (error, data);
		}, url, postData, headers, timeOut, tryCount);
	}

	public static	IEnumerator LoadWWW (Action<string, Texture2D> dst, String url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30f, int tryCount = 6)
	{
		return LoadWWW ((error, www) =>
		{
			Texture2D data = (www != null) ? www.texture : null;
			dst (error, data);
		}, url, postData, headers, timeOut, tryCount);
	}

	/// <summary>
	/// The do/while counts failures, not attempts. With tryCount 6, a request that keeps failing is
	/// made 6 times, and a tryCount of 0 still makes one attempt.
	/// </summary>
	private	static	IEnumerator LoadWWW (Action<string, WWW> dst, String url, byte[] postData, Dictionary<string, string> headers, float timeOut, int tryCount)
	{
		string error_text = null;
		int retryWaitSec = 3;
		int retryCnt = 0;
		WWW www = null;
		do
		{
			// WWW作成
			error_text = null;
			// A null postData with non-null headers still takes the three-argument constructor.
			if (postData != null || headers != null)
			{
				www = new WWW(url, postData, headers);
			}
			else
			{
				www = new WWW(url);
			}

			bool isTimeout = false;
			// The stall timeout only runs when AssetBundleManager.inst exists. Otherwise the
			// coroutine waits on the WWW with no limit, and isTimeout stays false.
			if (AssetBundleManager.inst != null)
				yield return AssetBundleManager.inst.StartCoroutine (IsDoneOrTimeoutWWW (www, timeOut, (dstIsTimeout) => isTimeout = dstIsTimeout));
			else
				yield return www;

			error_text = www.error;

			bool isFailed = (isTimeout || !string.IsNullOrEmpty(error_text));
			if (!isFailed)
				break;

			error_text = error_text ?? (isTimeout ? "TimeoutWWW" : "WWWError");
			error_text = error_text.Trim();
			retryCnt++;
			www.Dispose();
			www = null;
			// The wait also runs after the last failed attempt, before dst is called.
			yield return new WaitForSeconds(retryWaitSec);
		}
		while (retryCnt < tryCount);

		// On success, www is still alive at this point, so the callback must read bytes, text or
		// texture before returning; the WWW is disposed right after.
		dst (error_text, www);
		if (www != null)
			www.Dispose();
		www = null;
		yield break;
	}

	// WWWをローカルファイルに落とすためのコルーチン
	public	static	IEnumerator LoadWWWInterruption (Action<bool> dst, String url, String fileName, bool	progress, int kindStore = 0)
	{
		// The window's button is the only thing that sets interruption. Both the progress loop and
		// the retry condition poll this flag, so cancelling also works during the three-second
		// retry waits.
		bool	interruption = false;
		OkWindowExec	window = OkWindowExec.Create ((okRes) => {
				interruption = true;
				},
				 "InterruptionWindow",
				 StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_WINDOW_TITLE),
				 StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_WINDOW_MESSAGE)
				);
		window.SetButtonLabelText ("中断");

		UGUI.LoadingWindow	loadingBar = null;
		if (progress)
		{
			loadingBar = UGUI.LoadingWindow.Create ();
			loadingBar.LogoNoDisplay ();
			loadingBar.SetMainProgress (0f);
			loadingBar.SetMainProgressPos (window.transform.position);
		}

		byte[]	postData = null;
		// headers is never null, so every attempt uses the three-argument WWW constructor.
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Cache-Control","no-cache");

		string error_text = null;
		bool needRetry = false;
		int retryWaitSec = 3;
		int retryMax = 6;
		int retryCnt = 0;

		do
		{
			// WWW作成
			needRetry = false;
			error_text = null;
			WWW www = null;
			if (postData != null || headers != null)
			{
				www = new WWW(url, postData, headers);
			}
			else
			{
				www = new WWW(url);
			}
			float	preProg = 0f;
			DateTime	preProgTime = DateTime.Now;
			// This timeout counts only time without progress. For example, progress stuck at 0.4
			// from t=10s marks a timeout once more than 30 seconds pass, after t=40s.
			float	timeout = 30.0f;	// 30秒以上ファイルDLに失敗した場合は、失敗として扱う
			bool isTimeout = false;
			while (!www.isDone && !interruption)
			{
				if (progress)
					loadingBar.SetMainProgress (www.progress);

				if (www.progress > preProg)
				{
					preProg = www.progress;
					preProgTime = DateTime.Now;
					yield return null;
				}
				else
				{
					TimeSpan	span = (DateTime.Now - preProgTime);
					if (timeout < span.TotalSeconds)
					{
						isTimeout = true;
						break;
					}
					else
					{
						yield return null;
					}
				}
			}

			// リトライ中も中断できる
			if (interruption)
			{
				www.Dispose();
				www = null;
				break;
			}

			// Success needs no timeout, a null error, and at least one non-null payload.
			// FileMode.Create truncates any existing file, and only kindStore 0 writes the bytes.
			if (!isTimeout && www.error == null)
			{
				if (www.bytes != null || www.text != null || www.texture != null)
				{
					using(FileStream fs = new FileStream(fileName, FileMode.Create))
					{
						if (kindStore == 0)
							fs.Write(www.bytes, 0, www.bytes.Length);
						fs.Close();
					}
					if (progress)
						loadingBar.SetMainProgress (1f);
					www.Dispose();
					www = null;
					break;
				}
			}

			{
				// This path is also reached after a clean finish with no payload, in which case
				// the "WWWError" label is used.
				error_text = www.error ?? (isTimeout ? "TimeoutWWW" : "WWWError");
			}
			error_text = error_text.Trim();
			needRetry = true;
			retryCnt++;
			www.Dispose();
			www = null;

			if (needRetry == true && interruption == false) yield return new WaitForSeconds(retryWaitSec);
		}
		while (needRetry && !interruption && retryCnt < retryMax);

		// DL中断 or エラー終了のリトライ中にWindowが破棄されうる
		if (window != null)
		{
			// The window may already have been destroyed during a retry, which Unity's overloaded
			// null check catches.
			UnityEngine.Object.Destroy (window.gameObject);
			window = null;
		}
		if(loadingBar != null)
		{
			UnityEngine.Object.Destroy(loadingBar.gameObject);
			loadingBar = null;
		}

		OkWindowExec	wnd = null;
		if (interruption)
		{
			wnd = OkWindowExec.Create ((okRes) => {},
				"CancelWindow",
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_CANCEL_TITLE),
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_CANCEL_MESSAGE));
		}
		else if (error_text != null)
		{
			wnd = OkWindowExec.Create ((okRes) => {},
				"ErrorWindow",
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_ERROR_TITLE),
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_ERROR_MESSAGE));
		}
		// Unity's object truthiness keeps this waiting until the dialog object is destroyed. On
		// success no dialog is made, so wnd is null and the wait ends at once.
		yield return new WaitWhile (() => { return wnd; });

		// dst gets true only when the file was written, meaning no cancel and no error text.
		dst (!interruption && error_text == null);
		yield break;
	}

	public	static	Coroutine	SendWWWErrorLogStart (String url, String error_text)
	{
		return CommonApi.SendClientLogBetaStart ("WWWError," + url + "," + error_text);
	}

	/// <summary>
	/// The loop ends either when the WWW is done or when progress has not risen for more than
	/// timeout seconds. The callback fires exactly once, after the loop. The WWW is never disposed
	/// here; that is left to the caller.
	/// </summary>
	public	static	IEnumerator IsDoneOrTimeoutWWW (WWW www, float timeout, Action<bool> dstIsTimeout, bool progress = true)
	{
		float	preProg = 0f;
		DateTime	preProgTime = DateTime.Now;
		bool isTimeout = false;
		while (!www.isDone)
		{
			if (progress && GameLogoScene.Instance != null)
				GameLogoScene.Instance.LoadingWindow.SetSubProgress (www.progress);

			if (www.progress > preProg)
			{
				preProg = www.progress;
				preProgTime = DateTime.Now;
				yield return null;
			}
			else
			{
				TimeSpan span = (DateTime.Now - preProgTime);
				if (timeout < span.TotalSeconds)
				{
					isTimeout = true;
					break;
				}
				else
				{
					yield return null;
				}
			}
		}
		if (dstIsTimeout != null)
			dstIsTimeout (isTimeout);
		yield break;
	}

	public static IEnumerator HttpRequestWithRetryTask(Action<string, string, string> dst, string url, Hashtable headers)
	{
		bool useHttps = url.StartsWith("https://");
		string[] parts = GetHostPathByFullPath(url);
		return HttpRequestTask(dst, useHttps, parts[0], parts[1], postParam:null, headers, retryCountMax:2, timeoutTime:15f);
	}

	/// <summary>
	/// Makes retryCountMax+1 attempts at most, with a one-second wait before each retry. Every
	/// attempt resets all outputs, so dst sees only the last attempt's text, error and status.
	/// </summary>
	public	static	IEnumerator	HttpRequestTask (
				Action<string, string, string>	dst,
				bool	useHttps,
				string	host,
				string	uri,
				string	postParam,
				Hashtable headers,
				int		retryCountMax,
				float	timeoutTime)
	{
		string reqUri = (useHttps ? "https" : "http") + "://" + host + uri;
		string resParam = null;
		string statusCode = null;
		string errorStr = null;
		bool isTimeout = false;
		UnityWebRequest req = null;

		for (int retryCount = 0 ; retryCount <= retryCountMax ; ++retryCount)
		{
			if (retryCount > 0)
			{
				yield return new WaitForSeconds(1f);
			}

			resParam = null;
			statusCode = null;
			errorStr = null;
			isTimeout = false;

			try
			{
				req = new UnityWebRequest(reqUri);
				if (postParam != null)
				{
					// Encoding.ASCII turns any non-ASCII character into '?'.
					byte[] postData = Encoding.ASCII.GetBytes(postParam);
					req.method = UnityWebRequest.kHttpVerbPOST;
					req.SetRequestHeader("Content-type", "application/x-www-form-urlencoded");
					req.uploadHandler = new UploadHandlerRaw(postData);
				}
				else
				{
					req.method = UnityWebRequest.kHttpVerbGET;
				}
				if (headers != null)
				{
					foreach (DictionaryEntry entry in headers)
					{
						req.SetRequestHeader(entry.Key.ToString(), entry.Value.ToString());
					}
				}
				req.downloadHandler = new DownloadHandlerBuffer();
			}
			catch (Exception e)
			{
				errorStr = "Error: " + reqUri + ": " + e.ToString();
				if (req != null) req.Dispose();
				continue;
			}

			AsyncOperation resAr = null;
			try
			{
				resAr = req.Send();
			}
			catch (Exception e)
			{
				errorStr = "Error: " + reqUri + ": " + e.ToString();
				if (req != null) req.Dispose();
				continue;
			}

			float preProg = 0f;
			DateTime preProgTime = DateTime.Now;
			// Progress is checked once per frame, and a stall longer than timeoutTime ends the
			// attempt.
			while (true)
			{
				if (resAr.isDone)
				{
					break;
				}

				if (resAr.progress > preProg)
				{
					preProg = resAr.progress;
					preProgTime = DateTime.Now;
				}
				else
				{
					TimeSpan span = DateTime.Now - preProgTime;
					if (timeoutTime < span.TotalSeconds)
					{
						isTimeout = true;
						break;
					}
				}

				yield return null;
			}

			if (isTimeout)
			{
				errorStr = "Timeout: " + reqUri;
				if (req != null) req.Dispose();
				// This platform flag ends all retries after the first timeout.
				if (AvabelSetting.Instance.GetDataOnPlatform() != null && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
				{
					// とりあえずTimeoutしたらリトライ無しで終了するようにする
					break;
				}
				continue;
			}

			try
			{
				// The status code is read before the network-error check, so network failures
				// still report a code. HTTP error statuses are not network errors, so they return
				// body text and count as success.
				statusCode = req.responseCode.ToString();
				if (!req.isNetworkError)
				{
					resParam = req.downloadHandler.text;
				}
				else
				{
					errorStr = "Error: " + reqUri + ": " + req.error;
					continue;
				}
			}
			catch (Exception e)
			{
				errorStr = "Error: " + reqUri + ": " + e.ToString();
				continue;
			}
			finally
			{
				// The finally block disposes req even when the catch or the error branch continues
				// the loop.
				if (req != null) req.Dispose();
			}

			if (resParam != null)
			{
				break;
			}
		}

		dst (resParam, errorStr, statusCode);
	}

	public static string GetWebAPIRequestParamBase()
	{
		// The values are concatenated without URL escaping.
		string param
			= "garnorex_id=" + AccountInfo.default_garnorex_id
			+ "&garnorex_token=" + AccountInfo.default_garnorex_token
			+ "&platform_code=" + GameConstants.WebAPIPlatformCode
			+ "&distribution_code=" + GameConstants.WebAPIDistributionCode;
		return param;
	}

	public static IEnumerator WebAPIRequestTask(Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent)
	{
		// Defaults: no retries, a 15-second stall limit, and no retry on unknown errors.
		return WebAPIRequestTask (dst, host, uri, postParam, parent, 0, 15f, false);
	}

	public static IEnumerator WebAPIRequestTask(Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent, int retryCnt, float timeoutTime)
	{
		return WebAPIRequestTask (dst, host, uri, postParam, parent, retryCnt, timeoutTime, false);
	}

	public static IEnumerator WebAPIRequestTask(Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent, int retryCnt, float timeoutTime, bool retryOnError, bool forceHttp = false)
	{
		// HTTPS is used unless forceHttp is set or the platform data turns it off.
		bool useHttps = !forceHttp && AvabelSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin == false;
		string wwwText = null;
		string wwwError = null;
		string wwwStatus = null;

		bool validGarnorexId = true;
		bool validGarnorexToken = true;

		// Each field is checked only if its key appears in the body. The value runs up to the next
		// '&'. For example, "garnorex_id=12345&..." gives length 5, which falls outside 10 to 11
		// and is invalid. The token only has to be non-empty.
		if (!string.IsNullOrEmpty(postParam))
		{
			do
			{
				string key = "garnorex_id=";
				int keyPos = postParam.IndexOf(key);
				if (keyPos >= 0)
				{
					int startPos = keyPos + key.Length;
					int endPos = postParam.IndexOf("&", startPos);
					int checkLen = 0;
					if (endPos >= 0)
					{
						checkLen = endPos - startPos;
					}
					else
					{
						checkLen = postParam.Length - startPos;
					}
					if (checkLen < 10 || 11 < checkLen)
					{
						validGarnorexId = false;
					}
				}
			}
			while(false);
			do
			{
				string key = "garnorex_token=";
				int keyPos = postParam.IndexOf(key);
				if (keyPos >= 0)
				{
					int startPos = keyPos + key.Length;
					int endPos = postParam.IndexOf("&", startPos);
					int checkLen = 0;
					if (endPos >= 0)
					{
						checkLen = endPos - startPos;
					}
					else
					{
						checkLen = postParam.Length - startPos;
					}
					if (checkLen <= 0)
					{
						validGarnorexToken = false;
					}
				}
			}
			while(false);
		}

		if (!validGarnorexId || !validGarnorexToken)
		{
			// An invalid body skips the request entirely, and dst gets this error with null text
			// and status.
			wwwError = "Invalid GarnorexID or Token.";
		}
		else
		{
			// beginTime bounds the whole retryOnError loop across attempts, not a single request.
			DateTime beginTime = DateTime.Now;
			bool checked401Error = false;

			int retryCount = 0;
			while (true)
			{
				if (retryCount > 0)
				{
					// 一度リトライしたら次は間隔を置く
					yield return new WaitForSeconds(1f);
				}

				// retryCountMax is 0 here, so each call makes one attempt and this outer loop owns
				// all retrying.
				yield return parent.StartCoroutine(HttpRequestTask((text, error, status) => {
						wwwText = text;
						wwwError = error;
						wwwStatus = status;
					},
					useHttps,
					host,
					uri,
					postParam,
					headers:null,
					retryCountMax:0,
					timeoutTime:timeoutTime));

				// A 401 is handled only the first time. The branch does not check retryCnt, so the
				// request is retried once more after a successful refresh. In the Editor, a
				// message box is shown and the loop stops.
				if (!checked401Error && !string.IsNullOrEmpty (wwwStatus) && wwwStatus == "401")
				{
					checked401Error = true;
					if (Application.isEditor)
					{
						GameObject root = GameObject.Find("UI Root (2D)");
						string msg = "アソビモ認証またはユーザ認証に失敗しました\nトークンの有効期限切れか、\nユーザとキャラクタIDが紐付かないか、\nいずれかのIDが誤っている可能性があります\n" + wwwError;
						yield return parent.StartCoroutine(CommonApiBase.MessageBoxTask(null, "ｴﾃﾞｨﾀ専用のｴﾗｰ処理", msg, true, root));
						break;
					}

					string preGarnorexToken = AccountInfo.default_garnorex_token;
					yield return Avabel.Context.AlvotoAuthService.RefreshToken ((res) => {
						if (res)
						{
							AccountInfo.SetGarnorexToken (Avabel.Context.AlvotoAuthService.garnorexToken);
						}
					});
					// If the refresh left the token unchanged, retrying would fail again, so the
					// loop ends with the 401 result.
					if (preGarnorexToken == AccountInfo.default_garnorex_token)
					{
						break;
					}
					if (!string.IsNullOrEmpty(postParam) && postParam.IndexOf(preGarnorexToken) >= 0)
					{
						// postParamに古いトークンが含まれている場合はリトライしても成功しないのでトークンを置換
						postParam = postParam.Replace(preGarnorexToken, AccountInfo.default_garnorex_token);
					}
				}
				else if (retryOnError && string.IsNullOrEmpty(wwwStatus) && !CommonUtilBase.HasTimeoutError(wwwError))
				{
					// Timeout以外の認識できないエラーにはエラー内容の連絡を要求するため
					// 認識できないエラーが出た場合はリトライを継続するように変更
					// ただしTimeoutのエラー発生した場合はリトライ回数に関わらず終了し、
					// エラー内容とTimeout発生した旨をresulttextで知らせるように変更
					if ((DateTime.Now - beginTime).TotalSeconds > timeoutTime)
					{
						// This branch runs when retryOnError is set and HttpRequestTask failed
						// before reading any status, other than by timeout. It keeps retrying,
						// ignoring retryCnt, until total elapsed time passes timeoutTime; then it
						// marks the error as a timeout.
						string msg = "Timeout: " + host + uri + " : ";
						if (string.IsNullOrEmpty(wwwError))
						{
							wwwError = msg;
						}
						else
						{
							wwwError = msg + wwwError;
						}
						break;
					}
				}
				else
				{
					// For example, retryCnt 2 allows attempts at retryCount 0, 1 and 2, three
					// requests with one-second gaps. The count is checked before success.
					if (retryCount >= retryCnt)
					{
						break;
					}

					if(wwwText != null && wwwError == null) {
						break;
					}
				}

				++retryCount;
			}
		}

		// dst is called exactly once, with the last attempt's results or the validation error.
		dst(wwwText, wwwError, wwwStatus);
	}
}
