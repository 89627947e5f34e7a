// -------------------------------------------------------------------------
// Title : フィールドプレイヤー管理クラス(MyPlayer, NPC, OPC, MOB)
// -------------------------------------------------------------------------
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


/// <summary>
/// Single instance that finds a character by seat across the local player, OPCs and mobs, builds
/// attack target lists from team and flag rules, picks the tapped OPC or NPC, and once a second
/// limits how many shadows are shown near the player.
/// </summary>
public class FieldPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last instance to wake is the one used.
    /// </summary>
    public static FieldPlayerManager inst;

    private NPCManager npcManager;
    private MobManager mobManager;
    private OPCManager opcManager;
    private GameObject myPlayer;
    private FieldPlayerController myPlFldPl;

    /// <summary>
    /// SHADOW_INTERVAL is the seconds between shadow passes, and m_shadowCounter counts shadows
    /// turned on within the current pass.
    /// </summary>
    private readonly float SHADOW_INTERVAL = 1;
    public int SHADOW_NUM_LIMIT = 30;
    private float SHADOW_DRAW_DISTANCE = 20;
    
    private float m_ShadowUPdateTime = 0;
    private int m_shadowCounter = 0;
    
    public bool debug_isPVTestMode = false;

    public bool ownNameDisp;
    public bool ownIconDisp;
    /// <summary> 0 : 表示しない / 1 : マイネーム有効 / 2 : 常時有効 / 3 : ネーム無効 </summary>
    public int nameDispKind;/// 表示対象キャラの種類 (0なら常に非表示です
    /// <summary> 表示距離(Min0 Max5) ×10で実際の距離設定になります </summary>
    public int dispDist;/// 表示する距離

    void Awake()
    {
        inst = this;
        // Without a saved shadow option the first value is used; with one, the saved option is the
        // index into the values, and an index past the end throws.
        ConstElement shadow = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShadowNumLimit");
        if (shadow != null)
        {
            if (!UnityEngine.PlayerPrefs.HasKey("OptionGraphicShadowNum"))
            {
                SHADOW_NUM_LIMIT = int.Parse(shadow.value[0]);
            }
            else
            { 
                SHADOW_NUM_LIMIT = int.Parse(shadow.value[UnityEngine.PlayerPrefs.GetInt("OptionGraphicShadowNum")]);
            }
        }
        
        shadow = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShadowDrawDistance");
        if (shadow != null)
        {
            // Invariant culture makes a value written with a dot decimal separator parse the same
            // on any device locale.
            SHADOW_DRAW_DISTANCE = float.Parse(shadow.value[0], CultureInfo.InvariantCulture);
        }
    }

    // Use this for initialization
    void Start()
    {
        mobManager = SceneManager.mobManager;
        opcManager = SceneManager.opcManager;
        npcManager = SceneManager.npcManager;
        myPlayer = GameObject.Find("MyPlayer");
        myPlFldPl = myPlayer.GetComponent<FieldPlayerController>();
        // With OptionChatAlpha at 0, name kind 3 and distance 20 are used; otherwise the distance
        // is (option + 1) * 10, so option 1 gives 20, whereas nameDispChange maps 1 to 30.
        if (PlayerPrefs.GetInt("OptionChatAlpha") != 0)
        {
            nameDispKind = PlayerPrefs.GetInt("OptionGraphicName");
            dispDist = (PlayerPrefs.GetInt("OptionGraphicDistance") + 1) * 10;
        }
        else
        {
            nameDispKind = 3;
            dispDist = 20;
        }

        ownNameDisp = CommonApi.LoadMyLifeBarEnable();
        ownIconDisp = CommonApi.LoadLifeBarIconEnable();
    }

    /// <summary>
    /// Built on first use by GetEventStaffNPC and dropped by ClearConstCache.
    /// </summary>
    private CompactDictionary<int, NPCElement> eventStaffNPCDict { get; set; }
    
    /// <summary>
    /// イベント対象スタッフNPC定義取得
    /// </summary>
    /// <param name="playerNo"></param>
    /// <returns></returns>
    public NPCElement GetEventStaffNPC(int playerNo)
    {
        if (eventStaffNPCDict == null)
        {
            eventStaffNPCDict = new CompactDictionary<int, NPCElement>();
            
            // Each entry maps value[0], a player number, to the NPC numbered value[1]; entries
            // that fail to parse or name an unknown NPC are skipped, and a later entry for the
            // same player overwrites an earlier one.
            List<ConstElement> cl = GlobalResources.GLOBAL_RESOURCES.constData.FindList("EventStaffNpc");
            for (int i = 0; i < cl.Count; ++i)
            {
                ConstElement ele = cl[i];
                
                int pl;
                if (!int.TryParse(ele.value[0], out pl))
                {
                    continue;
                }
                
                int nn;
                if (!int.TryParse(ele.value[1], out nn))
                {
                    continue;
                }
                
                NPCElement npcdata = GlobalResources.GLOBAL_RESOURCES.npcData.find(nn);
                if (npcdata == null)
                {
                    continue;
                }
                
                eventStaffNPCDict[pl] = npcdata;
            }
        }
        
        NPCElement value = null;
        // Players with no entry get null.
        eventStaffNPCDict.TryGetValue(playerNo, out value);
        return value;
    }
    
    /// <summary>
    /// 定数キャッシュのクリア
    /// </summary>
    public void ClearConstCache()
    {
        // The next GetEventStaffNPC call rebuilds the cache from current constant data.
        eventStaffNPCDict = null;
    }

    /// <summary>
    /// 指定シート番号のフィールドプレイヤー取得
    /// </summary>
    public FieldPlayerController GetFieldPlayerBySeatId(SeatNo seatId)
    {
        // Checks the local player, then OPCs, then mobs; the first match wins.
        if (myPlFldPl.seatId == seatId)
        {
            return myPlFldPl;
        }
        FieldPlayerController opc = opcManager.GetOPCBySeatId(seatId);
        if (opc == null)
        {
            opc = mobManager.GetMobBySeatId(seatId);
        }
        return opc;
    }

    /// <summary>
    /// 攻撃ターゲット取得
    /// </summary>
    public System.Collections.Generic.List<FieldPlayerController> GetTargets(FieldPlayer owner, int hitTgtType)
    {
        return GetTargets(hitTgtType, owner.teamType, owner.SeatId);
    }
    /// <summary>
    /// 攻撃ターゲット取得
    /// </summary>
    public System.Collections.Generic.List<FieldPlayerController> GetTargets(int hitTgtType, GameConstants.TeamType owner_team, SeatNo owner_seatId)
    {
        System.Collections.Generic.List<FieldPlayerController> targets = new System.Collections.Generic.List<FieldPlayerController>();
        // Each flag is one bit of hitTgtType; passing ENEMY | SELF sets enemy and hasSelf and
        // leaves the others false.
        bool friend = !((hitTgtType & (int)GameConstants.TargetType.FRIEND) == 0);
        bool enemy = !((hitTgtType & (int)GameConstants.TargetType.ENEMY) == 0);
        bool hasSelf = !((hitTgtType & (int)GameConstants.TargetType.SELF) == 0);

        bool withParty = !((hitTgtType & (int)GameConstants.TargetType.WITH_PARTY) == 0);

        FieldPlayerController owner = GetFieldPlayerBySeatId(owner_seatId);

        // The owner is added first when SELF is requested; an owner not found by seat is null and
        // is not added.
        if (owner && hasSelf)
        {
            targets.Add(owner);
        }
        bool summonOwnerIsPm = false;
        // If the owner is a summoned mob, its summoner's controller is looked up for the party
        // check below.
        var mob = mobManager.GetMobBySeatId(owner_seatId);
        summonOwnerIsPm = mob && mob.PlayerSummonerSeatNo != SeatNo.NONE;
        FieldPlayerController pmFldCtrl = summonOwnerIsPm ? GetFieldPlayerBySeatId(mob.PlayerSummonerSeatNo) : null;
        FieldPlayerController pl = this.myPlFldPl;
        // The local player is considered only when it is not the owner and its team is not OTHER.
        if (pl != null
            && pl.fieldPlayer != null
            && pl.fieldPlayer.SeatId != owner_seatId
            && pl.fieldPlayer.teamType != GameConstants.TeamType.OTHER)
        {
            // The else-if chain adds the local player at most once; the party branch is reached
            // only when the friend flag is off, and requires the owner or its summoner to be a
            // party member.
            if (enemy && pl.fieldPlayer.teamType != owner_team)
            {
                targets.Add(pl);
            }else if (friend && pl.fieldPlayer.teamType == owner_team)
            {
                targets.Add(pl);
            }else if (withParty && pl.fieldPlayer.teamType == owner_team)
            {
                if (owner && PartyManager.inst.IsPartyMember(owner.fieldPlayer.playerNo))
                {
                    targets.Add(pl);
                }
                else if (summonOwnerIsPm && pmFldCtrl && PartyManager.inst.IsPartyMember(pmFldCtrl.fieldPlayer.playerNo))
                {
                    targets.Add(pl);
                }
            }
        }
        
        //OPCチェック
        if (this.opcManager != null)
        {
            // OPCs other than the owner and not on team OTHER are added by the enemy or friend
            // flag alone; the party flag is not applied here.
            foreach (FieldPlayerController opc in this.opcManager)
            {
                if (opc.fieldPlayer.SeatId == owner_seatId)
                {
                    continue;
                }
                if (opc.fieldPlayer.teamType != GameConstants.TeamType.OTHER)
                {
                    if (enemy && opc.fieldPlayer.teamType != owner_team)
                    {
                        targets.Add(opc);
                    }
                    else if (friend && opc.fieldPlayer.teamType == owner_team)
                    {
                        targets.Add(opc);
                    }
                }
            }
        }
        
        //Mob対象チェック
        if (this.mobManager != null)
        {
            // Mobs follow the same enemy and friend rules as OPCs, again skipping the owner by
            // seat.
            foreach (FieldPlayerController opc in this.mobManager)
            {
                if (opc.fieldPlayer.SeatId == owner_seatId)
                {
                    continue;
                }
                if (opc.fieldPlayer.teamType != GameConstants.TeamType.OTHER)
                {
                    if (enemy && opc.fieldPlayer.teamType != owner_team)
                    {
                        targets.Add(opc);
                    }
                    else if (friend && opc.fieldPlayer.teamType == owner_team)
                    {
                        targets.Add(opc);
                    }
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// 指定スクリーン座標から視界内最前面の直線上にあるフィールドプレイヤー取得
    /// </summary>
    /// <param name="scPos">スクリーン座標</param>
    /// <param name="limDist">フィールドプレイヤーとみなす限界距離</param>
    /// <param name="adjustRadius">タップ判定時の調整度合い</param>
    /// <param name="npcCondition"></param>
    /// <param name="opcCondition"></param>
    /// <returns></returns>
    public FieldPlayer GetFieldPlayerByScreenPosition(Vector2 scPos, float limDist, float adjustRadius, System.Predicate<FieldPlayerController> npcCondition = null, System.Predicate<FieldPlayerController> opcCondition = null)
    {
        // minZ holds the depth of the nearest hit so far; only OPCs and NPCs are tested, never
        // mobs.
        FieldPlayer ret = null;
        float minZ = float.MaxValue;

        //OPCチェック
        foreach (FieldPlayerController opc in this.opcManager)
        {
            if (opcCondition != null) { if (opcCondition(opc) == false) { continue; } }
            GetFieldPlayerByScreenPositionInnerTest(opc, scPos, limDist, adjustRadius, ref minZ, ref ret);
        }

        //NPCチェック
        foreach (NPCController npc in this.npcManager)
        {
            if (npcCondition != null) { if (npcCondition(npc) == false) { continue; } }
            // Non-shop NPCs get a 2.5 times larger tap radius, so an adjustRadius of 10 becomes
            // 25.
            float more = npc.NpcElement.objType == (int)NPCManager.NpcKind.shop ? adjustRadius : adjustRadius * 2.5f;
            GetFieldPlayerByScreenPositionInnerTest(npc, scPos, limDist, more, ref minZ, ref ret);
        }
        return ret;
    }
    /// <summary>
    /// タップ判定
    /// </summary>
    /// <param name="gObj">FP</param>
    /// <param name="scPos">位置</param>
    /// <param name="limDist">カメラ映る限界</param>
    /// <param name="adjustRadius">調整</param>
    /// <param name="minZ">最小Z</param>
    /// <param name="selPlayer">対象は</param>
    private void GetFieldPlayerByScreenPositionInnerTest(FieldPlayerController gObj, Vector2 scPos, float limDist, float adjustRadius, ref float minZ, ref FieldPlayer selPlayer)
    {
        if (gObj == null) 
        {
            return;
        }

        float z;
        // The strict comparison keeps the earlier candidate on equal depth, so OPCs win ties over
        // NPCs.
        if (gObj.IsHitScreenPosition(scPos, out z, limDist, adjustRadius) && z < minZ)
        {
            selPlayer = gObj.fieldPlayer;
            minZ = z;
        }
    }

    public GameObject GetMyPlayer()
    {
        return myPlayer;
    }

    public MobManager GetMobManager()
    {
        return mobManager;
    }

    public OPCManager GetOPCManager()
    {
        return opcManager;
    }


    public void Reset()
    {
        mobManager.Reset();
        opcManager.Reset();
    }


    /// <summary>
    //  表示設定切り替え
    /// </summary>
    public void nameDispChange(int in_dispDist, int in_kind)
    {
        // The incoming option index maps to (index + 2) * 10, so 0 gives 20 and 3 gives 50.
        dispDist = (in_dispDist + 2) * 10;
        nameDispKind = in_kind;
    }

    /// <summary>
    //  データ削除操作
    /// </summary>
    public void Remove(SeatNo seatId)
    {
        // Both managers receive the controller; MobManager.Remove destroys its GameObject
        // whichever list held it.
        var fieldPl = GetFieldPlayerBySeatId(seatId);
        if (fieldPl != null)
        {
            mobManager.Remove(fieldPl);
            opcManager.Remove(fieldPl);
        }
    }
    
    /// <summary>
    /// 対象エリア設定変更時の距離取得
    /// </summary>
    public float GetDrawDist()
    {
        // The larger of the mob and OPC radii, so either kind's setting can widen the area.
        return Mathf.Max(mobManager.GetDrawDist(), opcManager.GetDrawDist());
    }

    /// <summary>
    /// Update処理よりも遅くに呼ばれる処理。
    /// シャドウオブジェクトの表示更新はここで処理する。
    /// </summary>
    void LateUpdate()
    {
        // Once per interval the counter resets and OPCs are checked before mobs, so OPCs take
        // shadow slots first; with a limit of 30 and 25 qualifying OPCs, at most 5 mobs get
        // shadows.
        if (Time.time > m_ShadowUPdateTime + SHADOW_INTERVAL)
        {
            m_shadowCounter = 0;
            m_ShadowUPdateTime = Time.time;
            Transform plTrans = myPlayer.transform;
            for (int i = 0; i < this.opcManager.GetOPCCount(); ++i)
            {
                CheckShadowDraw(this.opcManager.GetOPCCtrl(i), plTrans);
            }
            for (int i = 0; i < this.mobManager.GetMobCount(); ++i)
            {
                CheckShadowDraw(this.mobManager.GetMobCtrl(i), plTrans);
            }
        }
    }

    /// <summary>
    /// シャドウオブジェクトを表示できるか確認して表示/非表示を切り替える処理。
    /// </summary>
    /// <remarks>
    /// フィールドプレイヤーが表示中かつモデル描画中で、
    /// 設定シャドウ数以下の数の影しか描画されておらず、
    /// 指定距離内にいればシャドウを表示する。
    /// </remarks>
    /// <param name="fieldPl"></param>
    /// <param name="plTrans"></param>
    private void CheckShadowDraw(FieldPlayerController fieldPl, Transform plTrans)
    {
        // Characters without a shadow object are left alone.
        if (!fieldPl.ShadowObj)
        {
            return;
        }

        // The cap is checked before distance, and only shadows actually turned on count toward it;
        // everything else falls through and is hidden.
        if (fieldPl.isRendering
            && fieldPl.IsModelRender
            && (m_shadowCounter) < SHADOW_NUM_LIMIT)
        {
            // Squared distance against the squared limit; with the default 20 the bound is 400.
            if ((fieldPl.transform.position - plTrans.position).sqrMagnitude < SHADOW_DRAW_DISTANCE * SHADOW_DRAW_DISTANCE)
            {
                // SetActive is called only when the state differs.
                if (!fieldPl.ShadowObj.activeSelf) { fieldPl.ShadowObj.SetActive(true); }

                m_shadowCounter++;
                return;
            }
        }
        // 上記の条件に該当しなければ
        if (fieldPl.ShadowObj.activeSelf) { fieldPl.ShadowObj.SetActive(false); }
    }

    /// <summary>
    /// NPC・OPC・モブの表示切り替え
    /// </summary>
    public void SetOtherFieldPlayerVisible(bool visible)
    {
        // Each manager's setter reapplies its own render state immediately.
        npcManager.Visible = visible;
        opcManager.Visible = visible;
        mobManager.Visible = visible;
    }
}
