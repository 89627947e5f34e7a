// -------------------------------------------------------------------------
// Title : モブマネージャ（モブ生成を行う）
// -------------------------------------------------------------------------
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps the list of spawned mob controllers, builds them by cloning a hidden prototype, drops mobs
/// that leave the local player's receive radius or are no longer alive, and about once a second
/// turns rendering and life bars on or off by distance from the MyPlayer object. Enumerating it
/// yields that list in insertion order, and FieldPlayerManager walks it for target searches and
/// shadow updates.
/// </summary>
public class MobManager : MonoBehaviour, IEnumerable<FieldPlayerController>
{
    /// <summary>
    /// Event type whose argument is the added controller; onAdd always returns the single instance
    /// held in _onAdd.
    /// </summary>
    public class UpdateEvent : UnityEvent<FieldPlayerController> { }
    /// <summary>
    /// 対象エリア設定
    /// </summary>
    private enum DrawDistance
    {
        SHORT  = 20,
        MIDDLE = 30,
        LONG   = 40,
    }

    /// <summary> 表示更新間隔 </summary>
    private float mobExistUpdateWaitTime = 1.0f;

    /// <summary>
    /// Kept in insertion order; removals shift later entries, so an index given to GetMob or
    /// GetMobCtrl is only good until the next removal.
    /// </summary>
    private List<FieldPlayerController> mobList;
    /// <summary>
    /// Resource cache keyed by mesh name; a null value marks a load still running in
    /// readyResourceTask, so a lookup returns null both while pending and when absent.
    /// </summary>
    private CompactDictionary<string, Object> mobResMap;
    /// <summary>
    /// Found by name in Awake; CreateDrawMobList measures every mob's distance from this object.
    /// </summary>
    private GameObject player;
    public OptionGraphicSettingWindow.DistanceNum opDisNum;/// 表示対象モブの設定距離
    
    /// <summary>
    /// LIFEBAR_DISP_DISTANCE_SQR is 10 squared, so CreateDrawMobList can compare squared distances
    /// without a square root; the unsquared value is also passed to MakeEffect for the summon spawn
    /// effect.
    /// </summary>
    private const float LIFEBAR_DISP_DISTANCE = 10f;
    private const float LIFEBAR_DISP_DISTANCE_SQR = 100f;
    /// <summary>
    /// Boss mobs get 20 added to the draw radius, or a flat 100 under the LONG option; with MIDDLE
    /// a boss is drawn out to 30 + 20 = 50.
    /// </summary>
    private const float BIG_MONSTER_DISTANCE_ADJUST = 20f; // 大型
    private const float BIG_MONSTER_DISTANCE_ADJUST_LONG = 100f; // 大型
    
    /// <summary>
    /// Keyed by monster number; only effects that were found are stored, so a monster with no
    /// matching event is searched again on every call.
    /// </summary>
    private CompactDictionary<int, EffectElement> summonSpawnEffectCache = new CompactDictionary<int, EffectElement>();
    private MobManager.UpdateEvent _onAdd = new MobManager.UpdateEvent();
    public virtual MobManager.UpdateEvent onAdd { get { return _onAdd; } }
    /// <summary>
    /// Called once with the matched controller when a pending createCheckMatch succeeds, or with
    /// null on cancel or reset; after a match or cancel it is replaced by an empty delegate so
    /// later calls do nothing.
    /// </summary>
    public System.Action<FieldPlayerController> dstModInfo =delegate(FieldPlayerController info) { };/// 対象モブ破棄モード情報 [死亡,失踪]

    /// <summary>
    /// Set by UpdateExistMobIdList, so an outside call to it also pushes back the next periodic
    /// pass.
    /// </summary>
    private float mobExistUpdateWaitStartTime;
    public bool IsMobHideOnOff { get { return isMobHideOnOff; } }
    private bool isMobHideOnOff;
    private GameObject originFieldPlayer;
    /// <summary> モブ個体チェック </summary>
    public CreateMobCheck createCheckMatch = null;
    public delegate bool CreateMobCheck(FieldPlayerController controller,SeatNo seatno);

