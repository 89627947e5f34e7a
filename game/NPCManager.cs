/*
 * Creates and manages NPC objects. CreateEmptyNPC makes a disabled NPCController for an NPCElement
 * once the locale, furniture-owner and display-filter checks pass, and adds it to npcList.
 * InitEmptyNPCTask then loads either a generated custom avatar with its animation clips or a
 * prefab model, and parents it under that NPC. Every second, Update rebuilds visibility so that
 * only NPCs within the draw distance chosen in the graphics options are shown, and entries whose
 * objects are gone are dropped. Quest and achievement events from questManager trigger CheckDisp.
 * Awake must run before any NPC is created, because it creates npcList and finds the player
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



public partial class NPCManager : MonoBehaviour {

	public class UpdateEvent : UnityEvent<NPCController> { }
    public NPCManager inst;

	List<NPCController> npcList;

	GameObject player;

	/// <summary>
	/// The values are radii in world units; GetDispDistance casts them to float for the distance
	/// test in CreateDrawNPCList.
	/// </summary>
	enum DrawDistance {
		SHORT = 20,
		MIDDLE = 30,
		LONG = 40
	}

	/// <summary>Object kinds of NPCElement.objType; 0 is an ordinary NPC.</summary>
	public enum NpcKind {
		shop = 1
	}

	/// <summary>
	/// Seconds between visibility rebuilds in Update; a rebuild runs once the accumulated time
	/// passes 1.0.
	/// </summary>
	private readonly float RENDER_CHECK_INTERVAL = 1.0f;
	/// <summary>
	/// Seconds of accumulated time before Update starts calling CheckDisplayAtLevelAndTime.
	/// </summary>
	private readonly float DISP_CHECK_INTERVAL = 5.0f;

	private UpdateEvent _onAdd = new UpdateEvent();
	public virtual UpdateEvent onAdd {
		get {
			return _onAdd;
		}
	}
	bool visible = true;
	public bool Visible {
		get {
			return visible;
		}
		set {
			visible = value;
            // Reapplies visibility at once instead of waiting up to a second for the next rebuild
            // in Update.
            CreateDrawNPCList();
		}
	}

	private float renderJudgeCount = 0.0f;
	public OptionGraphicSettingWindow.DistanceNum opDisNum;

    private float m_dispCheckInterval = 0.0f;

	void Awake() {
		inst = this;
		npcList = new List<NPCController>();
		player = GameObject.Find("MyPlayer");
		this.renderJudgeCount = 0.0f;

		// A stored NONE falls back to SHORT, and GetDispDistance also maps any value it does not
		// list to SHORT.
		this.opDisNum = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt("OptionGraphicDistance");
		if (this.opDisNum == OptionGraphicSettingWindow.DistanceNum.NONE) {
			this.opDisNum = OptionGraphicSettingWindow.DistanceNum.SHORT;
		}

		// クエストの状態が変わった時に通知を受け取るイベントを登録
		GameSystem.inst.questManager.OnAcceptQuestEvent += this.OnNotifyAcceptQuestId;
		GameSystem.inst.questManager.OnStopQuestEvent += this.OnNotifyStopQuestid;
		GameSystem.inst.questManager.OnClearQuestEvent += this.OnNotifyClearQuestId;
		GameSystem.inst.questManager.OnProgressQuestEvent += this.OnNotifyProgressQuest;
		GameSystem.inst.questManager.OnClearAchievementEvent += this.OnNotifyClearAchievementId;
	}

	private void OnDestroy() {
		// Unsubscribing is guarded because GameSystem or its questManager may already be destroyed
		// when this object is torn down.
		if (GameSystem.inst != null && GameSystem.inst.questManager != null) {
			GameSystem.inst.questManager.OnAcceptQuestEvent -= this.OnNotifyAcceptQuestId;
			GameSystem.inst.questManager.OnStopQuestEvent -= this.OnNotifyStopQuestid;
			GameSystem.inst.questManager.OnClearQuestEvent -= this.OnNotifyClearQuestId;
			GameSystem.inst.questManager.OnProgressQuestEvent -= this.OnNotifyProgressQuest;
			GameSystem.inst.questManager.OnClearAchievementEvent -= this.OnNotifyClearAchievementId;
		}
	}

	/// <summary>
	/// クエストが受注された通知を受け取る
	/// </summary>
	/// <param name="questId">クエストのID</param>
	private void OnNotifyAcceptQuestId(int questId) {
		this.CheckDisp(NPCConditionType.QUEST_START_TIME);
	}
	/// <summary>
	/// クエストが受注中止された通知を受け取る(時間切れ以外)
	/// </summary>
	/// <param name="questId">クエストのID</param>
	private void OnNotifyStopQuestid(int questId) {
		this.CheckDisp(NPCConditionType.QUEST_START_TIME);
	}
	/// <summary>
	/// クエストのクリアが通知を受け取る
	/// </summary>
	/// <param name="questId">クエストのID</param>
	private void OnNotifyClearQuestId(int questId) {
		this.CheckDisp(NPCConditionType.QUEST_END_TIME);
	}

	/// <summary>
	/// クエスト進捗状況変化の通知を受け取る
	/// </summary>
	/// <param name="questId"></param>
	private void OnNotifyProgressQuest(int questId, int progress) {
		// 進捗が 100 以上なら対象
		if (progress >= 100) {
			this.CheckDisp(NPCConditionType.QUEST_PROCESSING);
		}
	}
	/// <summary>
	/// 実績のクリアが通知される
	/// </summary>
	/// <param name="questId"></param>
	private void OnNotifyClearAchievementId(int questId) {
		this.CheckDisp(NPCConditionType.ACHIEVEMENT);
	}

	/// <summary>
	/// The callback gets the captured empty_npc, not the coroutine's argument. When CreateEmptyNPC
	/// returns null, the task stops at once and dst still receives null.
	/// </summary>
	public Coroutine AddNewNPCStart(Action<FieldPlayerController> dst, NPCElement npcEle) {
		NPCController empty_npc = CreateEmptyNPC(npcEle);
		return StartCoroutine( InitEmptyNPCTask( (NPCController npc) => {
            dst(empty_npc);
        },empty_npc ) );
	}


	/// <summary>
	/// 空のNPC生成
	/// </summary>
	public NPCController CreateEmptyNPC(NPCElement npc_element) {

		//ロケールの制限
		if (npc_element.isPermitLocale == false) {
			return null;
		}

		//え～、世界共通でNPCに関する特殊処理入れてますので
		//場合分けに気をつけてください。

		//プレイヤーのマイハウスの家具の場合はマイハウスを持つプレイヤーにのみ配置
		if (npc_element.npcType == NPC_TYPE.FURNITURE) {
			int ownerPlayerNo = MyRoomEdit.MyRoomEditManager.GetInstance().owner; //0は誰でもOK
			// Furniture is skipped only when the room has an owner who is not the local player.
			// For example, owner 5 with local player 3 returns null, while owner 0 or owner 3 goes
			// on.
			if (ownerPlayerNo > 0 &&
				ownerPlayerNo != PlayerController.inst.fieldPlayer.playerNo) {
				return null;
			}
		}
		//プレイヤーのWvWランクによる条件
		var playerWvWRankId = PlayerController.inst.playerStatus.WvWRankId;
		var reincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;
		var playerLevel = PlayerController.inst.playerStatus.level;

		// Drops NPCs that the filter data hides for this npcNo, given the player's WvW rank,
		// reincarnation count and level.
		if(GlobalResources.GLOBAL_RESOURCES.npcFilterData.IsDisplay(npc_element.npcNo ,playerWvWRankId,reincarnationCount,playerLevel) == false) {
			return null;
		}


		GameObject emptyObj = new GameObject("NPC" + npc_element.name);
		NPCController newCont = emptyObj.AddComponent<NPCController>();
		emptyObj.layer = AvabelLayerMask.inst.RECEIVE_LIGHT;

		newCont.NpcElement = npc_element;
		// The controller stays disabled until InitEmptyNPCTask enables it and calls Init.
		newCont.enabled = false;

		npcList.Add(newCont);
		// Listeners are told about the NPC before its model is loaded, so it has no avatar yet.
		this.onAdd.Invoke(newCont);

		return newCont;
	}


	/// <summary>
	/// A coroutine that finishes a controller from CreateEmptyNPC. dst runs after loading, unless
	/// the NPC object is destroyed during the custom-avatar load.
	/// </summary>
	public IEnumerator InitEmptyNPCTask(Action<NPCController> dst, NPCController npcCtrl) {
		if (npcCtrl == null) {
			if (dst != null) {
				dst(null);
			}
			yield break;
		}

		var npcEle = npcCtrl.NpcElement;
		GameObject npcObj = npcCtrl.gameObject;

		GameObject avatar = null;
		npcCtrl.enabled = true;
		npcCtrl.Init(npcEle);
		// The NPC is hidden while loading; the next CreateDrawNPCList pass decides its real
		// visibility.
		npcCtrl.SetVisible(false);


		if (npcEle.is_custom_npc == true) {
			CustomNPCElement custom_element = npcEle.custom_element;
			if (custom_element != null) {
				yield return avatargen.AvatarGenerateStart((GameObject game_object, AvatarDisplay display) => {
					avatar = game_object;
				}, custom_element.avatar_display, npcObj, SceneManager.inst.UseNpcLowQuality,AssetBundleManager.LOAD_PRIORITY.HIGH);
				// The NPC may be destroyed while the avatar generates, for example by Reset. The
				// new avatar is then destroyed and dst is never called.
				if (!npcObj) {
                    if (avatar) {
                        Destroy(avatar);
                    }
                    yield break;
				}
                if (avatar) {
                    // The avatar stays inactive while clips are added and is only activated after
                    // the last load.
                    avatar.SetActive(false);
					avatar.transform.SetParent(npcObj.transform, false);
	                Animation anim = avatar.GetComponent<Animation>();
	                if (anim == null) {
	                    anim = avatar.AddComponent<Animation>();
	                }
					// Clips load one after another, and each is registered under its motion_name.
					List<SysmotionElement> motion_elements = custom_element.GetAllMotionElementList(npcCtrl.equip_weapon_category,npcCtrl.dual_weapon_type);
					for (int i = 0, loop_max = motion_elements.Count; i < loop_max; ++i) {
						SysmotionElement sysmotion_element = motion_elements[i];
						yield return sysmotion_element.GetAnimationClip((AnimationClip animation_clip) => {
							if (anim) {
								anim.AddClip(animation_clip, sysmotion_element.motion_name);
							}
						});
					}
					// The first motion becomes the default clip; with an empty list, indexing [0]
					// throws ArgumentOutOfRangeException.
					SysmotionElement base_motion_element = motion_elements[0];
					yield return base_motion_element.GetAnimationClip((AnimationClip animation_clip) => {
						if (anim) {
							anim.clip = animation_clip;
						}
					});
                    if (!npcObj) {
                        if (avatar) {
                            Destroy(avatar);
                        }
                        yield break;
                    }

					avatar.SetActive(true);

					if (anim && anim.clip) {
						anim.Play(anim.clip.name);
					}
                }

				npcCtrl.InitCustomNPC();

			}
		} else {
		
			UnityEngine.Object prefab = null;
			if (!string.IsNullOrEmpty(npcEle.modelPath)) {
				// The scene manager's suffix is appended to modelPath before loading.
				string modelPath = npcEle.modelPath + SceneManager.inst.LowSuffix_NPC;
				yield return AssetBundleManager.LoadResourceStart((string error, UnityEngine.Object loaded) => {
					prefab = loaded;
				}, modelPath,AssetBundleManager.UnloadTiming.SceneLoad,AssetBundleManager.LOAD_PRIORITY.HIGH );
                // Unity's destroyed-object test on the controller; if it is gone, no prefab is
                // instantiated and dst is not called.
                if (!npcCtrl) {
                    yield break;
                }
                if (prefab != null) {
					avatar = (GameObject)UnityEngine.Object.Instantiate(prefab);
					avatar.transform.SetParent(npcObj.transform, false);
                }
            }
		}

		//ピンクくまで肌を変える処理バグっていたので暫定対策
		if (avatar != null) {
			// Only direct children of the avatar are checked. Reading .material gives each
			// renderer its own material, whose shader is replaced by the one found under the same
			// name.
			for (int i = avatar.transform.childCount - 1; i >= 0; i--) {
					var skinMeshRender = avatar.transform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
					if(skinMeshRender != null) {
						var material = skinMeshRender.material;
						material.shader = avatargen.shaders.GetShaderFromDic(material.shader.name);
					}
			}
		}

		npcCtrl.isRendering = true;
		// Takes the first Animation found under the NPC, which may be the avatar's.
		npcCtrl.charAnim = npcCtrl.gameObject.GetComponentInChildren<Animation>();
		// Hides the NPC again so the newly attached model also starts hidden.
		npcCtrl.SetVisible(false);
		npcCtrl.AttachLightDirection();
			
		if(dst != null) {
			dst(npcCtrl);
		}
	}

	public IEnumerator<FieldPlayerController> GetEnumerator() {
		// Each NPCController is yielded as a FieldPlayerController.
		foreach (FieldPlayerController npc in this.npcList) yield return npc;
	}

	public void Reset() {
		// Walks backwards so RemoveAt does not shift entries not yet visited; the list is empty
		// afterward.
		for (int i = this.npcList.Count - 1; i >= 0; --i) {
			NPCController npc = this.npcList[i];
			if (npc != null) {
				UnityEngine.Object.Destroy(npc.gameObject);
			}
			this.npcList.RemoveAt(i);
		}
	}

	void Update () {

		this.renderJudgeCount += Time.deltaTime;
		// With a 60 fps frame time of about 0.0167 s, this first passes on roughly the 61st frame,
		// and the counter then restarts from zero.
		if (this.RENDER_CHECK_INTERVAL < this.renderJudgeCount) {
			this.CreateDrawNPCList();
			this.renderJudgeCount = 0.0f;
		}

        m_dispCheckInterval += Time.deltaTime;
        if(m_dispCheckInterval > DISP_CHECK_INTERVAL) {
            //レベルアップと時間経過による表示チェック
            this.CheckDisplayAtLevelAndTime();
        }
    }

	/// <summary>
	/// プレイヤーが近いNPCの表示、他のNPCの非表示
	/// </summary>
	void CreateDrawNPCList() {
		float disDist = this.GetDispDistance();
		Vector3 playerPos = this.player.transform.position;
		
		// Reverse order keeps indices valid while destroyed entries are removed.
		for(int i = npcList.Count-1 ; 0 <= i ; i--){
			if (this.npcList[i] == null || this.npcList[i].gameObject == null) {
				if (this.npcList[i] != null) {
					UnityEngine.Object.Destroy(this.npcList[i].gameObject);
				}
				this.npcList.RemoveAt(i);
				continue;
			}
			Vector3 npcPos = npcList[i].transform.position;
			float dx = playerPos.x - npcPos.x;
			float dz = playerPos.z - npcPos.z;

			NPCController currentObj = this.npcList[i];
			// Only x and z count, so height is ignored, and comparing squared values avoids a
			// square root. With SHORT (20), dx 12 and dz 16 give 144 + 256 = 400 ≤ 400, so the NPC
			// is shown. Every NPC is hidden while Visible is false.
			if (this.Visible == true && dx*dx+dz*dz <= disDist*disDist) {
				currentObj.SetVisible(true);
			}
			else {
				currentObj.SetVisible(false);
			}
		}
	}
	public float GetDispDistance() {
		switch ( this.opDisNum ) {
			case OptionGraphicSettingWindow.DistanceNum.SHORT:
				return (float)DrawDistance.SHORT;
			case OptionGraphicSettingWindow.DistanceNum.MIDDLE:
				return (float)DrawDistance.MIDDLE;
			case OptionGraphicSettingWindow.DistanceNum.LONG:
				return (float)DrawDistance.LONG;
			default:
				return (float)DrawDistance.SHORT;
		}
	}
	public bool CreateFirstLoginMessage() {
		foreach (var npc in npcList) {
			// Uses the first NPC in the list with npcNo 1 and returns its result; the method
			// returns false when there is none.
			if (npc.NpcElement.npcNo == 1) {
				return npc.CreateFirstLoginMessage();
			}
		}
		return false;
	}
}
