/*
 * Wraps client requests to the game server as static coroutine helpers. Each one sends a single
 * request and hands the reply, or one field of it, to a callback supplied by the caller. Most
 * helpers use NetManager.inst.ExchangePacket or its dialog variant; the rest send named text
 * commands through GameCommandApi.CallCommand and parse the returned string array. Shop
 * consumption offline or on the title screen opens its own short-lived socket, logs in, sends one
 * request and closes it. Map loading gathers resource paths and effects from the global data
 * tables, loads them while updating the NetManager progress counters, and returns the loaded
 * objects; scene loading swaps in either an additive scene or an instantiated prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class CommonApi : CommonUtil
{
	//=========================================== (収集本) ==============================
	public static Coroutine CollectBookGetDisplayList(Action<CollectBookDisplayListResponse.CollectBookItemInfo[]> dst, int target_character_id, int list_start, byte limit)
	{
		// Only the infoS array reaches the callback. list_start and limit go into the request as
		// given, and because limit is a byte, one request can ask for at most 255 entries.
		return NetManager.inst.ExchangePacket<CollectBookDisplayListResponse>((CollectBookDisplayListResponse obj) =>
		{
			dst(obj.infoS);
		}, new CollectBookDisplayListRequest(target_character_id, list_start, limit));
	}

	/// <summary>
	/// Same exchange as CollectBookGetDisplayList, but it uses the short request and response
	/// types, whose item info is a separate nested type.
	/// </summary>
	public static Coroutine CollectBookGetDisplayListShort(Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst, int target_character_id, int list_start, byte limit)
	{
		return NetManager.inst.ExchangePacket<CollectBookDisplayListShortResponse>((CollectBookDisplayListShortResponse obj) =>
		{
			dst(obj.infoS);
		}, new CollectBookDisplayListShortRequest(target_character_id, list_start, limit));
	}

	/// <summary>
	/// Uses the dialog exchange, so the caller also supplies cancel, which goes to
	/// ExchangePacketWithDialog together with the request.
	/// </summary>
	public static Coroutine CollectBookGetDisplayListShort_WaitDialog(Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst, Action cancel, int target_character_id, int list_start, byte limit)
	{
		return NetManager.inst.ExchangePacketWithDialog<CollectBookDisplayListShortResponse>((CollectBookDisplayListShortResponse obj) =>
		{
			dst(obj.infoS);
		}, cancel, new CollectBookDisplayListShortRequest(target_character_id, list_start, limit));
	}

	/// <summary>
	/// The permission value uses the enum nested in the get response type, so a value read by
	/// CollectBookPermissionGet can be sent back here unchanged.
	/// </summary>
	public static Coroutine CollectBookPermissionSet(Action<ServerApiResult> dst, CollectBookPermissionGetResponse.AccessPermission permission)
	{
		return NetManager.inst.ExchangePacket<CollectBookPermissionSetResponse>((CollectBookPermissionSetResponse obj) =>
		{
			dst(obj.result);
		}, new CollectBookPermissionSetRequest(permission));
	}

	/// <summary>
	/// The callback receives both the result code and the permission info from the same reply.
	/// </summary>
	public static Coroutine CollectBookPermissionGet(Action<ServerApiResult, CollectBookPermissionGetResponse.AccessPermission> dst, int target_character_id)
	{
		return NetManager.inst.ExchangePacket<CollectBookPermissionGetResponse>((CollectBookPermissionGetResponse obj) =>
		{
			dst(obj.result, obj.info);
		}, new CollectBookPermissionGetRequest(target_character_id));
	}

	/// <summary>
	/// Sends the paper uid and the target item id; only the result code comes back.
	/// </summary>
	public static Coroutine CollectBookRegisterPaper(Action<ServerApiResult> dst, long paper_uid, int target_item_id)
	{
		return NetManager.inst.ExchangePacket<CollectBookRegisterPaperResponse>((CollectBookRegisterPaperResponse obj) =>
		{
			dst(obj.result);
		}, new CollectBookRegisterPaperRequest(paper_uid, target_item_id));
	}

	public static Coroutine CollectBookGetPaperRegisteredId(Action<ServerApiResult, int> dst, long registered_paper_uid)
	{
		// The request and response type names are spelled Resistered; the callback receives the
		// result and item_id from the reply.
		return NetManager.inst.ExchangePacket<CollectBookGetPaperResisteredIdResponse>((CollectBookGetPaperResisteredIdResponse obj) =>
		{
			dst(obj.result, obj.item_id);
		}, new CollectBookGetPaperResisteredIdRequest(registered_paper_uid));
	}

	//=========================================== (マップ↷ピンポン用) ==============================

	public static Coroutine LoadMapResourceStart(Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, bool test_only)
	{
		// Starts LoadMapResourceTask with an empty extra-path array, so only the resources derived
		// from the field are loaded.
		return StartCoroutine(LoadMapResourceTask(dst, mobfieldin, test_only, new string[] { }));
	}

	public static Coroutine LoadMapResourceStart(Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, bool test_only, string[] add_resource_paths)
	{
		return StartCoroutine(LoadMapResourceTask(dst, mobfieldin, test_only, add_resource_paths));
	}

	/// <summary>
	/// Builds the path and effect lists for the field being entered, loads them, and reports
	/// through dst. In test_only mode, if everything is already cached and no quality change is
	/// pending, nothing loads and dst receives an empty dictionary. Otherwise in test_only mode
	/// everything is loaded, released again, and dst receives null. Outside test mode, dst receives
	/// each path mapped to its loaded object. Extra monster resources are requested only after dst
	/// returns.
	/// </summary>
	public static IEnumerator LoadMapResourceTask(Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, bool test_only, string[] add_resource_paths)
	{
		string lowSuffix = SceneManager.inst.LowSuffix_Map;

		// fldNo selects monsters, NPCs and field objects, while the geometry number selects the
		// FieldElement that supplies the bgm name and the versus rule.
		int fldNo = mobfieldin.inFieldNumber;
		FieldElement fldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(mobfieldin.inFieldGeometryNumber);

		List<string> res_pathS = new List<string>();
		List<string> mobAISkillSetIds = new List<string>();
		List<string> monsterList = new List<string>();
		{
			List<FieldMonster> fieldMonsters = GlobalResources.GLOBAL_RESOURCES.fieldMonsterData.GetMobsInField(mobfieldin.inFieldNumber);
			// Monsters are deduplicated by AI skill set id, not by monster number. For example, if
			// three field monsters have skill set ids A, A and B, monsterList gets the mesh names
			// of the first A monster and of the B monster, and mobAISkillSetIds becomes A, B.
			foreach (FieldMonster fieldMonster in fieldMonsters)
			{
				Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(fieldMonster.monster_no);
				if (!mobAISkillSetIds.Contains(monster.ai_skill_set_id))
				{
					monsterList.Add(monster.msh_name);
					mobAISkillSetIds.Add(monster.ai_skill_set_id);
				}
			}
			//チャレンジFieldを使ってる場合、特殊なやり方なのでIdが別途送られてくる
			for (int i=0; i< mobfieldin.mob_idS.Length; i++)
			{
				// Extra monster ids sent with the field response go through the same
				// deduplication, so a challenge monster whose skill set id is already listed adds
				// nothing.
				Monster _challenge_mob = GlobalResources.GLOBAL_RESOURCES.monsterData.find(mobfieldin.mob_idS[i]);
				if (!mobAISkillSetIds.Contains(_challenge_mob.ai_skill_set_id))
				{
					monsterList.Add(_challenge_mob.msh_name);
					mobAISkillSetIds.Add(_challenge_mob.ai_skill_set_id);
				}
			}
			//NPCの固有待機のロード
			NPCData npcData = GlobalResources.GLOBAL_RESOURCES.npcData;
			// Resident effects of NPCs placed on this field are loaded one at a time, right here,
			// before the rest of the list is built. An effect id with no matching effect entry is
			// skipped.
			for (int npc_idx = 0; npc_idx< npcData.elements.Length; ++npc_idx)
			{
				if (fldNo == npcData.elements[npc_idx].fieldNo)
				{
					if (npcData.elements[npc_idx].resident_effect_id != string.Empty)
					{
						EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(npcData.elements[npc_idx].resident_effect_id);
						if (ele != null)
						{
							yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
						}
					}
				}
			}
			// The bgm path always comes first, ahead of the field object paths.
			res_pathS.Add(fldEle.bgm_name);
			//足場用絵
			{
				// Field object paths depend on the server time and the low-quality suffix. Each
				// one is added only if it is not already in the list.
				string[] fieldObjPath = GlobalResources.GLOBAL_RESOURCES.fieldObjectData.GetResourcePaths(fldNo, SceneManager.serverTimeManager.SeverTime, lowSuffix);
				for (int i = 0; i < fieldObjPath.Length; ++i)
				{
					if (!res_pathS.Contains(fieldObjPath[i]))
					{
						res_pathS.Add(fieldObjPath[i]);
					}
				}
			}
		}

		//収集場でじゃ蘭けんミニゲームをロードする
		if (JobNPCJampManager.IsJump)
		{
			// When IsJump is set, the task waits for JobNPCJampManager's effect load before the
			// effect list is assembled.
			yield return JobNPCJampManager.EffectLoad();
		}

		//固有スキルコスト表示用
		List<EffectElement> effEleS = GlobalResources.GLOBAL_RESOURCES.aiSkillSetData.GetEffectsByAISkillSetIds(mobAISkillSetIds.ToArray());

		// PVPエフェクトを追加
		if (fldEle.field_rule != FieldVsRule.NON)
		{
			// For fields whose versus rule is not NON, the required PvP effects are appended to
			// the skill-set effects, skipping any that are already present.
			var pvp_effects = GlobalResources.GLOBAL_RESOURCES.effectData.GetNecessaryPvPEffects();

			for (int i = 0; i < pvp_effects.Count; i++)
			{
				if (!effEleS.Contains(pvp_effects[i]))
				{
					effEleS.Add(pvp_effects[i]);
				}
			}
		}
		// Paths supplied by the caller are appended with the same duplicate check used for field
		// object paths.
		foreach (string add_path in add_resource_paths)
		{
			if (!res_pathS.Contains(add_path))
			{
				res_pathS.Add(add_path);
			}
		}
		bool exist_uncached = false;
		// The test checks the cache for every resource path and for each effect's quality-specific
		// path. exist_uncached becomes true if any one is missing, and both loops run to the end
		// either way.
		if (test_only)
		{
			foreach (string path in res_pathS)
			{
				// assetbundle が解凍されていなければ、キャッシュ確認をスキップ
				if (!AssetBundleManager.IsFileCached(path))
				{
					exist_uncached = true;
				}
			}
			foreach (EffectElement ele in effEleS)
			{
				string path = GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ele);

				// assetbundle が解凍されていなければ、キャッシュ確認をスキップ
				if (!AssetBundleManager.IsFileCached(path))
				{
					exist_uncached = true;
				}
			}
		}

		CompactDictionary<string, UnityEngine.Object> resList = new CompactDictionary<string, UnityEngine.Object>();
		// Loading happens when not testing, when something is uncached, or when the effect quality
		// must change; otherwise resList stays the empty dictionary created above.
		if (!test_only || exist_uncached || EffectManager.needChangeEffectQuality)
		{
			NetManager.inst.progress_current = 0;
			NetManager.inst.progress_max = 0;
			// The maximum counts each resource path and each effect once. current advances in
			// LoadResource's callback for each resource and after each effect load, so the two end
			// equal. For example, 4 paths and 3 effects give a maximum of 7.
			NetManager.inst.progress_max += res_pathS.Count + effEleS.Count;

			// The map-loading flag stays set on AssetBundleManager until every resource has
			// arrived.
			AssetBundleManager.inst.IsLoadingMapResource = true;

			for (int i = 0; i < res_pathS.Count; ++i)
			{
				// Resource loads are started without waiting, so they run alongside the effect
				// loads below.
				LoadResource(resList, res_pathS[i]);
			}

			if (EffectManager.needChangeEffectQuality)
			{
				// When the effect quality must change, cached effect prefabs are cleared, and the
				// quality change completes before any effect is loaded.
				EffectManager.inst.ClearEffectPrefabChache();
				yield return EffectManager.ChangeSystemEffectQualityTask();
			}

			for (int effect_idx = 0; effect_idx < effEleS.Count; ++effect_idx)
			{
				yield return EffectManager.inst.LoadResidentEffectPrehabStart(effEleS[effect_idx]);
				++NetManager.inst.progress_current;
			}

			// Waits frame by frame until the dictionary has as many keys as there are paths. This
			// relies on each load calling back once, under its own path.
			while (resList.Keys.Count < res_pathS.Count)
			{
				yield return null;
			}

			AssetBundleManager.inst.IsLoadingMapResource = false;

			if (test_only)
			{
				// In test mode, every non-null loaded object is removed from AssetBundleManager
				// again, with false as the second argument, and then the dictionary itself is
				// dropped.
				foreach (var kv in resList.GetEnumerable())
				{
					if (kv.Value != null)
					{
						AssetBundleManager.inst.removeResource(kv.Key, false);
					}
				}
				resList = null; //キャッシュ確認だけしたい場合、捨てる
			}
		}
		dst(resList);
		// Extra monster loads need a mob manager; without one the task ends right after dst.
		if (SceneManager.mobManager == null)
		{
			yield break;
		}
		for (int i = 0; i < monsterList.Count; ++i)
		{
			SceneManager.mobManager.loadResouceExtra(monsterList[i]);
		}
	}

	/// <summary>
	/// The callback stores the loaded object, its second argument, under the requested path and
	/// advances the progress counter; the first argument is not used.
	/// </summary>
	private static void LoadResource(CompactDictionary<string, UnityEngine.Object> list, string path)
	{
		AssetBundleManager.LoadResourceStart((error, loaded) => {
			list.Add(path, loaded);
			++NetManager.inst.progress_current;
			}, path);
	}
	//=================================== マップシーン動的ロード ===============================
	/// <summary>
	/// 事前にテクスチャやバンドル化処理されたリソースを読み込みながら、マップを差し替えます
	/// </summary>
	/// <param name="dst">取得したプレハブインスタンス</param>
	/// <param name="path">バンドルパス</param>
	public static IEnumerator LoadMapScene(Action<GameObject> dst, string path, MonoBehaviour owner)
	{
		// These locals are captured by the loader callback to carry its results out of the
		// coroutine.
		UnityEngine.Object prefabObj = null;
		string errorText = string.Empty;
		string scenetext = string.Empty;
		//リソース一覧を読み込む
		yield return AssetBundleManager.loadMapResourceStart((error, bundle, sceneName) => {
			errorText = error;
			prefabObj = bundle;
			scenetext = sceneName;
		}, path);
		// Any error text makes dst receive null, and the task ends without creating anything.
		if (!string.IsNullOrEmpty(errorText))
		{
			dst(null);
			yield break;
		}

		//プレハブインスタンスを生成して置く
		GameObject mapInst = null;
		// When a scene name is returned, that scene is loaded additively and the map is looked up
		// as a GameObject with the same name. Otherwise the returned object is instantiated as a
		// prefab. If Find returns nothing, dst receives null.
		if (!string.IsNullOrEmpty(scenetext)) //コンテントマップの場合（シーン差し替えで一瞬で切り替わる）
		{
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scenetext, LoadSceneMode.Additive);
			mapInst = GameObject.Find(scenetext);
		}
		else
		{
			mapInst = GameObject.Instantiate(prefabObj) as GameObject;
		}
		if (mapInst)
		{
			var shadowSetting = mapInst.GetComponentInChildren<ShadowSetting>();
			if (shadowSetting)
			{
				// The high shadow setting is applied only when the graphics quality is HIGHEST.
				shadowSetting.ApplySetting(SceneManager.inst.GraphicsQuality == OptionGraphicSettingWindow.GraphicsQuality.HIGHEST);
			}
		}

		dst(mapInst);
	}

	///-------------------------------------------ランダム拘束------------------------------
	public static Coroutine RandomCharaGetStart(Action<RandomCharaListGetResponsePacket.Element[]> dst)
	{
		// The request carries no parameters; only the infoS array is passed on.
		return NetManager.inst.ExchangePacket<RandomCharaListGetResponsePacket>((RandomCharaListGetResponsePacket obj) =>
		{
			dst(obj.infoS);
		}, new RandomCharaListGetRequest());
	}


	//=========================================== (ショップ) ==============================

	public static Coroutine GetJuelRestTimeStart(Action<int> dst)
	{
		// The first reply field is parsed with int.Parse, which throws if the text is not an
		// integer.
		return GameCommandApi.CallCommand((string[] res) =>
		{
			dst(int.Parse(res[0]));
		}, "GetJuelRestTime");
	}

	// オフラインのログインから認証、プロダクトの変更、切断を行う関数
	public static IEnumerator OfflineConnectTask<T>(Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
	{
		// Picks the login path from the platform setting: the Neo path when IgnoreNeoAuthLogin is
		// false, the old per-host loop otherwise. It returns the chosen enumerator without
		// starting it; the callers wrap it in StartCoroutine.
		if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreNeoAuthLogin)
		{
			return NeoOfflineConnectTask(dst, accinfo, request);
		}
		else
		{
			return OldOfflineConnectTask(dst, accinfo, request);
		}
	}

	public static IEnumerator NeoOfflineConnectTask<T>(Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
	{
		TcpSocketWrapper socket = null;
		HostAndPort[] hostS = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
		// AuthLoginTask receives the title server hosts, a 10 second limit and the GameSystem
		// found in the scene. Only the socket it hands back is kept; the auth result is not
		// checked here.
		yield return StartCoroutine(AuthLoginTask((authResult, s) => {
			socket = s;
		}, accinfo, hostS, 10.0f, GameObject.FindObjectOfType(typeof(GameSystem)) as GameSystem));

		T ret = null;
		// With no socket, dst receives null. Otherwise one request is exchanged, and the socket is
		// closed before dst runs.
		if (socket != null)
		{
			yield return socket.exchangePaketStart<T>((obj, obj2) => { ret = obj; }, request);
			socket.closeSocket();
		}
		dst(ret);
	}

	public static IEnumerator OldOfflineConnectTask<T>(Action<T> dst, AccountInfo info, RequestPacket request) where T : ResponsePacket
	{
		float auth_timeout_limit = 30.0f;
		T ret = null;
		HostAndPort[] hostS = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
		// Hosts are tried in order. A host whose socket setup fails, or whose auth reply is
		// missing, moves the loop to the next host. Any auth reply, accepted or not, stops the
		// loop. If every host fails, dst receives null.
		foreach (var host in hostS)
		{
			AuthResponse authRes = null;
			TcpSocketWrapper socket = new TcpSocketWrapper();

			if (socket.setupSocket(host.host, host.port))
			{
				System.Exception e = null;
				yield return socket.exchangePaketStart<AuthResponse>((obj, obj2) => { authRes = obj; e = obj2; }, new AuthRequest(info, ServerInfo.currentServerInfo.proxyWebSiteCode), auth_timeout_limit);
				if (authRes != null)
				{
					// The request is sent only for these inResult combinations; any other inResult
					// leaves ret null.
					if (authRes.inResult == 16 || (authRes.inResult == 3 && authRes.gmFlag))
					{
						//シーンIDで判断するとゲーム本編に戻ってきたときに、アカウント切り替えを許可してしまう可能性があるので
						//認証ステータスでの判断の方が良いと考える
						yield return socket.exchangePaketStart<T>((obj, obj2) => { ret = obj; e = obj2; }, request);
					}
				}
				// Errors while closing are swallowed, so a bad close cannot stop the retry loop or
				// the final callback.
				try
				{
					socket.closeSocket();
				}
				catch (Exception){}
			}

			// リトライ
			if (authRes == null)
			{
				continue;
			}

			// 応答成功
			break;
		}
		dst(ret);
	}

	public static Coroutine OfflineReviveStart(Action<bool> dst)
	{
		return GameCommandApi.CallCommand((string[] res) =>
		{
			// Any nonzero first field is reported as true, and zero as false.
			dst(int.Parse(res[0]) == 0 ? false : true);
		}, "OfflineRevive");
	}

	[Obsolete("廃止予定です。ShopProductConsumeAtOfflineStartByGameProductIdに切り替えて下さい。")]
	public static Coroutine ShopProductConsumeAtOfflineStartObsolete(Action<ServerApiResult> dst, AccountInfo info, int product_no, int target_character_no = 0)
	{
		// A null response, from a failed login or exchange, becomes INVALID_REQUEST, so the
		// callback always gets a result. This variant sends product_no and true as the third
		// request argument.
		return StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
			(respons) =>
			{
				if (respons == null)
				{
					dst(ServerApiResult.INVALID_REQUEST);
					return;
				}

				dst(respons.result);
			}, info, new ShopProductConsumeRequest(product_no, target_character_no, true)));
	}

	public static Coroutine ShopProductConsumeAtOfflineStartByGameProductId(Action<ServerApiResult> dst, AccountInfo info, int game_product_id, int target_character_no)
	{
		// Sends 0 as product_no and passes game_product_id as the fourth request argument, with
		// true as the third, like the offline variant above.
		return StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
			(respons) =>
			{
				if (respons == null)
				{
					dst(ServerApiResult.INVALID_REQUEST);
					return;
				}

				dst(respons.result);
			}, info, new ShopProductConsumeRequest(0, target_character_no, true, game_product_id)));
	}

	[Obsolete("廃止予定です。ShopProductConsumeAtTitleStartByGameProductIdniに切り替えて下さい。")]
	public static Coroutine ShopProductConsumeAtTitleStartObsolete(Action<ServerApiResult> dst, AccountInfo info, int product_no, int target_character_no = 0)
	{
		// Same as the offline product_no variant, except that false is sent as the third request
		// argument.
		return StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
			(respons) =>
			{
				if (respons == null)
				{
					dst(ServerApiResult.INVALID_REQUEST);
					return;
				}

				dst(respons.result);
			}, info, new ShopProductConsumeRequest(product_no, target_character_no, false)));
	}

	public static Coroutine ShopProductConsumeAtTitleStartByGameProductId(Action<ServerApiResult> dst, AccountInfo info, int game_product_id, int target_character_no)
	{
		// Sends 0 as product_no and game_product_id as the fourth argument, with false as the
		// third, like the other title-screen variant.
		return StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
			(respons) =>
			{
				if (respons == null)
				{
					dst(ServerApiResult.INVALID_REQUEST);
					return;
				}

				dst(respons.result);
			}, info, new ShopProductConsumeRequest(0, target_character_no, false, game_product_id)));
	}

	public static Coroutine ShopRandomStatusProductGain(Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, AccountInfo info, int game_product_id, int target_character_no)
	{
		// Uses the regular NetManager exchange rather than OfflineConnectTask, and passes the
		// reply's result and additional status array as received.
		return NetManager.inst.ExchangePacket<ShopRandomStatusProductGainResponse>((response) =>
			{
				dst(response.result, response.additional_status);
			}, new ShopRandomStatusProductGainRequest(game_product_id, target_character_no));
	}

	public static Coroutine ShopRandomStatusProductGainAtTitle(Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, AccountInfo info, int game_product_id)
	{
		// Title-screen variant. It runs through OfflineConnectTask with target character 0, and a
		// null response yields INVALID_REQUEST with a null status array.
		return StartCoroutine(OfflineConnectTask<ShopRandomStatusProductGainResponse>(
			(response) =>
			{
				if (response == null)
				{
					dst(ServerApiResult.INVALID_REQUEST, null);
					return;
				}

				dst(response.result, response.additional_status);
			}, info, new ShopRandomStatusProductGainRequest(game_product_id, 0))); 
	}

	//=========================================== (砦) ==============================
	public static Coroutine FortRepairStart(Action<ServerApiResult> dst, int object_id)
	{
		// The first reply field is parsed and cast to ServerApiResult; the command name is spelled
		// RepareFortObj.
		return GameCommandApi.CallCommand((string[] res) =>
		{
			dst((ServerApiResult)int.Parse(res[0]));
		}, "RepareFortObj", object_id);
	}

	public static Coroutine FortInfoListingStart(Action<SiegeFortSimpleInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<FortInfoListResponse>((obj) =>
		{
			dst(obj.infoS);
		}, new FortInfoListRequest());
	}

	public static Coroutine FortInfoDetailStart(Action<SiegeFortDetailInfo?> dst)
	{
		return NetManager.inst.ExchangePacket<FortInfoDetailResponse>((obj) =>
		{
			// The detail info is passed through as a nullable value, exactly as the reply holds
			// it.
			dst(obj.info);
		}, new FortInfoDetailRequest());
	}

	public static Coroutine FortGainItemStart(Action<ServerApiResult, MinimumItemInfo> dst, bool to_garage)
	{
		return GameCommandApi.CallCommand((string[] res) =>
		{
			// Needs at least three reply fields: the result code, then two integers for the
			// MinimumItemInfo. A shorter reply throws on indexing.
			dst((ServerApiResult)int.Parse(res[0]), new MinimumItemInfo(int.Parse(res[1]), int.Parse(res[2])));
		}, "GainFortReward", (to_garage ? 1 : 0));
	}

	public static Coroutine FortGainItemStart(Action<ServerApiResult,MinimumItemInfo[]> dst, bool to_garage)
	{
		return GameCommandApi.CallCommand((string[] res) =>
		{
			// The second field lists items separated by semicolons, each item as two
			// comma-separated integers. For example, fields "0" and "101,2;205,1" give two
			// entries, built from 101 and 2 and from 205 and 1. A missing or empty second field
			// gives an empty array, and the result code is still parsed.
			string[] itemTexts = (res.Length >= 2 && (!string.IsNullOrEmpty(res[1]))) ? res[1].Split(';') : new string[0];
			MinimumItemInfo[] itemList = new MinimumItemInfo[itemTexts.Length];
			for(int i=0;i< itemList.Length; ++i)
			{
				string[] itemFields = itemTexts[i].Split(',');
				itemList[i] = new MinimumItemInfo(int.Parse(itemFields[0]), int.Parse(itemFields[1]));
			}
			dst((ServerApiResult)int.Parse(res[0]),itemList);
		}, "GainFortRewardList", (to_garage ? 1 : 0));
	}

	//=========================================== (アイテムクラフト) ==============================
	public static Coroutine RecycleStart(Action<CreationResponsePacket> dst, int gain_item_no, long[] cost_item_uidS)
	{
		// Sends RECYCLE with the cost item uids and an empty MinimumItemInfo array; the whole
		// reply packet goes to dst.
		return NetManager.inst.ExchangePacket<CreationResponsePacket>((CreationResponsePacket obj) =>
		{
			dst(obj);
		}, new CreatinRequest(CreatinRequest.CreationMode.RECYCLE, gain_item_no, cost_item_uidS, new MinimumItemInfo[] { }, false, new int[] { }));
	}

	public static Coroutine RecycleStartByCoin(Action<CreationResponsePacket> dst, int gain_item_no, MinimumItemInfo[] costItems)
	{
		// The coin variant sends RECYCLE with an empty uid array and passes the cost items as
		// MinimumItemInfo instead.
		long[] arrayCostitemUid = new long[] { };
		return NetManager.inst.ExchangePacket<CreationResponsePacket>((CreationResponsePacket obj) =>
		{
			dst(obj);
		}, new CreatinRequest(CreatinRequest.CreationMode.RECYCLE, gain_item_no, arrayCostitemUid, costItems, false, new int[] { }));
	}

	public static Coroutine RecycleSecondStart(Action<CreationResponsePacket> dst, int recipe_no, long base_item_uid, long[] plus_item_uidS)
	{
		// The base item uid always comes first. For example, base 10 with plus items 20 and 30
		// sends 10, 20, 30, with recipe_no in the slot that RecycleStart uses for gain_item_no.
		List<long> cost_item_uidS = new List<long>();
		cost_item_uidS.Add(base_item_uid);
		cost_item_uidS.AddRange(plus_item_uidS);

		return NetManager.inst.ExchangePacket<CreationResponsePacket>((CreationResponsePacket obj) =>
		{
			dst(obj);
		}, new CreatinRequest(CreatinRequest.CreationMode.RECYCLE_SECOND, recipe_no, cost_item_uidS.ToArray(), new MinimumItemInfo[] { }, false, new int[] { }));
	}

	//=========================================== (ビルビル協奏曲) ==============================
	public static Coroutine TestChallengeMakeRoomStart(Action<MapApiResult> dst, int mission_no)
	{
		// Both room makers send TEST_PVP_MISSION mode with 0 as the first request argument; this
		// overload adds only the mission number.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((PvpMakeRoomResponsePacket obj) =>
		{
			dst(obj.result_as_mapapi);
		}, new PvpMakeRoomRequest(0, PvpRoomMode.TEST_PVP_MISSION, mission_no));
	}

	public static Coroutine ChallengeMakeRoomStart(Action<MapApiResult> dst, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max, int campaignId)
	{
		// Forwards every room setting unchanged; campaignId is passed by name and goes to the
		// request parameter of the same name.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((PvpMakeRoomResponsePacket obj) =>
		{
			dst(obj.result_as_mapapi);
		}, new PvpMakeRoomRequest(0, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.TEST_PVP_MISSION, mission_no, limit_lv_min, limit_lv_max, campaignId: campaignId));
	}

	public static Coroutine ChallengeListRoomStart(Action<long, PvpRoomInfo[]> dst, PvpRoomSerchOrganizeType serch_organize_type)
	{
		// Lists rooms in TEST_PVP_MISSION mode, with the search organize type cast to int; the
		// callback receives reserve_map_uid and the room infos.
		return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
		{
			dst(obj.reserve_map_uid, obj.infoS);
		}, new PvpListRequest(false, (int)serch_organize_type, PvpRoomMode.TEST_PVP_MISSION, PvRuleElement.TeamType.MAX, false));
	}

	public static Coroutine ChallengeItemListStart(Action<ChallengeItemListResponse> dst, int floor_id)
	{
		return NetManager.inst.ExchangePacket<ChallengeItemListResponse>((ChallengeItemListResponse obj) =>
		{
			dst(obj);
		}, new ChallengeItemListRequest(floor_id));
	}

	public static Coroutine ChallengeItemListStart(Action<ChallengeItemListResponse> dst)
	{
		return NetManager.inst.ExchangePacket<ChallengeItemListResponse>((ChallengeItemListResponse obj) =>
		{
			// This overload asks for floor 0.
			dst(obj);
		}, new ChallengeItemListRequest(0));
	}

	public static Coroutine ChallengeItemExpertStart(Action<ServerApiResult> dst, long cost_item_uid)
	{
		return NetManager.inst.ExchangePacket<ChallengeItemExpertResponse>((ChallengeItemExpertResponse obj) =>
		{
			dst(obj.result);
		}, new ChallengeItemExpertRequest(cost_item_uid));
	}

	public static Coroutine ChallengeItemPayStart(Action<ServerApiResult> dst, int floor_id)
	{
		return NetManager.inst.ExchangePacket<ChallengeItemPayResponse>((ChallengeItemPayResponse obj) =>
		{
			dst(obj.result);
		}, new ChallengeItemPayRequest(floor_id));
	}

	public static Coroutine ChallengeItemGainStart(Action<ServerApiResult> dst, int floor_id, bool to_garage, CatalogItemInfo request_item, short amount)
	{
		// Forwards the floor, the garage flag, the requested item and the amount; only the result
		// code comes back.
		return NetManager.inst.ExchangePacket<ChallengeItemGainResponse>((obj) =>
		{
			dst(obj.result);
		}, new ChallengeItemGainRequest(floor_id, to_garage, request_item, amount));
	}

	///--------------------------------ビルビル-----------


	
	public static Coroutine ChallengeDungeonGetClearListStart(Action<DungeonClearInfo[]> dst)
	{
		// Only the clear info array is passed on.
		return NetManager.inst.ExchangePacket<ChallengeDungeonClearListResponsePacket>((obj) =>
		{
			dst(obj.infoS);
		}, new ChallengeDungeonClearListRequest());
	}

	public static Coroutine GetEquipBuffListStart(Action<BuffExInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<EquipBuffListResponsePacket>((obj) =>
		{
			dst(obj.BuffEx);
		}, new EquipBuffListRequestPacket());
	}

	public static Coroutine GetEquipBuffListStart_WaitDialog(Action<BuffExInfo[]> dst, Action cancelAction)
	{
		// Dialog variant of GetEquipBuffListStart; cancelAction goes to ExchangePacketWithDialog.
		return NetManager.inst.ExchangePacketWithDialog<EquipBuffListResponsePacket>((obj) =>
		{
			dst(obj.BuffEx);
		}, 
		cancelAction,
		new EquipBuffListRequestPacket());
	}

	public static Coroutine PvpCountResultGetStart(Action<PvpCountResultResponse> dst)
	{
		// Written as an anonymous delegate, and it passes the whole response to dst.
		return NetManager.inst.ExchangePacket<PvpCountResultResponse>(delegate (PvpCountResultResponse obj)
		{
			dst(obj);
		}, new PvpCountResultRequest());
	}

	public static Coroutine GetEquipInfoListStart(Action<EquipListResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) =>
		{
			dst(obj);
		}, new EquipListRequestPacket());
	}

	public static Coroutine GetEquipInfoListStart_WaitDialog(Action<EquipListResponsePacket> dst, Action cancel)
	{
		// Dialog variant of GetEquipInfoListStart; it passes cancel and returns the whole
		// response.
		return NetManager.inst.ExchangePacketWithDialog<EquipListResponsePacket>((obj) =>
			{
				dst(obj);
			}, cancel, new EquipListRequestPacket());
	}

	public static Coroutine GetCharaStatusStart(Action<ChrStatResponsePacket> dst)
	{
		// Returns the whole character status response packet to dst.
		return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
		{
			dst(obj);
		}, new ChrStatRequestPacket());
	}
}
