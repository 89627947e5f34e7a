/*
 * Bridges the game to Google Play Games Services through static calls into a native Android class,
 * covering sign-in, leaderboards and achievements. Sign-in results come back through
 * GooglePlusSignInListener, which raises googlePlusSignInEvent for waiting coroutines and UI.
 * Achievement sync loads the game server's clear and step records and the Google achievement list,
 * pairs them by Google id, and pushes any progress the game has that Google lacks. It then caches
 * the paired data together with the player id it belongs to. Later unlock and step calls work only
 * against that cache and only while the same player is signed in, and running sync and step tasks
 * are serialized through static busy flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Integer codes for achievement state and type as they arrive in the native achievement list; they
/// are compared against GoogleAchieveInfo.state and type.
/// </summary>
public class GoogleAchievement {
		public static readonly int STATE_UNLOCKED = 0;
		public static readonly int STATE_REVEALED = 1;
		public static readonly int STATE_HIDDEN = 2;
		public static readonly int TYPE_INCREMENTAL = 1;
		public static readonly int TYPE_STANDARD = 0;
}

/// <summary>
/// One parsed Google achievement record; for standard achievements LoadGoogleAchievementsTask sets
/// total_steps to 1 and current_steps to 1 or 0, so both types can be compared as steps.
/// </summary>
public class GoogleAchieveInfo{
	public string id;
	public int type;//AchievementType
	public int state;//AchievementState
	public int current_steps;
	public int total_steps;
}

/// <summary>
/// Pairs a game achievement definition with its Google record and the game server's own progress;
/// SyncGoogleAchievementTask builds these, and later unlock and step calls update them in place
/// inside the cached array.
/// </summary>
public class AchieveInfoGoogleAndGame{
	public AchievementElement achieveElement;
	public GoogleAchieveInfo googleAchive;
	public bool isUnlockedGameAchieve;
	public long currentStepsGameAchive;
	/// <summary>
	/// Marks both sides complete and pins the step counts to the Google total, so a later step push
	/// computes a zero or negative difference and sends nothing.
	/// </summary>
	public void SetStateUnlocked(){
		googleAchive.state = GoogleAchievement.STATE_UNLOCKED;
		isUnlockedGameAchieve = true;
		currentStepsGameAchive = googleAchive.current_steps = googleAchive.total_steps;
	}

	/// <summary>
	/// Records a confirmed step count on both sides; reaching or passing the total also unlocks,
	/// e.g. total 10 and steps 12 leaves current_steps at 10, not 12.
	/// </summary>
	public void SetStateSteps(int steps){
		currentStepsGameAchive = googleAchive.current_steps = steps;
		if(steps >= googleAchive.total_steps){
			SetStateUnlocked();
		}
	}
}

public class GooglePlayGameServicesUtil {
	public delegate void GooglePlusSignInHandler(bool result);
	public static event GooglePlusSignInHandler googlePlusSignInEvent;
	
	/// <summary>
	/// Its name is passed to the native create call as the callback; it hands the sign-in result to
	/// every subscriber, and does nothing when none are attached.
	/// </summary>
	public static void GooglePlusSignInListener(bool result) {
		if(googlePlusSignInEvent != null){googlePlusSignInEvent(result);}
	}
	
    /// <summary>
    /// Hands the native side its sign-in and sign-out dialog texts as a single string.
    /// </summary>
    static void SetGooglePlusDisplayMessages() {
        string[] msgArray = new string[] {
            StringTable.GetStringTable(StringTable.TableData.CONFIRM_SIGN_IN_REQUIRED),
            StringTable.GetStringTable(StringTable.TableData.CONFIRM_SIGN_IN),
            StringTable.GetStringTable(StringTable.TableData.CONFIRM_SIGN_OUT),
            StringTable.GetStringTable(StringTable.TableData.CONFIRM_SIGN_OUT_REQUIRED),
        };

        // Joins the four texts with tabs and no trailing tab, e.g. "A\tB\tC\tD", so a text's
        // position in the array decides its position in the string.
        string msgText = string.Empty;
        for(int i = 0; i < msgArray.Length; i++){
            msgText += msgArray[i];
            if(i < msgArray.Length - 1){msgText += "\t";}
        }
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("setDisplayMessages", msgText);
    }
    
    /// <summary>
    /// Googleサービスの接続状態確認
    /// </summary>
    /// <returns>接続失敗は-1、成功時は0~</returns>
    public static int IsGooglePlayServicesAvailable() {
        // Also pushes the current debug-log setting to the native side before asking for the
        // status.
        int status = -1;
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("enableDebugLog", GameSystemBase.EnableDebugLog);
        status = javaClass.CallStatic<int>("isGooglePlayServicesAvailable");
        return status;
    }
    
    /// <summary>
    /// Preference key set to 1 as soon as LoginGooglePlusTask starts, whether or not the login then
    /// succeeds.
    /// </summary>
    public static readonly string PL_PREFS_PGS_LOGIN_FLOW_PASSED = "PGSAutoLoginCanceled";
    /// <summary>
    /// Sets the dialog texts first, then creates the native manager with the receiver object name
    /// and the callback method name used for sign-in results.
    /// </summary>
    public static void CreateGooglePlayGameServices() {
        SetGooglePlusDisplayMessages();
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("enableDebugLog", GameSystemBase.EnableDebugLog);
        javaClass.CallStatic("create", "PluginReceiver", "GooglePlusSignInListener");
    }

    public static void StartGooglePlayGameServices() {
        // Skips the native start call when a player is already signed in.
        if(IsSignedInGooglePlus()){return;}
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("onStart");
    }

    public static void StopGooglePlayGameServices() {
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("onStop");
    }

    public static bool IsSignedInGooglePlus() {
        // With Google integration switched off this reports signed out without touching the native
        // side, so sync, score submission and unlock pushes that rely on it stop there too.
        if(!GameSystemBase.IsEnableGooglePlus){return false;}
        bool result = false;
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        result = javaClass.CallStatic<bool>("isSignedInGooglePlus");
        return result;
    }

    public static string GetSignedInPlayerId() {
        // Returns an empty string when integration is off; the achievement code treats an empty id
        // as no player and refuses to sync or push.
        if(!GameSystemBase.IsEnableGooglePlus){return string.Empty;}
        string result = string.Empty;
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        result = javaClass.CallStatic<string>("getSignedInPlayerId");
        return result;
    }

    public static IEnumerator LoginGooglePlusTask() {
        //### ログインフラグを更新
        PlayerPrefs.SetInt(PL_PREFS_PGS_LOGIN_FLOW_PASSED, 1);
        
        //### Google+ログイン
        bool googlePlusSignInFinished = false;
        // The handler only marks completion and ignores the result, so callers re-check
        // IsSignedInGooglePlus after the task ends, as the buttons do.
        GooglePlusSignInHandler handler = delegate(bool result){
            googlePlusSignInFinished = true;
        };
        googlePlusSignInEvent += handler;
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("loginGooglePlus");
        // Waits a frame at a time until the native side reports a sign-in result of either kind;
        // only then is the handler removed.
        while(!googlePlusSignInFinished){
            yield return null;
        }
        googlePlusSignInEvent -= handler;
    }
	
    public static void LogoutGooglePlus() {
        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("logoutGooglePlus");
    }
    
	public static void ShowAchievements() {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("showAchievements");
    }

	static void RevealAchievement(string id) {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("revealAchievement", id);
	}

	/// <summary>
	/// Fire-and-forget unlock with no result; the overload taking an AchieveInfoGoogleAndGame marks
	/// local state unlocked regardless.
	/// </summary>
	static void UnlockAchievement(string id) {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("unlockAchievement", id);
    }

	static void IncrementAchievement(string id, int numSteps) {
        // Unlike the immediate variant this returns no result, and it sends nothing while the game
        // server session is not logged in.
        if (!NetManager.inst.isLogin) { return; }

		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("incrementAchievement", id, numSteps);
    }

	/// <summary>
	/// Increments by numSteps and reports through dst whether the native side confirmed it, so
	/// callers update local steps only on success.
	/// </summary>
	static IEnumerator IncrementAchievementImmediateTask(System.Action<bool> dst, string id, int numSteps) {
        if (!NetManager.inst.isLogin) { dst(false); yield break; }
		// A temporary receiver object with a randomized name, so concurrent calls get separate
		// reply targets; the native call is given this name to reply to.
		NativeStringMessageReciever rcver = CommonUtilBase.CreateComponentObject<NativeStringMessageReciever>(
			string.Format("NativeStringMessageReciever_{0}_{1}_{2}_{3}", 
			 			  "IncrementAchievementImmediateTask", 
						  UnityEngine.Random.Range(0, int.MaxValue),
						  id, numSteps));
		
		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("incrementAchievementImmediate", rcver.name, id, numSteps);
		while(!rcver.recieved){
			yield return null;
		}
		
		int googleAchievementIncrementStatusCode = -1;
		string googleAchievementIncrementAchievementId = null;
		{
			// The reply is read as "status,achievementId"; e.g. "0,abc" for a request on "abc"
			// counts as success, while any other status or a different id counts as failure.
			string[] achieverRecieveParams = rcver.message.Split (',');
			googleAchievementIncrementStatusCode = int.Parse(achieverRecieveParams[0]);
			googleAchievementIncrementAchievementId = achieverRecieveParams[1];
		}
		
		bool isSucceeded = (googleAchievementIncrementStatusCode == 0) && 
							(googleAchievementIncrementAchievementId == id);
		dst(isSucceeded);
		// The receiver object is destroyed only after dst has run.
		GameObject.Destroy(rcver.gameObject);
		
	}

	/// <summary>
	/// True only when the game system exists, the game server is logged in (unless
	/// ignoreGameLoginCheck is set) and a Google player is signed in.
	/// </summary>
	static bool isLoggedIn(bool ignoreGameLoginCheck){
		bool isGameSystemAvailable = (GameSystem.inst != null);
		bool isGameLoggedIn = ignoreGameLoginCheck || (NetManager.inst != null && NetManager.inst.isLogin);
		bool isGooglePlusLoggedIn = IsSignedInGooglePlus();
		return isGameSystemAvailable && isGameLoggedIn && isGooglePlusLoggedIn;
	}

	/// <summary>
	/// Linear search of the cached sync data by Google id; returns null before the first successful
	/// sync, during a sync, or after a player change cleared the cache.
	/// </summary>
	static AchieveInfoGoogleAndGame GetAchievementInfo(string googleAchieveId){
		if(achieveInfoSyncData == null){
			return null;
		}
		
		foreach(AchieveInfoGoogleAndGame info in achieveInfoSyncData){
			if(info.googleAchive.id == googleAchieveId){
				return info;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Does nothing, and never calls dst, when the element has no cached pairing; otherwise it
	/// passes the cache owner's player id, so the push is dropped if a different player is now
	/// signed in.
	/// </summary>
	public static IEnumerator SetStepIncrementalAchievement(System.Action<bool> dst, AchievementElement achieveEle, int currentStep, bool ignoreGameLoginCheck){
		AchieveInfoGoogleAndGame info = GetAchievementInfo(achieveEle.google_achieve_id);
		if(info != null){
				yield return SetStepIncrementalAchievement(dst, info, currentStep, ignoreGameLoginCheck, achieveInfoSyncDataOwnerPlayerId);
		}
	}
	
	/// <summary>
	/// Lets only one step push run at a time; a second call waits frame by frame until the first
	/// clears the flag.
	/// </summary>
	static bool isActiveSetStepIncrementalAchievementTask = false;
	static IEnumerator SetStepIncrementalAchievement(System.Action<bool> dst, AchieveInfoGoogleAndGame info, int currentStep, bool ignoreGameLoginCheck, string playerId){
		if(!isLoggedIn(ignoreGameLoginCheck)){
			yield break;
		}
		
		// Refuses to push for any player other than the one the data was loaded for.
		if(string.IsNullOrEmpty(playerId) || playerId != GetSignedInPlayerId()){
			yield break;
		}
		
		MonoBehaviour parent = GameSystem.inst;
		while(isActiveSetStepIncrementalAchievementTask){
			yield return null;
		}
		isActiveSetStepIncrementalAchievementTask = true;

		// Only forward movement is sent: with Google at 3 and currentStep 7 the increment is 4,
		// while at 3 or below nothing is sent and dst is not called.
		int difSteps = currentStep - info.googleAchive.current_steps;
		if(difSteps > 0){
			yield return parent.StartCoroutine(
				IncrementAchievementImmediateTask(delegate(bool isSuc) {
			    	if(isSuc){
						info.SetStateSteps(currentStep);
					}
					dst(isSuc);
				}, info.googleAchive.id, difSteps));
		}
		isActiveSetStepIncrementalAchievementTask = false;
	}
	
	public static void UnlockAchievement(AchievementElement achieveEle){
		AchieveInfoGoogleAndGame info = GetAchievementInfo(achieveEle.google_achieve_id);
		if(info != null){
			UnlockAchievement(info, achieveInfoSyncDataOwnerPlayerId);
		}
	}
	
	/// <summary>
	/// ゲーム内におけるアンロック状態を、Googleサービスへも反映しておく(即時性の必要性は薄い)
	/// </summary>
	static void UnlockAchievement(AchieveInfoGoogleAndGame info, string playerId){
		// Same player guard as the step push; once it passes, local state is marked unlocked
		// whether or not the native request later succeeds.
		bool isGooglePlusLoggedIn = IsSignedInGooglePlus();
		if(!isGooglePlusLoggedIn){
			return;
		}
		if(string.IsNullOrEmpty(playerId) || playerId != GetSignedInPlayerId()){
			return;
		}
		//StandardAchievementに関しては非同期で対応する
		//IncrementalAchievementに関しては、決められたステップ数だけincrementすることで実現
		//ここでのアンロックでは同期処理を行わない（google側更新は非同期）
		if(info.googleAchive.type == GoogleAchievement.TYPE_STANDARD){
			if(info.googleAchive.state != GoogleAchievement.STATE_UNLOCKED){
				UnlockAchievement(info.googleAchive.id);
			}
		
			info.SetStateUnlocked();
		}else if(info.googleAchive.type == GoogleAchievement.TYPE_INCREMENTAL){
			if(info.googleAchive.state != GoogleAchievement.STATE_UNLOCKED){
				// Completes an incremental achievement by adding the remaining steps, e.g. total
				// 10 and current 6 sends 4.
				int difSteps = info.googleAchive.total_steps - info.googleAchive.current_steps;
				if(difSteps > 0){
					IncrementAchievement(info.googleAchive.id, difSteps);
				}
			}
		
			info.SetStateUnlocked();
		}
	}
	
	/// <summary>
	/// Fetches the game server's clear records and per-achievement step statuses, opening an auth
	/// session only if none is open and closing only the one it opened.
	/// </summary>
	static IEnumerator LoadGameAchievementsTask(System.Action<AchieveClearInfo[],AchieveStatus[]> dst){
		//sotring data should be in Auth state of Net
		bool needLogin = !NetManager.inst.isAuthLogin;
		if(needLogin){
			yield return NetManager.inst.StartAuth();
		}
		
		AchieveClearInfo[] gameAchieveClearInfoList = null;
		AchieveStatus[] gameAchieveStatusList = null;
		
		yield return CommonApi.AchiveAccountListGetStart(
			delegate(AchieveClearInfo[] clearInfos, AchieveStatus[] statuses){
				gameAchieveClearInfoList = clearInfos;
				gameAchieveStatusList = statuses;
			});
		
		if(needLogin){
			NetManager.inst.EndAuth();
		}
		dst(gameAchieveClearInfoList, gameAchieveStatusList);
	}
	
	/// <summary>
	/// Asks the native side for the achievement list and parses the reply: the first
	/// newline-separated line is the player id, and each following line holds tab-separated id,
	/// current steps, total steps, type and state.
	/// </summary>
	static IEnumerator LoadGoogleAchievementsTask(System.Action<GoogleAchieveInfo[], string> dst){
		NativeStringMessageReciever reciever = 
			new GameObject(string.Format("NativeStringMessageReciever_{0}_{1}", 
				"LoadGoogleAchievementsTask",
				UnityEngine.Random.Range(0, int.MaxValue))).
				AddComponent<NativeStringMessageReciever>();
		
		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("loadAchievements", reciever.name);
		while(!reciever.recieved){
			yield return null;
		}
        
        string achievePlayerId = null;
		string achieves = reciever.message;
		GameObject.Destroy(reciever.gameObject);
		if(achieves != null) {
			string[] googleAchieveInfoArray0 = achieves.Split('\n');
			//先頭がプレイヤーID
			if(googleAchieveInfoArray0.Length > 0){
				achievePlayerId = googleAchieveInfoArray0[0];
			}
			
			string[] googleAchieveInfoArray;
			//プレイヤーID以降が実データ
			if(googleAchieveInfoArray0.Length > 1){
				googleAchieveInfoArray = new string[googleAchieveInfoArray0.Length-1];
				System.Array.Copy(googleAchieveInfoArray0, 1, googleAchieveInfoArray, 0, googleAchieveInfoArray.Length);
			}else{
				googleAchieveInfoArray = new string[0];
			}
			
			GoogleAchieveInfo[] googleAchieveInfoList = new GoogleAchieveInfo[googleAchieveInfoArray.Length];
			for(int i = 0; i < googleAchieveInfoArray.Length; i++){
				string[] achieveDataStrings = googleAchieveInfoArray[i].Split('\t');
				GoogleAchieveInfo googleAchieveInfo = new GoogleAchieveInfo();
				// Lines with fewer than five fields still produce an entry, with id "????", so the
				// array length always equals the number of data lines.
				if(achieveDataStrings.Length >= 5){
					googleAchieveInfo.id = achieveDataStrings[0];
					googleAchieveInfo.type = int.Parse(achieveDataStrings[3]);
					googleAchieveInfo.state = int.Parse(achieveDataStrings[4]);
					if(googleAchieveInfo.type == GoogleAchievement.TYPE_INCREMENTAL){
						googleAchieveInfo.current_steps = int.Parse(achieveDataStrings[1]);
						googleAchieveInfo.total_steps = int.Parse(achieveDataStrings[2]);
					}else{
						//スタンダードアチーブの場合、1か0
						googleAchieveInfo.current_steps = googleAchieveInfo.state == GoogleAchievement.STATE_UNLOCKED ? 1 : 0;
						googleAchieveInfo.total_steps = 1;
					}
				}else{
					googleAchieveInfo.id = "????";
				}
				googleAchieveInfoList[i] = googleAchieveInfo;
			}
			dst(googleAchieveInfoList, achievePlayerId);
		}else{
			// A null reply yields an empty list and no player id, which the sync treats as a
			// player mismatch.
			dst(new GoogleAchieveInfo[0], null);
		}
	}
	
	/// <summary>
	/// Pairs Google records with game definitions through a lookup keyed by Google id, dropping
	/// Google records with no matching definition. Game progress is then attached: a clear record
	/// means steps equal the Google total, otherwise value_a from the matching status is used, and
	/// with neither the steps stay 0.
	/// </summary>
	static AchieveInfoGoogleAndGame[] GetAchievementsByGoogleAchieveInfos(GoogleAchieveInfo[] googleAchieveInfos, AchieveClearInfo[] gameAchieveClearInfoList, AchieveStatus[] gameAchieveStatusList){
		AchievementElement[] achieveDataList = GlobalResources.GLOBAL_RESOURCES.achievementData.elements;
		CompactDictionary<string, AchievementElement> googleAchieveFinder = new CompactDictionary<string, AchievementElement>();
		for(int i = 0; i < achieveDataList.Length; i++){
			AchievementElement achieveEle = achieveDataList[i];
			if(achieveEle != null && !string.IsNullOrEmpty(achieveEle.google_achieve_id)){
				googleAchieveFinder.Add(achieveEle.google_achieve_id, achieveEle);
			}
		}
		
		List<AchieveInfoGoogleAndGame> resultList = new List<AchieveInfoGoogleAndGame>();
		//各データの紐付け
		for(int i = 0; i < googleAchieveInfos.Length; i++){
			string googleAchieveId = googleAchieveInfos[i].id;
			AchievementElement achieveEle = null;
			if(googleAchieveFinder.TryGetValue(googleAchieveId, out achieveEle)){
				AchieveInfoGoogleAndGame info = new AchieveInfoGoogleAndGame();
				info.googleAchive = googleAchieveInfos[i];
				info.achieveElement = achieveEle;
				resultList.Add(info);
			}
		}
		
		AchieveInfoGoogleAndGame[] results = resultList.ToArray();
		//各データの補足情報
		foreach(AchieveInfoGoogleAndGame info in results){
			int achieveGameNo = info.achieveElement.achive_no;
			//クリア状態確認
			for(int j = 0; j < gameAchieveClearInfoList.Length; j++){
				if(gameAchieveClearInfoList[j].achive_no == achieveGameNo){
					info.isUnlockedGameAchieve = true;
					break;
				}
			}
			//ステップ状態確認
			if (info.isUnlockedGameAchieve) {
				info.currentStepsGameAchive = info.googleAchive.total_steps;
			}else{
				for(int j = 0; j < gameAchieveStatusList.Length; j++){
					if(gameAchieveStatusList[j].achive_no == achieveGameNo){
						info.currentStepsGameAchive = gameAchieveStatusList[j].value_a;
						break;
					}
				}
			}
		}
		
		return results;
	}
	
	/// <summary>
	/// Cache of the last successful sync and the player it belongs to; both are set and cleared
	/// together.
	/// </summary>
	static AchieveInfoGoogleAndGame[] achieveInfoSyncData;
	static string achieveInfoSyncDataOwnerPlayerId;
	/// <summary>
	/// True only when a cache exists and belongs to the currently signed-in player.
	/// </summary>
	public static bool IsinitializedSyncGoogleAchievements(){
		bool hasSyncData = achieveInfoSyncData != null;
		string ownerPlayerId = achieveInfoSyncDataOwnerPlayerId;
		bool isGooglePlayerId = !string.IsNullOrEmpty(ownerPlayerId) && ownerPlayerId == GetSignedInPlayerId();
		return hasSyncData && isGooglePlayerId;
	}
	public static Coroutine SyncGoogleAchievement(System.Action<bool> dst){
		return SyncGoogleAchievement(dst, false);
	}
	public static Coroutine SyncGoogleAchievement(System.Action<bool> dst, bool ignoreGameLoginCheck){
		// Runs on GameSystem.inst, which must exist when this is called; the returned Coroutine
		// can be yielded on to wait for completion.
		return GameSystem.inst.StartCoroutine(SyncGoogleAchievementTask(dst, ignoreGameLoginCheck));
	}
	/// <summary>
	/// Serializes sync runs: a later call waits frame by frame until the earlier one clears the
	/// flag.
	/// </summary>
	static bool isRunningSyncGoogleAchievementTask = false;
	static IEnumerator SyncGoogleAchievementTask(System.Action<bool> dst, bool ignoreGameLoginCheck){
		while(isRunningSyncGoogleAchievementTask){
			yield return null;
		}
		isRunningSyncGoogleAchievementTask = true;
		
		if(!isLoggedIn(ignoreGameLoginCheck)){
			isRunningSyncGoogleAchievementTask = false;
			dst(false);
			yield break;
		}
		MonoBehaviour parent = GameSystem.inst;
		
		// The old cache is dropped before loading, so unlock and step calls made during the sync
		// find nothing and do nothing.
		achieveInfoSyncData = null;
		achieveInfoSyncDataOwnerPlayerId = null;
		
		//アチーブの更新処理は利用者IDが確定してから
		AchieveClearInfo[] gameAchieveClearInfoList = null;
		AchieveStatus[] gameAchieveStatusList = null;
		yield return parent.StartCoroutine(LoadGameAchievementsTask(
			delegate(AchieveClearInfo[] clear_infos, AchieveStatus[] statuses){
				gameAchieveClearInfoList = clear_infos;
				gameAchieveStatusList = statuses;
			}));
		
		
		GoogleAchieveInfo[] googleAchieveInfoList = null;
		string achievePlayerId = null;
		yield return parent.StartCoroutine(LoadGoogleAchievementsTask(
			delegate(GoogleAchieveInfo[] infos, string playerId) { 
				googleAchieveInfoList = infos; 
				achievePlayerId = playerId;
			}));
		string currentPlayerId = GetSignedInPlayerId();
		// Google data is used only when its embedded player id equals the signed-in player,
		// guarding against a sign-in change while loading.
		bool noMatcnPlayerId = string.IsNullOrEmpty(achievePlayerId) || achievePlayerId != currentPlayerId;
		if(googleAchieveInfoList == null || noMatcnPlayerId){
			isRunningSyncGoogleAchievementTask = false;
			dst(false);
			yield break;
		}
		
		DebugLogAchiveInfo(gameAchieveClearInfoList, gameAchieveStatusList, googleAchieveInfoList);
		
		AchieveInfoGoogleAndGame[] achieveInfos = GetAchievementsByGoogleAchieveInfos(googleAchieveInfoList, gameAchieveClearInfoList, gameAchieveStatusList);
		DebugLogAchiveInfo(achieveInfos);
		
		// Only pushes toward Google: standard achievements unlocked in game but not on Google are
		// unlocked, and incremental ones not yet unlocked on Google get the game's steps, or the
		// total when cleared in game.
		foreach(AchieveInfoGoogleAndGame info in achieveInfos){
			if(info.googleAchive.type == GoogleAchievement.TYPE_STANDARD){
				if(info.isUnlockedGameAchieve && 
					info.googleAchive.state != GoogleAchievement.STATE_UNLOCKED){
					UnlockAchievement(info, achievePlayerId);
				}
			}else if(info.googleAchive.type == GoogleAchievement.TYPE_INCREMENTAL){
				if(info.googleAchive.state != GoogleAchievement.STATE_UNLOCKED){
					int currentStep = 0;
					if(info.isUnlockedGameAchieve){
						currentStep = info.googleAchive.total_steps;
					}else{
						currentStep = (int)info.currentStepsGameAchive;
					}
					// Each step push is awaited in turn and its result ignored, so the final
					// dst(true) means the sync ran, not that every push succeeded.
					yield return parent.StartCoroutine(SetStepIncrementalAchievement(delegate(bool isSucceeded){
					}, info, currentStep, ignoreGameLoginCheck, achievePlayerId));
				}
			}
		}
		
		//更新に成功したら次の更新までデータを保持する
		if(!string.IsNullOrEmpty(currentPlayerId) && currentPlayerId == GetSignedInPlayerId()){
			achieveInfoSyncData = achieveInfos;
			achieveInfoSyncDataOwnerPlayerId = currentPlayerId;
		}else{
			achieveInfoSyncData = null;
			achieveInfoSyncDataOwnerPlayerId = null;
		}
		
		isRunningSyncGoogleAchievementTask = false;
		dst(true);
	}
	
	static void DebugLogAchiveInfo(AchieveInfoGoogleAndGame[] achieveInfos){
	}
	
	static void DebugLogAchiveInfo(AchieveClearInfo[] gameAchieveClearInfoList, AchieveStatus[] gameAchieveStatusList, GoogleAchieveInfo[] googleAchieveInfoList){
	}
	
	public static void ShowAllLeaderboards() {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
		javaClass.CallStatic("showAllLeaderboards");
    }

    public static void submitLeaderboardScore(string leaderboardId, long score) {
        // Scores are dropped silently while no player is signed in.
        if(!IsSignedInGooglePlus()){return;}

        AndroidJavaClass javaClass = new AndroidJavaClass("com.garnorex.avabel.GooglePlayGameServicesManager");
        javaClass.CallStatic("submitLeaderboardScore", leaderboardId, score);
    }
}
