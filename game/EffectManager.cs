/*
 * Keeps particle-effect prefabs cached and manages the lifetime of live effect instances. Assets
 * load through AssetBundleManager, are cloned once into an inactive pool under this object, and
 * are then held in one of three caches. The first is a bounded ordered cache of ordinary effects
 * that evicts from its front. The second is a resident cache with no eviction. The third is a
 * static table of system effects filled by coroutines. Callers instantiate from a cached clone and
 * register the copy with AddEffect, and Update then shows it after its delay and destroys
 * auto-destroying ones when time runs out. The static members all reach the component through
 * inst, which Awake sets.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


public class EffectManager : MonoBehaviour
{

	/// <summary>
	/// Set in Awake. Every static method dereferences it, so none of them can run before this
	/// component has awoken.
	/// </summary>
	public static EffectManager inst;
	
	/// <summary>
	/// Parent object for every inactive cached clone made by the load callbacks.
	/// </summary>
	private GameObject effect_cache;
	/// <summary>
	/// Upper bound on effectPrehabTable entries. When the count reaches it, the entry at index 0 is
	/// destroyed and removed before a new path is added.
	/// </summary>
	int effectPrehabCacheMax = 100;
	/// <summary>
	/// Keyed by full resource path. A null value marks a load in flight, and any other value is the
	/// inactive clone. Key order is the recency order: a hit removes and re-adds its key at the
	/// end, so index 0 is the next to be evicted.
	/// </summary>
	System.Collections.Specialized.OrderedDictionary effectPrehabTable = new System.Collections.Specialized.OrderedDictionary();
	/// <summary>
	/// Uses the same null-means-loading convention, but has no size limit and no eviction. Only
	/// Reset and ClearEffectPrefabChache empty it.
	/// </summary>
	CompactDictionary<string, UnityEngine.Object> residentEffectPrehabTable = new CompactDictionary<string, UnityEngine.Object>();

	/// <summary>
	/// Live instances that Update shows, times and destroys.
	/// </summary>
	private List<EffectController> effList;

	/// <summary>
	/// Static, so it outlives any one component. Keyed by the plain path, with null while loading,
	/// and emptied by ChangeSystemEffectQualityTask.
	/// </summary>
	private static CompactDictionary<string, Object> sysEffectPrehabTable = new CompactDictionary<string, Object>();

	#region システムエフェクト
	/// <summary>
	/// IDs looked up in effectData. When a lookup returns null, most getters fall back to the
	/// hard-coded paths below plus LowEffectSuffix.
	/// </summary>
	const string m_LevelupID = "LEVEL_UP";
	const string m_LevelupJobID = "LEVEL_UP_JOB";
	const string m_AchieveID = "ACHIEVE";
	const string m_ShadowID = "SHADOW";
	const string m_ShadowWaterRippleID = "SHADOW_WATER_RIPPLE";
	const string m_ShadowWaterSplashID = "SHADOW_WATER_SPLASH";
	const string m_ShadowGroundSplashID = "SHADOW_GROUND_SPLASH";
	const string m_PortalEntranceID = "PORTAL_S";
	const string m_PortalFieldID = "PORTAL_F";
	const string m_ChargeLv1ID = "CHARGE_LV_1";
	const string m_ChargeLv2ID = "CHARGE_LV_2";
	const string m_ChargeLv3ID = "CHARGE_LV_3";
	const string m_SkillBurstID = "SKILL_BURST";
	const string m_RivivalID = "REVIVAL";
	const string m_RareDropID = "RARE";
	const string m_DigialCurrencyID = "RARE02";
	const string m_LoginBonusStampID = "STAMP";
	const string m_SuccessID = "SUCCESS";
	const string m_ExcellentSuccessID = "EX_SUCCESS";
	const string m_FailedID = "FAILED";
	const string m_ClassChangeID = "CLASSCHANGE";
	const string m_Job1ID = "JOB01";
	const string m_Job2ID = "JOB02";
	const string m_Job3ID = "JOB03";
	const string m_CompleteID = "COMPLETE";
	const string m_EvolvedID = "EVOLVED";
	const string m_RareGetID = "RAREGET";
	const string m_GachaRare1ID = "GACHARARE1";
	const string m_GachaRare2ID = "GACHARARE2";
	/// <summary>
	/// System-effect IDs whose load path gets a language footer in PrepareSystemEffectObject.
	/// </summary>
	static readonly List<string> globalEffectIDList = new List<string>{
		m_ClassChangeID,
		m_CompleteID,
		m_FailedID,
		m_RareGetID,
		m_SuccessID,
		m_ExcellentSuccessID,
		m_LevelupID,
	};

	/// <summary>
	/// Slot numbers in DirectAccessIndex. Max is the array length, not a slot.
	/// </summary>
	enum SystemEffect : int
	{
		Shadow = 0,
		ShadowWaterRipple,
		ShadowWaterSplash,
		ShadowGroundSplash,
		ChargeLv1,
		ChargeLv2,
		ChargeLv3,
		Max
	}

	/// <summary>
	/// Cached effectData index per system effect. A value of -1 means not looked up yet, and the
	/// first getter call stores findIndex's result. Because the array is static, it persists until
	/// ResetDirectAccessIndex runs.
	/// </summary>
	private static int[] DirectAccessIndex = new int[(int)SystemEffect.Max];

	static readonly string levelupPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_levelup" + GameConstants.RESOURCE_PATH_SLASH + "pe_levelup_normal";
	static readonly string levelupJobPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_levelup" + GameConstants.RESOURCE_PATH_SLASH + "pe_levelup_job";
	static readonly string achieveEffPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_achievement" + GameConstants.RESOURCE_PATH_SLASH + "pe_achievement_book";

	static readonly string shadowDirPath = "efc_shadow";
	static readonly string shadowResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow";
	static readonly string waterRippleResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow_water_ripple";
	static readonly string waterSplashResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow_water_splash";
	static readonly string groundSplashResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow_land_smoke";

	static string portalDirName = "efc_portal";
	static string[] portalName = {
		"pe_portal_entrance",
		"pe_portal_field"
	};
	/// <summary>
	/// GetPortalObject's fallback indexes this by the PortalLooksType value, so element 0 is the
	/// entrance path and element 1 the field path.
	/// </summary>
	static string[] portalResPath = {
		GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + portalName[0],
		GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + portalName[1]
	};
	static string chargeName = "efc_charge";
	/// <summary>
	/// SetChargeObject's fallback indexes this directly by chargeIndex, so valid indices are 0 to
	/// 2.
	/// </summary>
	static string[] chargeResPath = {
		GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "pe_charge_lv1",
		GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "pe_charge_lv2",
		GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "pe_charge_lv3",
	};

	static readonly string burstLightEffPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_skillburst" + GameConstants.RESOURCE_PATH_SLASH + "pe_skillburst";
	/// <summary>
	/// Local z offset of the level-up effect under its pivot in GetLevelupObject.
	/// </summary>
	private const float LEVEL_UP_DISTANCE = 1.5f;		// プレイヤーからの距離

	/// <summary>
	/// Burst particle start colours, indexed by element_type in GetBurstLightObject(byte, float).
	/// There are eight entries, so element_type must be 0 to 7.
	/// </summary>
	public static Color32[] ElementBurstColors = new Color32[]{
		new Color32(110, 255, 237, 255),
		new Color32(255, 0, 0, 255),
		new Color32(0, 0, 255, 255),
		new Color32(0, 255, 0, 255),
		new Color32(255, 110, 0, 255),
		new Color32(255, 255, 255, 255),
		new Color32(170, 0, 255, 255),
		new Color32(255, 50, 100, 255),
	};

	/// <summary>
	/// Start size is this times tex_size / BurstTextureBaseSize. A tex_size of 100 gives 0.33, and
	/// 200 gives 0.66.
	/// </summary>
	static readonly float BurstEffectStartSize = 0.33f;	// 効果の初期サイズ
	static readonly float BurstTextureBaseSize = 100.0f;	// テクスチャ基準サイズ
	#endregion

	/// <summary>
	/// Builds the list and the pool parent before any load can need them. The static index cache is
	/// reset here because it outlives earlier instances.
	/// </summary>
	void Awake()
	{
		inst = this;
		effList = new List<EffectController>();
		effect_cache = new GameObject("effect_pool");
		effect_cache.transform.parent = this.transform;
		ResetDirectAccessIndex();
	}

	/// <summary>
	/// Stamps stayStartTime so that Update measures the startTime delay and the stayTime lifetime
	/// from registration. A null is still appended, and Update later drops it.
	/// </summary>
	public void AddEffect(EffectController effObj){
		if(effObj!=null){
			effObj.stayStartTime = Time.time;
		}
		effList.Add(effObj);
	}

	/// <summary>
	/// Shortcut with a 10 s stay, no delay, speed 1, no bind target and HIGH quality.
	/// </summary>
	public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation)
	{
		// An unknown name gives a null element, and the EffectElement overload then returns null
		// without registering anything.
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		return this.MakeEffect( effEle, pos, rotation, 10.0f, 0.0f, 1.0f, (GameObject)null, AvatarUtilBase.GraphicsQualityType.HIGH );
	}

	public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, AvatarUtilBase.GraphicsQualityType quality)
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		return this.MakeEffect( effEle, pos, rotation, stayTime, startTime, speed, target, quality );
	}

	public GameObject MakeEffect(EffectElement hitEff, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, AvatarUtilBase.GraphicsQualityType quality)
	{
		// LoadEffectPrehabTry only starts the load on a cache miss. The first request for a new
		// effect therefore returns null here, and later requests succeed once the clone is cached.
		var effect = GetEffectObject(hitEff, ref pos, ref rotation, stayTime, startTime, speed, target, quality);
		if(effect != null){
			// Registering the instance is what lets Update activate and time it. The instance
			// comes back inactive and positioned, or bound to target.
			this.AddEffect(effect);
			return effect.gameObject;
		}

		return null;
	}
	
	public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController)
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		return MakeEffect( effEle, pos, rotation, stayTime, startTime, speed, target, targetController );
	}

	public GameObject MakeEffect(EffectElement hitEff, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController)
	{
		// This overload passes no quality, so the seven-argument GetEffectObject always resolves
		// the HIGH path.
		var effect = GetEffectObject(hitEff, pos, rotation, stayTime, startTime, speed, target);
		if(effect != null){
			effect.SetTargetController(targetController);
			this.AddEffect(effect);
			return effect.gameObject;
		}

		return null;
	}

	public EffectController MakeConditionEffect(string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController)
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		// Quality follows the target player's setting, or LOW when there is no controller. The
		// controller itself is returned, and it is null on a cache miss.
		var quality = AvatarUtilBase.GraphicsQualityType.LOW;
		if(targetController!=null){
			quality = SceneManager.inst.GetEffectQualityType(targetController.fieldPlayer.playerNo);
		}
		var effect = GetEffectObject(effEle, ref pos, ref rotation, stayTime, startTime, speed, target, quality);
		if(effect != null){
			// controllerをセットしてから最初のUpdateよりも早くLightColorを設定する。
			effect.SetTargetController(targetController, true);
			this.AddEffect(effect);
		}
		return effect;
	}

	/// <summary>
	/// Walks backwards so that removing index i does not skip the element that would slide into it.
	/// </summary>
	void Update()
	{
		for(int i = effList.Count -1;i >= 0;i -- ) 
		{
			EffectController effect = effList[i];
			// Entries whose object was destroyed elsewhere are pruned here rather than touched.
			if(effect == null || !effect){
				effList.RemoveAt(i);
				continue;
			}

			if(effect != null){
				// Show is called on every frame once the delay has passed, not just once.
				if(Time.time >= effect.stayStartTime+effect.startTime){
					effect.Show();
				}
				
				// Instances with autoDestroy off stay until RemoveEffect or Reset takes them out.
				if(effect.autoDestroy == false){
					continue;
				}
				// For example, with stayStartTime 10, startTime 0.5 and stayTime 2, the effect is
				// shown from 10.5 and destroyed on the first frame after 12.5.
				if(Time.time > effect.stayStartTime+effect.startTime+effect.stayTime){
					effList.Remove(effect);
					// A child named Sound is detached first, so it becomes a root object and is
					// not destroyed with the effect.
					var sound = effect.transform.Find("Sound");
					if(sound != null){
						sound.parent = null;
					}
					GameObject.Destroy(effect.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the same teardown as Update's expiry, for ending an effect early. effect_controller
	/// must be non-null because its transform is read.
	/// </summary>
	public void RemoveEffect(EffectController effect_controller){
		effList.Remove(effect_controller);
		var sound = effect_controller.transform.Find("Sound");
		if(sound != null){
			sound.parent = null;
		}
		GameObject.Destroy(effect_controller.gameObject);
	}

	/// <summary>
	/// Destroys every tracked instance and every resident clone. effectPrehabTable and
	/// sysEffectPrehabTable are left as they are. A resident load still in flight finds its key
	/// gone and discards its result.
	/// </summary>
	public void Reset(){
		for(int i = effList.Count -1;i >= 0;i -- ) 
		{
			EffectController effect = effList[i];
			effList.RemoveAt(i);
			if(effect != null){
				Destroy(effect.gameObject);
			}
		} 
		foreach(var item in residentEffectPrehabTable.GetEnumerable()){
			if(item.Value != null){
				Destroy(item.Value);
			}
		}
		residentEffectPrehabTable.Clear();
	}

	/// <summary>
	/// PrefabファイルのObjectを取得（キャッシュをサポート）
	/// last-recently used
	/// </summary>
	void GetEffectPrehab( Action< Object > dst, string path ){

		// On a hit, dst runs before this method returns; otherwise it runs when the load
		// completes. Resident hits are checked first, then ordinary ones. On a miss, dst receives
		// the raw loaded asset rather than a pool clone. The table gets a null placeholder and a
		// separate LoadEffectPrehabStart load produces the clone that later hits use.
		Object prefab = null;
		residentEffectPrehabTable.TryGetValue( path, out prefab );
		if( prefab != null ){
			// 常駐キャッシュに存在した
			CommonUtilBase.SetAnimationActive( prefab, true );
			dst( prefab ); return;
		}

		// A null value means another load is pending, so this falls through to the miss path
		// instead of handing out null.
		if( effectPrehabTable.Contains(path) && effectPrehabTable[path] != null )
		{
			prefab = (Object)effectPrehabTable[path];
			// Removing and re-adding the key moves it to the end of the ordered dictionary, away
			// from index 0, which is evicted first. Its animations are switched off and on, so
			// they are left active.
			effectPrehabTable.Remove(path);
			CommonUtilBase.SetAnimationActive(prefab, false);
			effectPrehabTable.Add(path, prefab);
			CommonUtilBase.SetAnimationActive(prefab, true);
			dst( prefab ); return;
		}

		AssetBundleManager.LoadResourceStart( (error, asset)=>{

				prefab = asset;
				bool isLoading = false;

				// 以下の感じだと排他が効かていない。
				if( effectPrehabTable.Contains(path) )
				{
					// ロード完了待ち中に誰かが登録した
					var registeredPrefab = (UnityEngine.Object)effectPrehabTable[path];
					if( registeredPrefab != null ){
						UnityEngine.Object.Destroy( registeredPrefab );
					}else{
						isLoading = true;
					}
					effectPrehabTable.Remove( path );
				}else{

					// With 100 entries, the one at index 0 is destroyed and removed, leaving 99
					// before the new placeholder is added.
					if( effectPrehabTable.Count >= effectPrehabCacheMax ){
						// キャッシュ数が足りないので閉までのを破棄する
						var removePrefab = (UnityEngine.Object)effectPrehabTable[0];
						if( removePrefab != null ){
							UnityEngine.Object.Destroy( removePrefab );
						}
						effectPrehabTable.RemoveAt(0);
					}
				}
				// 管理対象に登録する
				effectPrehabTable.Add( path, null );
				if( !isLoading ){
					LoadEffectPrehabStart( path, false );
				}

				// The caller instantiates from this raw asset. The pooled clone from the load
				// started above serves later requests.
				dst(prefab);
				return;
			}
			, path, AssetBundleManager.UnloadTiming.FewSecondsLater
			, AssetBundleManager.LOAD_PRIORITY.NORMAL
		);

		return;
	}

	/// <summary>
	/// PrefabファイルのObjectを同期取得を試みる
	/// キャッシュ項目から削除してロードが完了したら再度キャッシュ
	/// last-recently used
	/// </summary>
	UnityEngine.Object LoadEffectPrehabTry( string path )
	{
		// Never waits. A resident or ordinary hit returns the clone and moves an ordinary key to
		// the end. A miss evicts if full, adds a null placeholder, starts a background load and
		// returns null. A pending ordinary path takes the hit branch, returns its null value and
		// starts no new load.
		UnityEngine.Object prefab = null;
		// A resident placeholder also counts as found, so a resident load in progress returns null
		// here without touching the ordinary cache.
		if( residentEffectPrehabTable.TryGetValue( path, out prefab ) ){
			// 常駐キャッシュに存在した
			CommonUtilBase.SetAnimationActive( prefab, true );
			return prefab;
		}else if( effectPrehabTable.Contains(path) )
		{
			prefab = (Object)effectPrehabTable[path];
			effectPrehabTable.Remove(path);
			CommonUtilBase.SetAnimationActive(prefab, false);
			effectPrehabTable.Add(path, prefab);
			CommonUtilBase.SetAnimationActive(prefab, true);
			return prefab;
		}

		 if( effectPrehabTable.Count >= effectPrehabCacheMax ){
		 	// キャッシュ数が足りないので閉までのを破棄する
		 	var removePrefab = (UnityEngine.Object)effectPrehabTable[0];
		 	if( removePrefab != null ){
		 		UnityEngine.Object.Destroy( removePrefab );
		 	}
		 	effectPrehabTable.RemoveAt(0);
		 }
		// 管理対象に登録する
		effectPrehabTable.Add( path, null );
		LoadEffectPrehabStart( path, false );

		return null;
	}

	/// <summary>
	/// PrefabファイルのObjectを非同期取得を試みる
	/// 非同期ロードを開始する
	/// </summary>
	Coroutine LoadEffectPrehabStart( string path, bool isResidentScene )
	{
		// ロード開始
		return AssetBundleManager.LoadResourceStart( ( error, asset )=>{

				// ロードが完了したかどうか
				if( asset != null ){

					// The result is kept only if its placeholder still exists in the table it was
					// loaded for. An entry evicted, reset or cleared during the load is not
					// recreated. A null asset leaves the placeholder null.
					bool isDst = false;
					if( isResidentScene ){
						// 残しておくキャッシュの場合
						if( residentEffectPrehabTable.ContainsKey( path ) )
						{
							isDst = true;
						}
					}else{
						// ロードが完了する前に誰かがキャッシュから削除した場合
						if( effectPrehabTable.Contains(path) )
						{
							isDst = true;
						}
					}

					if( isDst ){
						
						// そのままではトレイルレンダラーの不具合で乱れるのでインスタンス化して待機
						var cloneObject = UnityEngine.Object.Instantiate( asset ) as GameObject;
						// The clone is kept inactive, survives scene loads and sits under
						// effect_cache. Its EffectController is added disabled, so the template
						// stays idle until an instance is copied from it and enabled.
						cloneObject.SetActive( false );
						UnityEngine.Object.DontDestroyOnLoad( cloneObject );
						cloneObject.transform.parent = effect_cache.transform;
						CommonUtilBase.SetAnimationActive( cloneObject, false );
						var tmp_effController = cloneObject.AddComponent<EffectController>();
						tmp_effController.enabled = false;

						if( isResidentScene ){
							// 残しておくキャッシュの場合
							residentEffectPrehabTable[path] = cloneObject;
						}else{
							// 管理キャッシュ体制にclone状態で格納する
							effectPrehabTable[path] = cloneObject;
						}
						// Every TrailRenderer, including ones on inactive children, gets a
						// FixedTrailIssue pointed at it.
						foreach (var arObj in cloneObject.GetComponentsInChildren<TrailRenderer>(true)) {
							var work = arObj.gameObject.AddComponent<FixedTrailIssue>();
							work.targetTrailRenderer = arObj;
						}
					}

					// After cloning, the loaded asset itself is destroyed with
					// allowDestroyingAssets, whether or not a clone was kept.
					UnityEngine.Object.DestroyImmediate( asset, true );
				}
				return;
			}
			, path, AssetBundleManager.UnloadTiming.FewSecondsLater
			, AssetBundleManager.LOAD_PRIORITY.NORMAL
		);
	}

	/// <summary>
	/// 残す事が常時想定されているシステムエフェクトの
	/// 同期読込、キャッシュ作成を開始する
	/// </summary>
	public Coroutine LoadResidentEffectPrehabStart( EffectElement effEle )
	{
		// Moves a path into the resident cache. Any ordinary-cache entry is destroyed and removed,
		// then a resident placeholder is added and a resident load started. Returns null without
		// loading when the path is already resident or loading there.
		var quality = SceneManager.inst.GetSystemEffectQualityPath(effEle);
		var path = GameConstants.RESOURCE_PATH_EFFECT + quality;
		// 普通キャッシュで読み込んでいた場合
		if( effectPrehabTable.Contains(path) )
		{
			Object removePrefab = (Object)effectPrehabTable[path];
			if( removePrefab != null ){
				Destroy( removePrefab );
			}
			effectPrehabTable.Remove(path);
		}

		if( !residentEffectPrehabTable.ContainsKey( path ) ){
			residentEffectPrehabTable.Add( path, null );
			return LoadEffectPrehabStart( path, true );
		}

		return null;
	}

	/// <summary>
	/// PrefabファイルのObjectを非同期取得を試みる
	/// 非同期ロードを開始する
	/// </summary>
	public Coroutine LoadEffectPrehabStart( EffectElement effEle, AvatarUtilBase.GraphicsQualityType quality )
	{
		// Preloads into the ordinary cache without returning the object. Returns null when LOW
		// quality has an empty low path or when the path is already registered, loaded or pending.
		string available_path = null;
		if (quality == AvatarUtilBase.GraphicsQualityType.LOW && effEle.low_effect_path == string.Empty)
		{
			return null;
		}
		
		switch (quality)
		{
		case AvatarUtilBase.GraphicsQualityType.HIGH:
		case AvatarUtilBase.GraphicsQualityType.MIDDLE:
			available_path = effEle.effect_path;
			break;

		case AvatarUtilBase.GraphicsQualityType.LOW:
			available_path = effEle.low_effect_path;
			break;
		}
				
		var path = GameConstants.RESOURCE_PATH_EFFECT + available_path;
		if(effectPrehabTable.Contains( path ))return null;

		 // Eviction works as in LoadEffectPrehabTry: the index 0 entry is destroyed and removed
		 // once the count reaches effectPrehabCacheMax.
		 if( effectPrehabTable.Count >= effectPrehabCacheMax ){
		 	// キャッシュ数が足りないので閉までのを破棄する
		 	var removePrefab = (UnityEngine.Object)effectPrehabTable[0];
		 	if( removePrefab ){
		 		UnityEngine.Object.Destroy( removePrefab );
		 	}
		 	effectPrehabTable.RemoveAt(0);
		 }
		// 管理対象に登録する
		effectPrehabTable.Add( path, null );
		return LoadEffectPrehabStart( path, false );
	}

	//評価エフェクトの取得は下にあります

	public static EffectController GetEffectObject(string effId, float stayTime, float startTime, AvatarUtilBase.GraphicsQualityType quality){
		// Resolves the ID and defers to the EffectElement overload. A null, empty or unknown ID
		// gives null.
		EffectController AddObj = null;
		if (effId != null && effId != string.Empty) {
			EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(effId);
			if (ele != null) {
				AddObj = EffectManager.GetEffectObject(ele, stayTime, startTime, quality);
			}
		}
		return AddObj;
	}

	/// <summary>
	/// Builds an inactive, unpositioned and unregistered instance from the cached clone. It returns
	/// null until the clone is loaded. The disabled EffectController copied from the clone is
	/// enabled and given the timing values.
	/// </summary>
	public static EffectController GetEffectObject(EffectElement effEle, float stayTime, float startTime, AvatarUtilBase.GraphicsQualityType quality){
		EffectController aCtrl = null;
		if( effEle != null){

			string available_path = null;
			if (quality == AvatarUtilBase.GraphicsQualityType.LOW && effEle.low_effect_path == string.Empty)
			{
				return null;
			}
			
			switch (quality)
			{
			case AvatarUtilBase.GraphicsQualityType.HIGH:
			case AvatarUtilBase.GraphicsQualityType.MIDDLE:
				available_path = effEle.effect_path;
				break;
				
			case AvatarUtilBase.GraphicsQualityType.LOW:
				available_path = effEle.low_effect_path;
				break;
			}

			var path = GameConstants.RESOURCE_PATH_EFFECT + available_path;
			Object prefab = EffectManager.inst.LoadEffectPrehabTry( path );
			if( prefab != null )
			{
				GameObject	aNewObj = (GameObject)Instantiate(prefab);
				aCtrl = aNewObj.GetComponent<EffectController>();
				if(!aCtrl)	return null;

				aCtrl.enabled = true;
				aCtrl.stayTime = stayTime;
				aCtrl.startTime = startTime;

				aNewObj.SetActive(false);
			}
		}

		return aCtrl;
	}

	/// <summary>
	/// Passes local copies by ref to the full overload at HIGH quality.
	/// </summary>
	public static EffectController GetEffectObject(EffectElement effEle, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target){
		return GetEffectObject( effEle, ref pos, ref rotation, stayTime, startTime, speed, target, AvatarUtilBase.GraphicsQualityType.HIGH );
	}

	// エフェクトを出すけどゾーンマネージャーにセットまでしない。普通は使わない。
	public static EffectController GetEffectObject(EffectElement effEle, ref Vector3 pos, ref Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, AvatarUtilBase.GraphicsQualityType quality){

		// Unlike the overload without a position, this also returns null when effect_path is null
		// or empty, even at LOW quality with a low path set.
		if(effEle == null){
			return null;
		}
		
		string available_path = null;
		if (quality == AvatarUtilBase.GraphicsQualityType.LOW && effEle.low_effect_path == string.Empty)
		{
			return null;
		}
		if (string.IsNullOrEmpty(effEle.effect_path)) {
			return null;
		}
		
		switch (quality)
		{
		case AvatarUtilBase.GraphicsQualityType.HIGH:
		case AvatarUtilBase.GraphicsQualityType.MIDDLE:
			available_path = effEle.effect_path;
			break;
			
		case AvatarUtilBase.GraphicsQualityType.LOW:
			available_path = effEle.low_effect_path;
			break;
		}
		
		var path = GameConstants.RESOURCE_PATH_EFFECT + available_path;
		Object prefab = EffectManager.inst.LoadEffectPrehabTry( path );
		if(!prefab){
			return null;
		}

		GameObject	aNewObj = (GameObject)Instantiate(prefab);
		var aCtrl = aNewObj.GetComponent<EffectController>();
		if(!aCtrl)	return null;

		aCtrl.enabled = true;
		aCtrl.stayTime = stayTime;
		aCtrl.startTime = startTime;

		// With a target, pos and the combined rotation are stored as bind fields and the transform
		// is not moved. Without one, they are applied in world space. Either way the prefab's own
		// rotation is pre-multiplied by rotation.
		if(target != null){
			aCtrl.bind_target = target;
			aCtrl.bind_offset = pos;
			aCtrl.bind_rotation = rotation * aCtrl.transform.rotation;
		}else{
			aCtrl.transform.position = pos;
			aCtrl.transform.rotation = rotation * aCtrl.transform.rotation;
		}

		// AnimationState speeds are set to speed, while ParticleSystem playbackSpeed is multiplied
		// by it. For example, speed 2 on a system already at 1.5 gives 3. The whole block is
		// skipped at exactly 1.
		if( speed != 1.0f ){
			var anime_list = aNewObj.GetComponentsInChildren< Animation >(true);
			for( int i=0; i<anime_list.Length; i++ ){
				
				// エフェクトで使われてるアニメーションケータイ数分回収し
				// 動作速度を設定する
				foreach( AnimationState item in anime_list[i] ){
					item.speed = speed;
				}
			}
			var particle_list = aNewObj.GetComponentsInChildren<ParticleSystem>(true);
			for( int i=0; i<particle_list.Length; i++ ){
				particle_list[i].playbackSpeed *= speed;
			}
		}
		
		// Left inactive for Update's Show call or the caller to bring up.
		aNewObj.SetActive(false);

		return aCtrl;
	}

	//非同期でエフェクトのダウンロード
	public static void StartEffect(Action<EffectController> dst, string effect_id, float stay_time, float start_time){
		// dst receives null at once for an empty or unknown ID. Otherwise the element overload
		// decides what it gets.
		if(string.IsNullOrEmpty(effect_id)){
			dst(null);
			return;
		}
		var effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(effect_id);

		if(effEle == null){
			dst(null);
			return;
		}
		
		StartEffect( dst, effEle, stay_time, start_time );
	}

	/// <summary>
	/// Quality is the local player's, read from PlayerController.inst. Here a null low path also
	/// counts as missing at LOW. Through GetEffectPrehab, dst runs during this call on a cache hit,
	/// or later when the load ends. The new instance gets an added EffectController and is
	/// registered before dst sees it.
	/// </summary>
	public static void StartEffect(Action<EffectController> dst, EffectElement effect_element, float stay_time, float start_time){

		if(effect_element == null){
			dst(null);
			return;
		}

		var quality = SceneManager.inst.GetEffectQualityType(PlayerController.inst.fieldPlayer.playerNo);
		string available_path = null;
		if (quality == AvatarUtilBase.GraphicsQualityType.LOW && string.IsNullOrEmpty(effect_element.low_effect_path))
		{
			dst(null);
			return;
		}
		switch (quality)
		{
		case AvatarUtilBase.GraphicsQualityType.HIGH:
		case AvatarUtilBase.GraphicsQualityType.MIDDLE:
			available_path = effect_element.effect_path;
			break;
			
		case AvatarUtilBase.GraphicsQualityType.LOW:
			available_path = effect_element.low_effect_path;
			break;
		}
		
		var path = GameConstants.RESOURCE_PATH_EFFECT + available_path;
		inst.GetEffectPrehab( (prefab)=>{

				if(prefab != null){

					GameObject effectObject = (GameObject)Instantiate(prefab);
					EffectController aCtrl = effectObject.AddComponent<EffectController>();
					aCtrl.stayTime = stay_time;
					aCtrl.startTime = start_time;

					effectObject.SetActive(false);

					inst.AddEffect(aCtrl);

					dst(aCtrl);
				}else{
					dst(null);
				}

				return;
			}
			,path
		);
	}

	/// <summary>
	/// Destroys every clone in the ordinary and resident caches and empties both. Loads still in
	/// flight then find their placeholders gone and discard their results. Live instances and the
	/// system table are not touched.
	/// </summary>
	public void ClearEffectPrefabChache(){
		foreach(DictionaryEntry item in effectPrehabTable){
			if(item.Value != null){
				Destroy((Object)item.Value);
			}
		}
		effectPrehabTable.Clear();

		foreach(var item in residentEffectPrehabTable.GetEnumerable()){
			if(item.Value != null){
				Destroy(item.Value);
			}
		}
		residentEffectPrehabTable.Clear();
	}

	/////////////////////////////////////////////
	//	登録スキルのスキルIDからスキル情報を取りエフェクトをプールに表示しておく
	/////////////////////////////////////////////
	//スキルアイテムエレメント渡し
	public void LoadEffectsBySkillItem(SkillItemElement skillItem){
		// Weapon types of 0 are passed when none are given.
		LoadEffectsBySkillItem(skillItem, 0, 0);
	}
	//スキルアイテムエレメント渡し(武器情報付き)
	public void LoadEffectsBySkillItem(SkillItemElement skillItem, int right_weapon_type, int left_weapon_type){
		// Preloads only. For each effect of the item's skills, including derived skills chosen by
		// the weapon types, LoadEffectPrehabTry starts a background load; its return value is
		// ignored, so nothing is instantiated. skillItem is dereferenced, so it must be non-null.
		List<string> skill_ids = skillItem.GetSkillIds(); //スキルアイテムの一括スキルIDをGet

		//取得したスキルIDからスキルデータとエフェクトデータを取得する
		List<SkillElement> skill_elements = SkillElement.GetSkillElementsAddDeriveSkills(skill_ids, right_weapon_type, left_weapon_type);
		List<EffectElement> effect_elements = SkillElement.GetEffectsBySkills(skill_elements);

		AvatarUtilBase.GraphicsQualityType quality = SceneManager.inst.GetEffectQualityType(PlayerController.inst.fieldPlayer.playerNo);
		foreach(EffectElement effEle in effect_elements) {
			string available_path = null;
			switch (quality)
			{
			case AvatarUtilBase.GraphicsQualityType.HIGH:
			case AvatarUtilBase.GraphicsQualityType.MIDDLE:
				available_path = effEle.effect_path;
				break;
				
			case AvatarUtilBase.GraphicsQualityType.LOW:
				available_path = effEle.low_effect_path;
				break;
			}

			// Only an empty path is skipped. A path already cached or pending is just touched by
			// LoadEffectPrehabTry.
			if (available_path == string.Empty){
				continue;
			}

			string resource_path = GameConstants.RESOURCE_PATH_EFFECT + available_path;
			LoadEffectPrehabTry(resource_path);
		}
	}

	/// <summary>
	/// 武器情報付きでスキルアイテムロードにつなぐ
	/// </summary>
	/// <param name="wepCateNo">武器カテゴリNo</param>
	/// <param name="dualType">二刀流かどうか</param>
	/// <param name="left_weapon_type">二刀流の場合、左手武器種別をセットする</param>
	public void LoadEffectsByWepCateDefSkill(int wepCateNo, int dualType, int left_weapon_type){
		// Looks up the category's default skill item and preloads its effects, passing wepCateNo
		// as the right-hand weapon type.
		int skillItemID = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(wepCateNo, dualType).defaultSkillItemNo;
		SkillItemElement skillItemEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemID);
		LoadEffectsBySkillItem(skillItemEle, wepCateNo, left_weapon_type);
	}


    /// <summary>
    /// シーン読み込み時にエフェクト表を元にエフェクト種別からエフェクトオブジェクト取得を容易にする
    /// </summary>
    public static void ResetDirectAccessIndex(){
        for(int idx = 0; idx < (int)SystemEffect.Max; idx++){
            DirectAccessIndex[idx] = -1;
        }
    }

	/// <summary>
	/// システムエフェクトを常駐させる
	/// </summary>
	public static Coroutine LoadSystemEffectStart( Action< string > dst ){
		// Runs on inst's coroutine host. Yielding the returned Coroutine waits until the shadow
		// effect has been handled.
		return inst.StartCoroutine( inst.LoadSystemEffectTask( dst ) );
	}

	/// <summary>
	/// システムエフェクトを常駐させる
	/// </summary>
	IEnumerator LoadSystemEffectTask( Action< string > dst ){

		// Shadow
		EffectElement eff = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_ShadowID);
		// The shadow is the only effect this task loads. Without a table entry it uses the
		// hard-coded shadow path plus the quality suffix.
		if(eff != null){
			
			yield return _PrepareSystemEffectObject( dst, eff );
		}else{
			yield return PrepareSystemEffectObject( dst, shadowResPath + SceneManager.inst.LowEffectSuffix );
		}
	}

	/// <summary>
	/// All three background starters run BackgroundLoadSystemEffectTask and differ only in the
	/// element list they pass. An empty list selects the built-in path sequence.
	/// </summary>
	public static Coroutine BackgroundLoadSystemEffectStart(
		Action< string > dst
		, Action< int, int > progress = null
	){
		return inst.StartCoroutine(
			inst.BackgroundLoadSystemEffectTask(
				dst
				, GlobalResources.GLOBAL_RESOURCES.effectData.GetSystemEffects()
				, progress
			)
		);
	}

	public static Coroutine BackgroundLoadFirstLoadEffectStart(
		Action< string > dst
		, Action< int, int > progress = null
	){
		return inst.StartCoroutine(
			inst.BackgroundLoadSystemEffectTask(
				dst
				, GlobalResources.GLOBAL_RESOURCES.effectData.GetFirstLoadElements()
				, progress
			)
		);
	}

	public static Coroutine BackgroundLoadAfterLoadEffectStart(
		Action< string > dst
		, Action< int, int > progress = null
	){
		return inst.StartCoroutine(
			inst.BackgroundLoadSystemEffectTask(
				dst
				, GlobalResources.GLOBAL_RESOURCES.effectData.GetAfterLoadElements()
				, progress
			)
		);
	}

	/// <summary>
	/// エフェクト資産を明示的に与える場合
	/// 指定しない場合 システムエフェクトを読み込む
	/// シーン開始時のダウンロード時昔に呼ばれる。
	/// </summary>
	IEnumerator BackgroundLoadSystemEffectTask(
		Action< string > dst
		, List< EffectElement > system_effect_elements
		, Action< int, int > progress = null
	){
		// A missing progress callback becomes a no-op, so the wait loop can call it freely.
		if( progress == null )progress = (max,num)=>{};

		if( system_effect_elements.Count > 0 ){
			// エフェクト資産個別指定

			int count = system_effect_elements.Count;
			int doneDownloadCount = 0;
			// Appending a counter to dst makes each element's single report, success or error,
			// advance doneDownloadCount, while the caller's callback still sees every result.
			dst += (result)=>{
				++doneDownloadCount;
				return;
			};

			for( int i=0; i < count; i++ ){
				// All elements load at once. _PrepareSystemEffectObject reports nothing for a null
				// element, so the wait below needs every element to be non-null.
				StartCoroutine( _PrepareSystemEffectObject( dst, system_effect_elements[ i ] ) );
			}

			// Each frame calls progress(count, done), for example progress(5, 3) with three of
			// five finished, until every element has reported.
			while( doneDownloadCount < count ){
				// ロード終了を待つ
				progress( count, doneDownloadCount );
				yield return null;
			}
		}else{

			#region 従来挙動エフェクト一括ロード
			// LEVEL UP
			yield return PrepareSystemEffectObject( dst, levelupPath + SceneManager.inst.LowEffectSuffix );

			// LEVEL UP JOB
			yield return PrepareSystemEffectObject( dst, levelupJobPath + SceneManager.inst.LowEffectSuffix );
			
			// ACHIEVE
			yield return PrepareSystemEffectObject( dst, achieveEffPath + SceneManager.inst.LowEffectSuffix );

			// waterRipple
			yield return PrepareSystemEffectObject( dst, waterRippleResPath + SceneManager.inst.LowEffectSuffix );
			
			// waterSplash
			yield return PrepareSystemEffectObject( dst, waterSplashResPath + SceneManager.inst.LowEffectSuffix );

			// portal
			yield return PrepareSystemEffectObject( dst, portalResPath[ 0 ] + SceneManager.inst.LowEffectSuffix );
			// Each step in this branch waits for the previous one, so the built-in set loads one
			// at a time, unlike the element-list branch.
			yield return PrepareSystemEffectObject( dst, portalResPath[ 1 ] + SceneManager.inst.LowEffectSuffix );


			//　CHARGE
			yield return PrepareSystemEffectObject( dst, chargeResPath[ 0 ] + SceneManager.inst.LowEffectSuffix );
			yield return PrepareSystemEffectObject( dst, chargeResPath[ 1 ] + SceneManager.inst.LowEffectSuffix );
			yield return PrepareSystemEffectObject( dst, chargeResPath[ 2 ] + SceneManager.inst.LowEffectSuffix );

			//　スキルバースト
			yield return PrepareSystemEffectObject( dst, burstLightEffPath + SceneManager.inst.LowEffectSuffix );


			//REVIVAL
			{
				// Revival loads only when the table has it, and uses the element's effect_path
				// rather than the quality-selected path.
				EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_RivivalID);
				if( effEle != null ){
					yield return PrepareSystemEffectObject( dst, GameConstants.RESOURCE_PATH_EFFECT + effEle.effect_path + SceneManager.inst.LowEffectSuffix );
				}
			}

			// Portal names from the field portal table go through SetPortalEffectPass, the same
			// builder GetPortalObject(string) uses, so the stored keys match later lookups.
			string[] portal_names = GlobalResources.GLOBAL_RESOURCES.fieldPortalData.GetEffectNameArray();
			if( portal_names.Length > 0 ){
				foreach( var name in portal_names ){
					string path = EffectManager.SetPortalEffectPass( name );
					yield return PrepareSystemEffectObject( dst, path );
				}
			}
			#endregion
		}
	}

	/// <summary>
	/// システムエフェクトオブジェクトのダウンロードと常駐管理
	/// </summary>
	/// <param name="dst">ダウンロード終了コールバック</param>
	/// <param name="path">エフェクトパス</param>
	/// <param name="globalEffectID">グローバルエフェクトID(明示的示さない場合はswitch～defualtを使うのでグローバル確定ID登録）</param>
	static IEnumerator PrepareSystemEffectObject(Action<string> dst, string path, string globalEffectID = "")
	{
		// dst runs once per run. It receives null for an empty path, for a path already present,
		// or after a successful load, and the error text after three failures.
		if (string.IsNullOrEmpty(path)) {
			dst(null);
			yield break;
		}
		// A path already present, whether loaded or still loading, is reported done at once. A
		// caller may therefore go on before another run's clone exists.
		if( sysEffectPrehabTable.ContainsKey(path))
		{
			dst(null);
			yield break;
		}

		// 読込中の重複を防ぐため先に登録しておく
		sysEffectPrehabTable.Add(path, null);

		// Up to three attempts are made, and only a failed callback advances retryCnt. For
		// example, two errors then a success make three loads and report null.
		int retryCntMax = 3;
		int retryCnt = 0;
		bool finish = false;
		string errStr = null;
		// The table stays keyed by the plain path while loadPath may carry a language footer, so
		// lookups by the plain path find the localized clone.
		string loadPath = path;
		// グローバルエフェクトの場合は言語別のパスを読み込む
		if (!string.IsNullOrEmpty(globalEffectID) && globalEffectIDList.Exists(item => (item == globalEffectID)))
		{
			loadPath = loadPath + "_" + AtlasResourcesLoader.GetAtlasLangFooter(StringTable.languageType);
		}
		while (retryCnt < retryCntMax) {
			yield return AssetBundleManager.LoadResourceStart(
				(error, asset) => {
						// After three failures the null placeholder stays in the table. Later runs
						// for this path then report null at once, and GetSystemEffectObject
						// returns null for it.
						if (error != null || asset == null) {
							++retryCnt;
							errStr = error + " : " + loadPath;
							return;
						}else{
							finish = true;
						}

						// そのままではトレイルレンダラーの不具合で乱れるのでインスタンス化して待機

						var cloneObject = UnityEngine.Object.Instantiate(asset) as GameObject;
						// Kept inactive, across scene loads and under effect_cache. Unlike
						// ordinary-cache clones, it gets no EffectController.
						cloneObject.SetActive(false);
						UnityEngine.Object.DontDestroyOnLoad(cloneObject);
						cloneObject.transform.parent = inst.effect_cache.transform;
						CommonUtilBase.SetAnimationActive(cloneObject, false);
						sysEffectPrehabTable[path] = cloneObject;

						foreach (var arObj in cloneObject.GetComponentsInChildren<TrailRenderer>(true))
						{
							var work = arObj.gameObject.AddComponent<FixedTrailIssue>();
							work.targetTrailRenderer = arObj;
						}

						UnityEngine.Object.DestroyImmediate(asset, true);
					}
				, loadPath
				, AssetBundleManager.UnloadTiming.FewSecondsLater
				, AssetBundleManager.LOAD_PRIORITY.NORMAL
			);

			if (finish) {
				dst(null);
				break;
			}
		}

		if (finish == false ) {
			dst( "ｼｽﾃﾑｴﾌｪｸﾄ読込失敗:" + errStr );
			yield break;
		}
	}

	/// <summary>
	/// Uses SceneManager's quality-selected path and passes the element's ID, so listed global
	/// effects load their language variant. A null element ends without calling dst.
	/// </summary>
	static IEnumerator _PrepareSystemEffectObject(Action< string > dst, EffectElement eff){
        
        if(eff != null){
        
            yield return inst.StartCoroutine( PrepareSystemEffectObject(
					dst,
					GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(eff),
					eff.effect_id
			) );
        }
    }
    
    /// <summary>
    /// Instantiates a system effect by table ID. Returns null for an unknown ID or for one not
    /// loaded yet.
    /// </summary>
    public static GameObject GetSystemEffectObjectByID(string effectId)
    {
        var effectElement = GlobalResources.GLOBAL_RESOURCES.effectData.find(effectId);
        if (effectElement == null) {
            return null;
        }

		return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(effectElement) );
    }

	/// <summary>
	/// Succeeds only for a loaded entry. The copy is activated with animations on and left
	/// unparented. It is not registered with AddEffect, so Update never destroys it and the caller
	/// owns it.
	/// </summary>
	static GameObject  GetSystemEffectObject(string path){

		Object prefab;
		if(sysEffectPrehabTable.TryGetValue(path, out prefab) && prefab != null){
			var effectObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
			effectObject.SetActive(true);
			CommonUtilBase.SetAnimationActive(effectObject, true);
			return effectObject; 
		}
        return null;
    }

	#region 経験値関連　レベルアップエフェクトと経験値獲得エフェクト(溜まっていくやつ) 取得メソッド
	//レベルアップエフェクト
	public static GameObject GetLevelupObject(){

		GameObject levelup;
		// With no table entry, the hard-coded level-up path plus suffix is used.
		EffectElement string1 = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_LevelupID);
		
		if(string1 != null){
			// エフェクトハイロー対応
			levelup = GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(string1) );
		}else{
			levelup = GetSystemEffectObject( levelupPath + SceneManager.inst.LowEffectSuffix );
		}
		
		// エフェクトの座席で常に下側に固定だと、参照がズレる事があるので被参照用の親オブジェクトを作る
		if(!levelup){
			return null;
		}
		// The effect goes under a fresh pivot at local z 1.5. When callers move or turn the pivot,
		// the effect stays 1.5 units along the pivot's z axis. No pivot is made when the effect is
		// missing.
		GameObject pivot = new GameObject("levelup_pivot");
		levelup.transform.parent = pivot.transform;
		levelup.transform.SetLocalPosZ(LEVEL_UP_DISTANCE);
		
		return pivot;
	}
	//レベルアップ時に出す虹エフェクト　(レベルアップフラグ降ろすの合わせて)　
	public static GameObject GetLevelupJobObject(){
		EffectElement string1 = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_LevelupJobID);
		if(string1 != null){
			// エフェクトハイロー対応
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(string1) );
		}else{
			return GetSystemEffectObject( levelupJobPath + SceneManager.inst.LowEffectSuffix );
		}
	}

	public static GameObject GetAchieveEffect()
	{
		EffectElement string1 = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_AchieveID);

		if (string1 != null) {
			// エフェクトハイロー対応
			return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(string1));
		}
		else {
			return GetSystemEffectObject(achieveEffPath + SceneManager.inst.LowEffectSuffix);
		}
	}
	#endregion

	public static GameObject GetPortalObject(PortalLooksType type)
	{
		// タイプで変化するように修正
		var ID = ((int)type == (int)PortalLooksType.ENTRANCE) ? m_PortalEntranceID : m_PortalFieldID;
		var string1 = GlobalResources.GLOBAL_RESOURCES.effectData.find(ID);
		if (string1 != null) {
			return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(string1));
		}
		else {
			return GetSystemEffectObject(portalResPath[(int)type] + SceneManager.inst.LowEffectSuffix);
		}
	}

	public static GameObject GetPortalObject(string effectFileName)
	{
		return GetSystemEffectObject(EffectManager.SetPortalEffectPass(effectFileName));
	}

	/// <summary>
	/// No quality suffix is appended here, unlike SetPortalEffectPass.
	/// </summary>
	public static GameObject GetPortalObjectToPath(string effect_path)
	{
		return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + effect_path);
	}

	public static GameObject GetWaterRippleObject()
	{
		EffectElement ele = null;
		// The first call caches the table index. Later calls use findElement on it without
		// searching by ID, until ResetDirectAccessIndex clears the slot.
		if(DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] == -1) {
			DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowWaterRippleID );
		}
		ele = GlobalResources.GLOBAL_RESOURCES.effectData.findElement(DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple]);

		if (ele != null) {
			return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele));
		}
		else {
			return GetSystemEffectObject(waterRippleResPath + SceneManager.inst.LowEffectSuffix);
		}
	}

	public static GameObject GetWaterSplashObject()
	{
		EffectElement ele = null;
		// Same index caching as GetWaterRippleObject, with its own slot.
		if(DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] == -1) {
			DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowWaterSplashID );
		}
		ele = GlobalResources.GLOBAL_RESOURCES.effectData.findElement(DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash]);

		if (ele != null) {
			return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele));
		}
		else {
			return GetSystemEffectObject(waterSplashResPath + SceneManager.inst.LowEffectSuffix);
		}
	}
	
	public static GameObject GetGroundSplashObject()
	{
		EffectElement ele = null;
		// Same index caching as GetWaterRippleObject, with its own slot.
		if(DirectAccessIndex[(int)SystemEffect.ShadowGroundSplash] == -1) {
			DirectAccessIndex[(int)SystemEffect.ShadowGroundSplash] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowGroundSplashID );
		}
		ele = GlobalResources.GLOBAL_RESOURCES.effectData.findElement(DirectAccessIndex[(int)SystemEffect.ShadowGroundSplash]);
		
		if(ele != null) {
			return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele));
		}
		else {
			return GetSystemEffectObject(groundSplashResPath + SceneManager.inst.LowEffectSuffix);
		}
	}

	public static GameObject SetShadowObject(GameObject parentObj)
	{
		GameObject shadowObj = null;
		EffectElement ele = null;
		if(DirectAccessIndex[(int)SystemEffect.Shadow] == -1) {
			DirectAccessIndex[(int)SystemEffect.Shadow] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowID );
		}
		ele = GlobalResources.GLOBAL_RESOURCES.effectData.findElement(DirectAccessIndex[(int)SystemEffect.Shadow]);

		if (ele != null) {
			shadowObj = GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele));
		}
		else {
			shadowObj = GetSystemEffectObject(shadowResPath + SceneManager.inst.LowEffectSuffix);
		}

		if (shadowObj != null) {
			// Setting parent keeps the clone's world pose. parentObj is read only when a shadow
			// was produced.
			shadowObj.transform.parent = parentObj.transform;
		}
		return shadowObj;
	}

	// コメントが更新されていない為、メソッド名がshadowだけど、秘奥スキルチャージに
	public static GameObject SetChargeObject(Transform parentObj, int chargeIndex)
	{
		GameObject shadowObj = null;
		EffectElement ele = null;
		// chargeIndex 0 maps to Lv1, 1 to Lv2 and anything else to Lv3. The fallback path indexes
		// chargeResPath directly, so only 0 to 2 work there.
		var systemEffect = (SystemEffect)( chargeIndex == 0 ? SystemEffect.ChargeLv1 : ( chargeIndex == 1 ? SystemEffect.ChargeLv2 : SystemEffect.ChargeLv3 ) );
		if(DirectAccessIndex[(int)systemEffect] == -1) {
			var effectName = chargeIndex == 0 ? m_ChargeLv1ID : ( chargeIndex == 1 ? m_ChargeLv2ID : m_ChargeLv3ID );
			DirectAccessIndex[(int)systemEffect] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( effectName );
		}
		ele = GlobalResources.GLOBAL_RESOURCES.effectData.findElement(DirectAccessIndex[(int)systemEffect]);
		
		if (ele != null) {
			shadowObj = GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele));
		}
		else {
			shadowObj = GetSystemEffectObject(chargeResPath[chargeIndex] + SceneManager.inst.LowEffectSuffix);
		}
		
		if (shadowObj != null) {
			shadowObj.transform.parent = parentObj;
		}
		return shadowObj;
	}

	public static string SetPortalEffectPass(string fileName)
	{
		// Builds the effect prefix, the portal folder, a slash, fileName and the quality suffix.
		// The background loader registers portal effects under the same form.
		return GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + fileName + SceneManager.inst.LowEffectSuffix;
	}

	public static string SetEffectPass(string path)
	{
		return GameConstants.RESOURCE_PATH_EFFECT + path + SceneManager.inst.LowEffectSuffix;
	}

	/// <summary>
	/// エフェクトオブジェクトの取得（キャッシュをサポート）
	/// </summary>
	public GameObject GetEffectObject(string path)
	{
		// Uses the ordinary cache, so the first call for a path starts the load and returns null.
		string resource_path = GameConstants.RESOURCE_PATH_EFFECT + path;
		Object prefab = EffectManager.inst.LoadEffectPrehabTry( resource_path );
		if(prefab != null) {
			return (GameObject)Instantiate(prefab);
		}else{
			return null;
		}
	}

	public static GameObject GetRevivalEffectObject(){
		EffectElement string1 = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_RivivalID);
		// Revival, rare drop, currency and stamp effects have no hard-coded fallback, so a missing
		// table entry gives null.
		if(string1 != null){
			// エフェクトハイロー対応
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(string1) );
		}else{
			return null;
		}
	}

	// 秘奥スキル発動時点滅エフェクト
	public static GameObject GetBurstLightObject()
	{
		EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_SkillBurstID);

		if (ele != null) {
			// エフェクトハイロー対応
			return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele));
		} else {
			return GetSystemEffectObject(burstLightEffPath + SceneManager.inst.LowEffectSuffix);
		}
	}

	//レアドロップエフェクト
	public static GameObject GetRareDrop()
	{
		EffectElement effectObject = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_RareDropID);
		if(effectObject != null){
			// エフェクトハイロー対応
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(effectObject) );
		}else{
			return null;
		}
	}

	// デジタル通貨(虎猫小判)ドロップエフェクト
	public static GameObject GetDigialCurrencyCoinDrop()
	{
		EffectElement effectObject = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_DigialCurrencyID);
		if(effectObject != null){
			// エフェクトハイロー対応
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(effectObject) );
		}else{
			return null;
		}
	}

	//ログインボーナスのスタンプパネルエフェクト
	public static GameObject GetLoginBonusStampEffectObject(){
		EffectElement effectObject = GlobalResources.GLOBAL_RESOURCES.effectData.find(m_LoginBonusStampID);
		if(effectObject != null){
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(effectObject) );
		}else{
			return null;
		}
	}

	/// <summary>
	/// 引数で受けたエフェクトIDでエフェクトオブジェクトを返す
	/// </summary>
	/// <returns>The U i effect object.</returns>
	/// <param name="id">Identifier.</param>
	private static GameObject GetUIEffectObject(string id){
		//引数で受けたエフェクトIDでエフェクトオブジェクトを返す
		EffectElement effectObject = GlobalResources.GLOBAL_RESOURCES.effectData.find(id);
		if(effectObject != null){
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(effectObject) );
		}else{
			return null;
		}
	}

	/// <summary>
	/// 受け取ったエフェクトを再生させる
	/// </summary>
	/// <param name="effectObject">Effect object.</param>
	/// <param name="durationTime_s">Duration time in seconds.</param>
	private bool StartUIEffect(GameObject effectObject, float durationTime_s ){
		// Reparents the effect under the UI centre anchor and schedules its destruction after the
		// duration. It returns false when the effect was not loaded, a result every caller below
		// ignores.
		if( effectObject == null ){
			return false;
		}

		//エフェクトオブジェクトの親をUIManager.AnchorCenterにする
		effectObject.transform.parent = UIManager.AnchorCenter.transform;

		//受け取った秒数だけ再生させる
		Destroy(effectObject, durationTime_s);
		return true;
	}

	//ガチャのレアエフェクト再生処理
	//詳細はガチャリザルトシーンで呼び出してます。
	public void StartGachaRare1Effect(){
		//レアゲットを再生
		StartUIEffect(GetUIEffectObject(m_RareGetID), 2.0f);
		//GRARE1を再生
		StartUIEffect(GetUIEffectObject(m_GachaRare1ID), 2.0f);
	}
	/// <summary>
	/// As in StartGachaRare1Effect, both effects play together for 2 s each.
	/// </summary>
	public void StartGachaRare2Effect(){
		//レアゲットを再生
		StartUIEffect(GetUIEffectObject(m_RareGetID), 2.0f);
		//GRARE2を再生
		StartUIEffect(GetUIEffectObject(m_GachaRare2ID), 2.0f);
	}

	public void StartJobChangeEffect(){
		StartUIEffect(GetUIEffectObject(m_ClassChangeID), 2.0f);
	}

	public void StartSuccessEffect(){
		StartUIEffect(GetUIEffectObject(m_SuccessID), 2.0f);
	}

	public void StartExcellentSuccessEffect(){
		StartUIEffect(GetUIEffectObject(m_ExcellentSuccessID), 2.0f);
	}

	public void StartFailedEffect(){
		StartUIEffect(GetUIEffectObject(m_FailedID), 2.0f);
	}

	public void StartJob1Effect(){
		StartUIEffect(GetUIEffectObject(m_Job1ID), 2.0f);
	}

	public void StartJob2Effect(){
		StartUIEffect(GetUIEffectObject(m_Job2ID), 2.0f);
	}

	public void StartJob3Effect(){
		StartUIEffect(GetUIEffectObject(m_Job3ID), 2.0f);
	}

	public void StartCompleteEffect(){
		StartUIEffect(GetUIEffectObject(m_CompleteID), 2.0f);
	}

	public void StartEvolvedEffect(){
		StartUIEffect(GetUIEffectObject(m_EvolvedID), 2.0f);
	}

	//スキルバーストエフェクトのカスタマイズ
	public static GameObject GetBurstLightObject(byte element_type, float tex_size=100.0f)
	{
		// Every direct child is expected to carry a ParticleSystem. Each one gets its colour by
		// element_type and a size scaled from tex_size; for example, 50 gives 0.33 × 0.5 = 0.165.
		// Simulate(0.2, true, true) restarts it 0.2 s in, including children, before Play.
		var burstLight = GetBurstLightObject();
		if(burstLight == null) {
			return null;
		}

		foreach( Transform item in burstLight.transform ){

			var particle_system = item.gameObject.GetComponent< ParticleSystem >();
        	// element_type indexes the eight-entry colour array, so it must be below 8.
        	particle_system.startColor = ElementBurstColors[ element_type ];

        	float tex_scale = tex_size / BurstTextureBaseSize;
        	float particle_scale = BurstEffectStartSize* tex_scale;
        	particle_system.startSize = particle_scale;

			particle_system.Simulate( 0.2f, true, true );
			particle_system.Play();
		}

		return burstLight;
	}

	/// <summary>
	/// システムエフェクトを削除し、フレームを跨いでから改めてキャッシュを行う
	/// 古いキャッシュが残ったバグが確認されていない為、
	/// 指定したフレーム数待つコルーチンを使わず今のところ破棄の後にキャッシュを行う。
	/// </summary>
	public static IEnumerator ChangeSystemEffectQualityTask()
	{
		// Rebuilds the system table for the current quality. It destroys every system clone and
		// empties the table, reloads the shadow, and then, if no error was reported, reloads the
		// built-in system set. On error it shows a message box whose button quits the application,
		// and needChangeEffectQuality stays set. The error text is added to the message only when
		// debug logging is on.
		string err_text = null;
		foreach(var item in sysEffectPrehabTable.GetEnumerable()){
			Destroy( item.Value );
		}
		sysEffectPrehabTable.Clear();
		yield return LoadSystemEffectStart( error => err_text = error );
		if(err_text == null){
			// Each load reports through this lambda, so err_text holds whichever report came last.
			yield return BackgroundLoadSystemEffectStart( error => err_text = error );
		}
		if (err_text != null) {
			if( GameSystemBase.EnableDebugLog ){
				err_text = "常駐エフェクトリソース準備失敗:" + err_text;
			}
            string message = StringTable.SystemUI4 + "\n\n" + StringTable.SystemUI1;
			if( GameSystemBase.EnableDebugLog ){
            	message += "\n" + (err_text != null ? err_text : string.Empty);
			}
			message += "\n" + StringTable.SystemUI5;
			if( GameSystemBase.EnableDebugLog ){
                Debug.LogWarning(message);
			}
            yield return inst.StartCoroutine(CommonApiBase.MessageBoxTask(() => {
                Application.Quit();
            },"",message, true));
			// 不完全にエフェクトロード完了したくない
			yield break;
		}

		needChangeEffectQuality = false;
	}

	/// <summary>
	/// ChangeSystemEffectQualityTask clears this after a rebuild that reports no error.
	/// </summary>
	public static bool needChangeEffectQuality;
}