    private bool visible = true;
    /// <summary>
    /// Setting this reapplies render state at once through CreateDrawMobList instead of waiting for
    /// the next periodic pass.
    /// </summary>
    public bool Visible { get { return visible; } set { visible = value; CreateDrawMobList(); } }
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        mobList = new List<FieldPlayerController>();
        mobResMap = new CompactDictionary<string, Object>();
        player = GameObject.Find("MyPlayer");
        // A stored value equal to NONE falls back to SHORT, so GetDrawDist returns a nonzero
        // radius.
        opDisNum = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt("OptionGraphicDistance");
        if (opDisNum == OptionGraphicSettingWindow.DistanceNum.NONE) { opDisNum = OptionGraphicSettingWindow.DistanceNum.SHORT; }
        ConstElement hide = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MOB_HIDE_ON_OFF_FLAG);
        if (hide != null)
        {
            // Only the first value is read, and only exactly 1 turns the flag on; int.Parse throws
            // if that value is not numeric.
            isMobHideOnOff = int.Parse(hide.value[0]) == 1;
        }
    }

    /// <summary>
    /// 新規モブ追加
    /// </summary>
    public FieldPlayerController AddNewMob(SeatNo seatId, SeatNo summonerSeatNo, Vector3 pos)
    {
        // 生成
        FieldPlayerController mobObject = CreateMob(seatId, summonerSeatNo, pos);
        // 追加登録
        AddMob(mobObject);
        return mobObject;
    }

    /// <summary>
    /// Builds an inactive template carrying a controller, character controller and FieldPlayer, all
    /// disabled, on the enemy layer; CreateMob clones it and enables the parts, and keeping it
    /// inactive stops the template itself from running.
    /// </summary>
    private GameObject CreatePrototype()
    {
        GameObject go = new GameObject("originMob");
        /// 前提Playerと違いControllerコンポーネント先行
        FieldPlayerController ctrl = go.AddComponent<FieldPlayerController>();
        ctrl.enabled = false;
        CharacterController charCtrl = go.AddComponent<CharacterController>();
        // A height of 2.2 with center y 1.1 puts the capsule's bottom at the object's origin (1.1
        // - 2.2 / 2 = 0).
        charCtrl.height = 2.2f;
        charCtrl.radius = 0.5f;
        charCtrl.slopeLimit = 89f;
        charCtrl.stepOffset = 0.3f;
        charCtrl.center = new Vector3(0f, 1.1f, 0f);
        charCtrl.enabled = false;
        FieldPlayer fpl = go.AddComponent<FieldPlayer>();
        fpl.enabled = false;
        // CreateMob enables the clone's parts through these references after cloning.
        ctrl.charCtrl = charCtrl;
        ctrl.fieldPlayer = fpl;
        go.layer = AvabelLayerMask.inst.ENEMY;
        go.SetActive(false);
        return go;
    }

    private FieldPlayerController CreateMob(SeatNo seatId, SeatNo summonerSeatNo, Vector3 pos)
    {
        // The prototype is built lazily on first use and reused for every later mob.
        if (originFieldPlayer == null)
        {
            originFieldPlayer = CreatePrototype();
        }
        GameObject go = Instantiate(originFieldPlayer);
        go.name = "Mob" + seatId;
        go.SetActive(true);

        // The position is height-adjusted before the object is placed, so the caller's pos is not
        // used as given.
        CommonUtilBase.AdjustHeight(ref pos, GameConstants.GROUND_ADJUST_Y);
        go.transform.position = pos;

        FieldPlayerController mc = go.GetComponent<FieldPlayerController>();
        mc.enabled = true;
        mc.charCtrl.enabled = true;
        mc.fieldPlayer.enabled = true;
        mc.seatId = seatId;
        mc.PlayerSummonerSeatNo = summonerSeatNo;
        // For summoned mobs the near-character list is requested and the mob is flagged if its
        // summoner's player number is in BlackListManager; the flag is set later in the callback,
        // and once set CreateDrawMobList hides the mob on its next pass.
        if (summonerSeatNo != SeatNo.NONE)
        {
            CommonApi.NearCharacterListStart((NearCharacterInfoResponse.NearCharacterInfo[] info) =>
            {
                foreach(NearCharacterInfoResponse.NearCharacterInfo eachInfo in info)
                {
                    if (eachInfo.seat_no == summonerSeatNo)
                    {
                        mc.IsBlackList = BlackListManager.Contains(eachInfo.player_no);
                    }
                }
            });
        }
        return mc;
    }

        /// <summary>
        /// WvW新規モブ追加
        /// </summary>
        /// <param name="seatId">seat Id.</param>
        /// <param name="pos">位置.</param>
    public FieldPlayerController AddNewWvWMob(SeatNo seatId, Vector3 pos ,WvWObjectElement wvwObj)
    {
        // 生成
        FieldPlayerController mobObject = null;

        // Installation weapons are built from scratch rather than cloned and get no summoner seat;
        // other WvW objects use the regular prototype path.
        if (wvwObj.isInstallationWeapon)
        {
            mobObject = CreateInstallationWeapon(seatId, pos);
        }
        else
        {
            mobObject = CreateMob(seatId, SeatNo.NONE, pos);
        }

        // The WvW info is attached before AddMob, so the mob carries it from the moment it is
        // listed.
        mobObject.WvWObjectInfo = wvwObj;
        
        // 追加登録
        AddMob(mobObject);
        return mobObject;
    }



    /// <summary>
    /// 固定砲台の生成
    /// </summary>
    /// <param name="seatId"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    private FieldPlayerController CreateInstallationWeapon(SeatNo seatId, Vector3 pos)
    {
        // Created active and enabled, unlike prototype clones, with the same capsule dimensions as
        // the prototype.
        GameObject go = new GameObject("Mob" + seatId);
        CommonUtilBase.AdjustHeight(ref pos, GameConstants.GROUND_ADJUST_Y);
        go.transform.position = pos;

        InstallationWeapon.InstallationWeaponController mc = go.AddComponent<InstallationWeapon.InstallationWeaponController>();

        mc.seatId = seatId;
        mc.charCtrl = go.AddComponent<CharacterController>();
        mc.charCtrl.height = 2.2f;
        mc.charCtrl.radius = 0.5f;
        mc.charCtrl.slopeLimit = 89f;
        mc.charCtrl.stepOffset = 0.3f;
        mc.charCtrl.center = new Vector3(0f, 1.1f, 0f);
        go.layer = AvabelLayerMask.inst.ENEMY;
        mc.fieldPlayer = go.AddComponent<FieldPlayer>();
        
        return mc;
    }

    /// <summary>
    /// モブ追加（リストのみ）
    /// </summary>
    private void AddMob(FieldPlayerController mobObject)
    {
        // No duplicate check; adding the same controller twice makes it appear twice when
        // enumerated.
        mobList.Add(mobObject);
    }

    /// <summary>
    /// モブアクセス
    /// </summary>
    public GameObject GetMob(int idx)
    {
        // An index outside the list throws instead of returning null.
        return mobList[idx].gameObject;
    }

    /// <summary>
    /// モブアクセス
    /// </summary>
    public FieldPlayerController GetMobCtrl(int idx)
    {
        return mobList[idx];
    }

    /// <summary>
    /// そのナンバーを持つモブを取得
    /// </summary>
    public List<FieldPlayerController> GetMonsterNoMob(int monsterNo)
    {
        // FindAll returns a new list; mobs without monster data never match.
        return mobList.FindAll(
             delegate(FieldPlayerController check)
             {
                 if (check.monster == null) { return false; }
                 return check.monster.monster_no == monsterNo; 
             });
    }

    /// <summary>
    /// モブ個数
    /// </summary>
    public int GetMobCount()
    {
        return mobList.Count;
    }

    /// <summary>
    /// 指定シート番号のモブを取得する
    /// </summary>
    public FieldPlayerController GetMobBySeatId(SeatNo seatId)
    {
        // Linear search returning the first match in insertion order; destroyed entries compare
        // equal to null under Unity's overloaded equality and are skipped.
        for (int i = 0; i < mobList.Count; ++i)
        {
            if (mobList[i] != null && mobList[i].seatId == seatId)
            {
                return mobList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 列挙のための関数
    /// </summary>
    public IEnumerator<FieldPlayerController> GetEnumerator()
    {
        // Yields from the live list, so mobs must not be added or removed while a foreach over
        // this manager is running, or the list enumerator throws.
        foreach (FieldPlayerController mob in mobList)
        {
            yield return mob;
        }
    }

    /// <summary>
    /// 列挙のための関数
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// まだ存在するかを判定するためのデータを取得する
    /// </summary>
    void Update()
    {
        // Range culling needs the local player's controller; without it the frame does nothing.
        if (PlayerController.inst == null) { return; }
        if (PlayerController.inst.xxxx_recieve_radius != null)
        {
            // Walks backward so removing an entry does not skip the one after it.
            for (int i = mobList.Count - 1; i >= 0; i--)
            {
                FieldPlayerController mob = mobList[i];
                // The local player's own summons and mobs flagged to ignore range are never culled
                // by distance.
                if (mob.IgnoreRangeDisp || mob.PlayerSummonerSeatNo == PlayerController.inst.seatId) { continue; }
                // Squared distance is compared with the squared receive radius, so both sides stay
                // in the same units without a square root.
                if (mob != null && Vector3.SqrMagnitude(mob.transform.position - PlayerController.inst.transform.position) > PlayerController.inst.sqr_xxxx_recieve_radius)
                {
                    Remove(mob);
                }
            }
        }
        // Runs the existence and draw passes once the wait has elapsed; with the last pass at 10.0
        // s, the next runs on the first frame with Time.time above 11.0.
        if (Time.time > mobExistUpdateWaitStartTime + mobExistUpdateWaitTime)
        {
            UpdateExistMobIdList();
            CreateDrawMobList();
        }
    }

    /// <summary>
    /// mobList中のMOBを存在確認に従って管理します
    /// </summary>
    public void UpdateExistMobIdList()
    {
        // Stamping the time here restarts the wait for the periodic pass in Update.
        mobExistUpdateWaitStartTime = Time.time;
        for (int i = mobList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController mob = mobList[i];
            // Entries already destroyed elsewhere are only dropped from the list; there is nothing
            // left to destroy.
            if (mob == null)
            {
                mobList.RemoveAt(i);
            }
            else if (!mob.IsAlive())
            {
                // Living-state failures are both unlisted and destroyed in the same step.
                mobList.Remove(mob);
                Destroy(mob.gameObject);
            }
        }
    }

    /// <summary>
    /// 指定したモブオブジェクトをリストから除外する
    /// </summary>
    public void Remove(FieldPlayerController mobObj)
    {
        // The GameObject is destroyed whether or not the list held this controller;
        // FieldPlayerManager.Remove passes the same controller to both the mob and OPC managers.
        mobList.Remove(mobObj);
        Destroy(mobObj.gameObject);
    }

    /// <summary>
    /// Destroys every listed mob, empties the resource and effect caches, and through
    /// InitCheckCreateSeatIDMob calls any pending dstModInfo with null.
    /// </summary>
    public void Reset()
    {
        // MOBリストにある表示オブジェクトを破棄
        for (int i = mobList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController plCtrl = mobList[i];
            if (plCtrl != null)
            {
                Destroy(plCtrl.gameObject);
            }
            mobList.RemoveAt(i);
        }

        // リソースキャッシュクリア
        mobResMap.Clear();
        
        InitCheckCreateSeatIDMob();
        
        summonSpawnEffectCache.Clear();
    }
    
    /// <summary>
    /// Coroutine that loads each uncached name one after another, waiting for each load before
    /// starting the next.
    /// </summary>
    public IEnumerator readyResourceTask(params string[] msh_nameS)
    {
        foreach (string msh_name in msh_nameS)
        {
            Object loadObj = null;
            if (!mobResMap.TryGetValue(msh_name, out loadObj))
            {
                string mobResPath = GameConstants.RESOURCE_PATH_MOB + msh_name + GameConstants.RESOURCE_PATH_SLASH + msh_name + SceneManager.inst.LowSuffix_Mob;
                // The null placeholder is stored before yielding, so a second request for the same
                // name skips it instead of starting a duplicate load.
                mobResMap.Add(msh_name, null);
                //リソース取得開始	
                string err = null;
                yield return AssetBundleManager.LoadResourceStart((error, loaded) => { err = error; loadObj = loaded; }, mobResPath);
                // On success the placeholder is replaced by the asset; on error or a null result
                // it is removed so a later request can retry.
                if (err == null && loadObj != null)
                {
                    mobResMap[msh_name] = loadObj;
                }
                else
                {
                    mobResMap.Remove(msh_name);
                }
            }
        }
    }
    
    /// <summary>
    /// An existing entry wins, including a pending null placeholder, so an object handed in during
    /// a load is ignored.
    /// </summary>
    public void readyResource(string msh_name, Object loadObj)
    {
        if (mobResMap.ContainsKey(msh_name))
        {
            return;
        }
        mobResMap.Add(msh_name, loadObj);
    }

    /// <summary>
    /// リソースを取得する
    /// </summary>
    public Object loadResouce(string msh_name)
    {
        Object ret;
        if (mobResMap.TryGetValue(msh_name, out ret))
        {
            return ret;
        }

        return null;
    }

    /// <summary>
    /// リソースを取得し、無ければ非同期読み込みを開始する
    /// </summary>
    public Object loadResouceExtra(string msh_name)
    {
        // Returns the cached object, or null while starting a background load; callers must ask
        // again later, and a pending name returns null without starting another load.
        Object ret;
        if (mobResMap.TryGetValue(msh_name, out ret))
        {
            return ret;
        }
        StartCoroutine(readyResourceTask(msh_name));

        return null;
    }

    /// <summary>
    /// モブのデータを表示対象エリアの距離
    /// </summary>
    public float GetDrawDist()
    {
        // Option values other than SHORT, MIDDLE and LONG leave the radius at 0; LONG gives 40.
        float dist = 0.0f;
        switch (opDisNum)
        {
            case OptionGraphicSettingWindow.DistanceNum.SHORT: dist = (int)DrawDistance.SHORT; break;
            case OptionGraphicSettingWindow.DistanceNum.MIDDLE: dist = (int)DrawDistance.MIDDLE; break;
            case OptionGraphicSettingWindow.DistanceNum.LONG: dist = (int)DrawDistance.LONG; break;
        }
        return dist;
    }

    /// <summary>
    /// モブリスト内のモブを表示する判定リストを作成
    /// </summary>
    void CreateDrawMobList()
    {
        float tmp_dist = GetDrawDist();
        Vector3 plp = player.transform.position;
        for (int i = 0; i < mobList.Count; i++)
        {
            Vector3 mobp = mobList[i].transform.position;
            // Only x and z are used, so height difference never affects draw range.
            float mX = plp.x - mobp.x;
            float mZ = plp.z - mobp.z;
            float dist = tmp_dist;
            if (mobList[i].monster.scale == (int)MonsterElement.Kind.boss)
            {
                if (opDisNum == OptionGraphicSettingWindow.DistanceNum.LONG) { dist = BIG_MONSTER_DISTANCE_ADJUST_LONG; }
                else { dist += BIG_MONSTER_DISTANCE_ADJUST; }
            }

            // Squared horizontal distance, compared with dist squared; a mob 12 away on x and 16
            // on z gives 144 + 256 = 400 and is drawn at SHORT radius 20, since 400 ≤ 400.
            float sqrtLength = mX * mX + mZ * mZ;
            // A mob renders only if summon display is permitted, it is in range or ignores range,
            // it is not hiding, it is not blacklisted, and the manager is visible.
            bool isRendered = mobList[i].isPermitDispSummon && (mobList[i].IgnoreRangeDisp || sqrtLength <= dist * dist) && !mobList[i].isHiding && !mobList[i].IsBlackList && Visible;

            //自分が入っているエリアが一緒だった場合は変わらないので
            if (mobList[i].isRendering != isRendered)
            {
                // Render state is switched only when it changes, so mobs that stay in the same
                // state cost nothing here.
                CommonUtilBase.RenderChange(mobList[i].gameObject, isRendered);
                mobList[i].isRendering = isRendered;
            }
            // The HP bar shows only for rendered mobs within 10 units (squared 100), and this is
            // re-sent on every pass.
            mobList[i].IsInHpBarViewDist(isRendered && sqrtLength <= LIFEBAR_DISP_DISTANCE_SQR);
        }
    }

    /// <summary>
    /// モブ死亡個体を破棄する
    /// </summary>
    public void CheckCreateSeatIDMob(FieldPlayerController checkPlayer)
    {
        // Fires dstModInfo for the first controller that satisfies createCheckMatch, then clears
        // both so the check is one-shot.
        if (createCheckMatch == null) { return; }
        if (!createCheckMatch(checkPlayer, checkPlayer.seatId)) { return; }
        dstModInfo(checkPlayer);
        createCheckMatch = null;
        dstModInfo = delegate(FieldPlayerController info) { };
    }
    
    /// <summary>
    /// Same one-shot test as CheckCreateSeatIDMob but against the given seat ID, and the callback
    /// receives null instead of a controller.
    /// </summary>
    public void CancelCreateMobID(FieldPlayerController controller,SeatNo cancelMobSeatID)
    {
        if (createCheckMatch == null) { return; }
        if (!createCheckMatch(controller, cancelMobSeatID)) { return; }

        createCheckMatch = null;
        dstModInfo(null);
        dstModInfo = delegate(FieldPlayerController info) { };
    }
    
    /// <summary>
    /// モブの死亡位置バグ対応処理
    /// </summary>
    public void InitCheckCreateSeatIDMob()
    {
        // Calls the current callback with null but keeps that delegate in place; only
        // createCheckMatch is cleared.
        if (dstModInfo != null)
        {
            dstModInfo(null);
        }
        createCheckMatch = null;
    }
    
    /// <summary>
    /// MeshObstacleの有効無効
    /// </summary>
    /// <param name="enable"></param>
    public void SetMeshObstacleEnable(bool enable)
    {
        // Mobs without a NavMeshObstacle component are skipped.
        for (int i = 0; i < mobList.Count; i++)
        {
            var obs = mobList[i].GetComponent<UnityEngine.AI.NavMeshObstacle>();
            if (obs == null) { continue; }
            obs.enabled = enable;
        }
    }
    
    /// <summary>
    /// 召喚モブの出現エフェクト
    /// </summary>
    public void ExecuteSummonMobSpawnEvent(FieldPlayerController fieldPlCtrl)
    {
        // Only player summons belonging to the local player get a spawn effect.
        if (!fieldPlCtrl.IsMob || !fieldPlCtrl.IsPlayerSummon) { return; }
        if (fieldPlCtrl.PlayerSummonerSeatNo != PlayerController.inst.seatId) { return; }
        
        EffectElement fxEle;
        // On a cache miss the summon event data is searched for this monster's OwnerAppear event,
        // then its effect by ID.
        if (!summonSpawnEffectCache.TryGetValue(fieldPlCtrl.monster.monster_no, out fxEle))
        {
            SummonEventElement summonEventEle = GlobalResources.GLOBAL_RESOURCES.summonEventData.find((SummonEventElement ele) =>
            {
                return ele.monsterNo == fieldPlCtrl.monster.monster_no && ele.eventType == SummonEventElement.EventType.OwnerAppear;
            });
            if (summonEventEle == null) { return; }
            fxEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(summonEventEle.effectId);
            if (fxEle != null) { summonSpawnEffectCache.Add(fieldPlCtrl.monster.monster_no, fxEle); }
        }
        
        if (fxEle != null)
        {
            // The effect is placed at the Hips bone, or at the root transform if the model has
            // none.
            Transform targetBone = fieldPlCtrl.getBone("Hips");
            if (targetBone == null) { targetBone = fieldPlCtrl.transform; }
            EffectManager.inst.MakeEffect(fxEle, targetBone.position, targetBone.rotation, LIFEBAR_DISP_DISTANCE, 0f, 1f, null, AvatarUtilBase.GraphicsQualityType.HIGH);
        }
    }
    
    /// <summary>
    /// Picks the event by relation to the local player: own summon uses EventAtTeam, same team uses
    /// EventAtFriendTeam, anything else uses EventAtEnemyTeam.
    /// </summary>
    public void ExecuteSummonMobTeamEvent(FieldPlayerController fieldPlCtrl)
    {
        if (!fieldPlCtrl.IsMob || !fieldPlCtrl.IsPlayerSummon) { return; }
        PlayerController pc = PlayerController.inst;
        
        SummonEventElement.EventType eventType;
        if (fieldPlCtrl.PlayerSummonerSeatNo == pc.seatId)
        {
            eventType = SummonEventElement.EventType.EventAtTeam;
        }
        else if (fieldPlCtrl.fieldPlayer.teamType == pc.fieldPlayer.teamType)
        {
            eventType = SummonEventElement.EventType.EventAtFriendTeam;
        }
        else
        {
            eventType = SummonEventElement.EventType.EventAtEnemyTeam;
        }
        
        SummonEventElement summonEventEle = GlobalResources.GLOBAL_RESOURCES.summonEventData.find((SummonEventElement ele) =>
        {
            return ele.monsterNo == fieldPlCtrl.monster.monster_no && ele.eventType == eventType;
        });
        if (summonEventEle == null) { return; }
        
        GameObject systemFx = EffectManager.GetSystemEffectObjectByID(summonEventEle.effectId);
        if (systemFx == null) { return; }
        
        // Parented to the mob at its origin, and scale is multiplied onto the effect's current
        // scale; a scale of 1 with effectScale 1.5 becomes 1.5.
        systemFx.transform.parent = fieldPlCtrl.transform;
        systemFx.transform.localPosition = Vector3.zero;
        systemFx.transform.localScale *= summonEventEle.effectScale;
    }
    
    /// <summary>
    /// Forwards the queue value to each remaining mob, skipping destroyed entries.
    /// </summary>
    public void SetRenderQueue(int queue)
    {
        for (int i = mobList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController mob = mobList[i];
            if (mob == null) { continue; }
            mob.SetRenderQueue(queue);
        }
    }

    /// <summary>
    /// RenderQueStop値リセット
    /// </summary>
    public void ResetRenderQueue()
    {
        for (int i = mobList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController mob = mobList[i];
            if (mob == null) { continue; }
            mob.ResetRenderQueue();
        }
    }
    
    public void UpdateLifeBarPanel(bool updateName, bool updateIcon)
    {
        for (int i = 0; i < mobList.Count; ++i)
        {
            // Forwards the name and icon refresh flags to every listed mob.
            mobList[i].LifeBarUpdate(updateName, updateIcon);
        }
    }
}
