/*
 * Drives the locally controlled player character: it keeps the default and button skills, turns
 * each frame's touch, pad and auto-guide input into at most one action from a priority chain, and
 * reports moves, jumps, rolls, emotions and skill starts to the server. Initialization is
 * deferred: Update returns early until the scene reaches its third init stage and shaders are
 * loaded, then runs SequentialAwake before SequentialStart. Reservation flags set by input in one
 * frame (step, targeting, counter, repeat, chain) are consumed by the action chain in later
 * frames. skillChainLog records the skills of the current attack sequence and is cleared by the
 * common tasks once no attack runs. While mounted on an installation weapon, BoardingUpdate
 * replaces the normal loop; other tasks cover queued celebration effects, skill-boost forwarding,
 * portal transfers and equipment or avatar set rotation.
 */
using Avabel.AutoGuide;
using InstallationWeapon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UGUI;
using UnityEngine;

/// <summary>
/// プレイヤー管理
/// </summary>
public class PlayerController : FieldPlayerController
{
    /// <summary>
    /// Set to this instance in SequentialAwake, so it stays null until Update has run the deferred
    /// initialization; the NPC talk and portal paths reach autoGuideController through it.
    /// </summary>
    public static PlayerController inst;

    /// <summary>
    /// Filled in SequentialStart from SceneManager; CheckPortal and TutorialPortalTask ask it for
    /// the portal touching the player's position.
    /// </summary>
    private PortalManager portalManager;

    /// <summary>
    /// Length in world units of the segment GetTalkNPC projects ahead of the player; an NPC counts
    /// as in front when its XZ position lies within TALK_NPC_RADIUS of that segment.
    /// </summary>
    private const float TALK_NPC_DISTANCE = 10f;    // キー押下時に話しかけるNPCとの距離.
    /// <summary>
    /// GetTalkNPC skips an NPC whose vertical distance from the player is this value or more, so
    /// NPCs on a floor above or below are not picked.
    /// </summary>
    private const float TALK_NPC_HEIGHT = 2f;   // 高さに関わらず判定する最大Y値.
    /// <summary>
    /// Example: with radius 1.5, an NPC 1.2 units to the side of the forward segment is a hit, one
    /// 1.6 units away is not.
    /// </summary>
    private const float TALK_NPC_RADIUS = 1.5f;   // タッチ検出の円の半径.

    /// <summary>
    /// Time of the last position packet; the 0.5 s throttles in DoWalking, DoIdling and
    /// BoardingUpdate compare against it. SequentialStart backdates it by 0.5 s so the first check
    /// may send at once.
    /// </summary>
    private float m_sent_time;
    /// <summary>
    /// Last position sent. SequentialStart seeds it far below any map (y = -30000), so the first
    /// DoIdling comparison differs and sends.
    /// </summary>
    private Vector3 m_sent_pos;

    /// <summary>スキルブースト上級情報</summary>
    SkillBoost.SkillBoostInfo skillBoostInfo;
    /// <summary>スキルブーストの色</summary>
    [SerializeField]
    private Color skillBoostColor = new Color(0.9f, 0.5f, 0.9f);

    /// <summary>
    /// Skill bound to the Attack shortcut; starts as skill item 1 and is replaced by SetSkillItem,
    /// SetSkillElement and SetDefaultSkill.
    /// </summary>
    private SkillInstance defAttackSkill = null;
    /// <summary>
    /// The step and jump defaults stay null when the skill data has no item with that trigger type.
    /// </summary>
    private SkillInstance defStepSkill = null;
    private SkillInstance defJumpSkill = null;

    /// <summary>
    /// Parallel to skillButtonSkillItems: slot i holds the instance built from the item in the same
    /// slot. SequentialStart sizes both to three and every setter keeps that length, nulling slots
    /// its input does not cover.
    /// </summary>
    public SkillInstance[] skillButtonSkills;   // ボタンに登録してあるスキル
    public SkillItemElement[] skillButtonSkillItems;    // 入力時スキル設定用

    /// <summary>
    /// Multiplier StartSkill applies to cool times for one-handed weapons and non-excluded items;
    /// stays 1.0 unless the CoolTimeAdjustRate constant overrides it in Awake.
    /// </summary>
    private float COOLTIME_ADJUST_RATE = 1.0f;

    /// <summary>
    /// Skills started in the current attack sequence, oldest first. StartSkill appends on success
    /// and refuses a fresh skill already present; skillChainLogCnt mirrors its Count and is the
    /// value the code indexes with.
    /// </summary>
    private List<SkillInstance> skillChainLog = new List<SkillInstance>();
    private int skillChainLogCnt = 0;

    /// <summary>
    /// Set when Step is pressed during an attack; Update turns it into a roll once the running
    /// skill reaches DelayAfterCast and the step cool time has passed.
    /// </summary>
    protected bool reservedStep = false;

    /// <summary>
    /// Consumed by Update's action chain: continuous restarts the last skill's derivation, chain
    /// starts reservedChainSkill after the current skill, targeting waits for a ground tap before
    /// starting reservedChainSkill. reservedChainChargeLv carries that reserved skill's charge
    /// level.
    /// </summary>
    protected bool reservedContinuous = false;
    protected bool reservedChain = false;
    protected bool reservedTargeting = false;
    protected int reservedChainChargeLv = 0;

    /// <summary>
    /// Shared by the chain and targeting reservations; TargetingLandByTouch reads the pick reach
    /// from it, so it must be set whenever reservedTargeting is.
    /// </summary>
    SkillInstance reservedChainSkill = null;

    /// <summary>
    /// Set by CheckAndReserveCounterSkill when a matching hit lands; Update's counter branch starts
    /// the current skill's derivation and clears it.
    /// </summary>
    bool reservedCounterSkill = false;

    /// <summary>
    /// Per-skill-item adjustments searched linearly by GetSkillAdjustStatus; the first entry with a
    /// matching skillitem_no wins, so a duplicate later in the array is never used.
    /// </summary>
    [HideInInspector]
    public SkillAdjustStatus[] skillAdjustStatusS = new SkillAdjustStatus[0];

    /// <summary>
    /// Whether the player touched a portal on the previous CheckPortal call; TutorialPortalTask
    /// returns at once while it is true, so its prompt opens only on a fresh contact.
    /// </summary>
    private bool isPrePortalHit = false;   // 前の状態.

    /// <summary>
    /// End time of the death animation after Kill or of the revival motion after Revival; the
    /// common tasks clear deadLogoutWaiting or isRreviving once it passes.
    /// </summary>
    private float deadRemTime;
    private bool deadLogoutWaiting;

    /// <summary>
    /// Range for TapPanel's target pick and the distance past which updateCommonTask drops
    /// selTgtPlayer, where it is compared squared.
    /// </summary>
    private float targetingMaxDist = 10f;
    /// <summary>
    /// When true, StartSkill turns the player toward stick input or camera forward before a fresh
    /// skill; SetControlSetting writes it.
    /// </summary>
    public bool useAutoAdjust = true;
    /// <summary>
    /// Seconds between resends of a running emotion; SendStartEmotion sets emotionIdlingResTime
    /// this far ahead.
    /// </summary>
    private float emotionUpdateWaitTime = 10f;

    /// <summary>
    /// Last weapon rotation sent while mounted; BoardingUpdate resends when the weapon's rotation
    /// differs from it.
    /// </summary>
    private Vector3 sent_rotate;
    /// <summary>
    /// Looked up in Boarding; BoardingEmotionExec restarts it whenever no emotion runs while
    /// mounted.
    /// </summary>
    private EmotionElement boardingEmotion;
    private Vector3 sheetChace = default(Vector3);

    /// <summary>
    /// These three values go unchanged to playerCamera.SetWeaponShake each time a mounted skill is
    /// fired.
    /// </summary>
    private float timeT = 0.1f;
    private float length = 1.5f;
    private float reverceTime = 0.2f;

    //攻撃以外中断できるようにスキル登録
    private List<SkillElement> interupt_skillS = new List<SkillElement>();

    /// <summary>
    /// Queues a skill for Update's interrupt branch, which starts it once no other action is busy;
    /// only one is held, so calls while one waits are dropped.
    /// </summary>
    public void addInteruptSkill(SkillElement ele) {
        if (interupt_skillS.Count < 1) {
            interupt_skillS.Add(ele);
        }
    }

    /// <summary>
    /// Added in Awake; its IsRunning flag and simulated input feed Update, StartSkill and
    /// CheckPortal.
    /// </summary>
    public Avabel.AutoGuide.AutoGuidePlayerController autoGuideController { get;private set; }

    /// <summary>
    /// Time the last step began; together with stepCoolTime it gates rolls in Update.
    /// </summary>
    public float StepCoolStartTime {
        get {
            return stepCoolStartTime;
        }
    }

    /// <summary>
    /// Absolute time the step cool time ends; Update allows a roll only once Time.time is past it.
    /// </summary>
    public float StepCoolEndTime {
        get {
            return stepCoolStartTime + stepCoolTime;
        }
    }

    /// <summary>
    /// 被ダメージを受けて次の反撃スキルが発動するかどうか。
    /// </summary>
    /// <param name="atkColHitAttributeType">攻撃したやつの属性</param>
    /// <returns>反撃スキルが発動するかどうか</returns>
    public bool CheckAndReserveCounterSkill(byte atkColHitAttributeType) {
        // Only a skill in its Appears state can counter. derivation_type 3 maps to attribute 1 and
        // 4 to attribute 2; any other type gives 0 and no counter. Example: type 4 hit by
        // attribute 2 with a derivation_skill_id set reserves the counter; attribute 1 does not.
        bool isCounter = false;
        if (IsAppersSkill()) {
            SkillElement element = this.UsingSkillElement();
            if (element != null) {
                byte tElement = 0;
                byte tRtlElement = element.derivation_type;
                if (3 == tRtlElement) {
                    tElement = 1;
                }
                else if (4 == tRtlElement) {
                    tElement = 2;
                }

                if (tElement > 0) {
                    byte tAtk = atkColHitAttributeType;
                    if (tElement == tAtk && !string.IsNullOrEmpty(element.derivation_skill_id)) {
                        isCounter = true;
                    }
                }
            }
        }
        // The flag stays set until Update's counter branch uses it; a false result leaves an
        // earlier reservation untouched.
        if (isCounter) {
            reservedCounterSkill = true;
            return true;
        }
        return false;
    }
    public override bool IsAppersSkill() {
        return skillContoroler.CheckSkillState(SkillState.Appears);
    }
    public override SkillElement UsingSkillElement() {
        return skillContoroler.UsingSkillElement;
    }
    public bool IsAttacking() {
        return skillContoroler.isAttacking();
    }

    public bool getIsJumping() {
        return isJumping;
    }

    /// <summary>装備している武器カテゴリ取得</summary>
    /// <returns>武器カテゴリー</returns>
    public byte GetEquipWeaponCategory() {
        return this.equip_weapon_category;
    }
    public byte GetLeftEquipWeaponCategory() {
        return this.left_weapon_type;
    }

    public byte GetDualWeaponType() {
        return this.dual_weapon_type;
    }

    /// <summary>
    /// The auto-guide path in Update locks this camera onto the guide's mob target or releases it.
    /// </summary>
    public TargetCameraWork TargetCameraWork {
        get {
            return this.playerCamera.TargetCameraWork;
        }
    }

    /// <summary>
    /// After a portal transfer starts, CheckPortal ignores portals until this many seconds past
    /// portalTouchStartTime.
    /// </summary>
    private const float portalTouchWaitTime = 5f;
    private float portalTouchStartTime = 0f;

    /// <summary>
    /// updateCommonTask drops it when play is blocked, the player dies, it goes beyond
    /// targetingMaxDist, or it is a dead mob.
    /// </summary>
    FieldPlayer selTgtPlayer = null;

    /// <summary>
    /// プレイヤーカメラ
    /// </summary>
    public PlayerCamera playerCamera;

    /// <summary>
    /// Fetched from ShortCutManager on each access; button i maps to TouchButtonManager.ButtonType
    /// (1 + i) in every input loop.
    /// </summary>
    private UGUI.SkillTouchButtonController[] shortcutButtonS {
        get {
            return ShortCutManager.m_inst.shortcutControllers;
        }
    }

    public int ShortcutButtonCount {
        get {
            return this.shortcutButtonS.Length;
        }
    }

    public UGUI.SkillTouchButtonController GetShortcutButton(int index) {
        return this.shortcutButtonS[index];
    }

    /// <summary>
    /// Compares with at-or-above, so an hp over maxHp also counts as full.
    /// </summary>
    public bool isHPMax {
        get {
            return this.playerStatus.hp >= this.playerStatus.maxHp;
        }
    }

    public bool isSPMax {
        get {
            return this.playerStatus.sp >= this.playerStatus.maxSp;
        }
    }
    
    public PlayerStatus playerStatus;

    private float emotionIdlingResTime = 0f;


    /// <summary>
    /// True from Revival until deadRemTime passes; Update's action checks treat it as busy.
    /// </summary>
    private bool isRreviving = false;   // 復活中.

    /// <summary>一時アバター</summary>
    public AvatarDisplay tempAvatarDisplay { get; set; }

    public bool IsRreviving {
        get {
            return isRreviving;
        }
    }

    /// <summary>
    /// Guards the equip- and avatar-set coroutines so only one rotation runs at a time; held for
    /// the whole request chain.
    /// </summary>
    bool waitAvaterSet = false;

    /// <summary>エフェクト</summary>
    public enum EffectType
    {
        /// <summary>レベルアップ</summary>
        LvUp = 0,
        /// <summary>実績解除</summary>
        Achieve,
        /// <summary>レアドロップ</summary>
        RareDrop,
        /// <summary>デジタル通貨獲得</summary>
        DigialCurrency,

        /// <summary>
        /// Count sentinel rather than an effect; sizes the per-effect arrays below.
        /// </summary>
        EFFECTTYPE_NUMMAX,
    }

    const int EFFECTTYPE_NUMMAX = (int)EffectType.EFFECTTYPE_NUMMAX;

    /// <summary>
    /// The getter reads playerStatus; the setter forwards to the base class only.
    /// </summary>
    public override int ReincarnationCount { get { return this.playerStatus.reincarnationCount; } set { base.ReincarnationCount = value; } }

    /// <summary>
    /// Indexed by EffectType: the effect object on screen and whether one waits to be shown.
    /// AddEffectStock sets the flag and UpdateBuildEffectTask consumes it.
    /// </summary>
    private GameObject[] playingEffObj = new GameObject[EFFECTTYPE_NUMMAX];
    private bool[] isEffectStock = new bool[EFFECTTYPE_NUMMAX];

    /// <summary> レベルエフェクトビルドストップフラグ </summary>
    private bool isLvEffectBuildStop = false;

    /// <summary>
    /// While true, a queued level-up effect stays queued rather than being dropped;
    /// UpdateBuildEffectTask skips only that type.
    /// </summary>
    public bool IsLvEffectBuildStop
    {
        get
        {
            return this.isLvEffectBuildStop;
        }

        set
        {
            this.isLvEffectBuildStop = value;
        }
    }

    // カメラマン中か.
    bool m_is_camera_man = false;
    /// <summary>
    /// Setting true hides the model, shadow and pet; setting false shows them again.
    /// </summary>
    public bool is_camera_man {
        get { return m_is_camera_man; }
        set {
            m_is_camera_man = value;
            viewModelTrans.gameObject.SetActive(!value);
            shadowObj.SetActive(!value);
            if (PetCtrl != null) {
                PetCtrl.IsVisible = !value;
            }
        }
    }

    // スクリーンショット中か.
    bool m_is_taking_screenshot = false;
    public bool is_taking_screenshot
    {
        get { return this.m_is_taking_screenshot; }
        set
        {
            this.m_is_taking_screenshot = value;
        }
    }
    /// <summary>
    /// Null means the default radius 10000; sqr_xxxx_recieve_radius returns its square, e.g. 1e8
    /// for the default or 25 for a radius of 5.
    /// </summary>
    public float? xxxx_recieve_radius = null;
    /// <summary>
    /// Flips to true once Update has run the deferred initialization; all later frames skip that
    /// block.
    /// </summary>
    private bool b_init = false;
    public float sqr_xxxx_recieve_radius
    {
        get
        {
            float? x = xxxx_recieve_radius;
            return Mathf.Pow(x ?? 10000f, 2);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // isCancelStart stays set until Update clears it right before calling StartSequential_FPC.
        isCancelStart = true;

        this.isOwnPC = true;

        this.condition_manager = new PlayerConditionManager();

        // The constant's first value is parsed with the invariant culture so a decimal point reads
        // the same on any device locale; a missing constant leaves the rate at 1.0.
        ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find("CoolTimeAdjustRate");
        if (ele != null) {
            COOLTIME_ADJUST_RATE = float.Parse(ele.value[0], CultureInfo.InvariantCulture);
        }

        this.autoGuideController = gameObject.AddComponent<AutoGuidePlayerController>();
    }

    /// <summary>
    /// プレイヤー初期化
    /// </summary>
    private void SequentialAwake()
    {
        // Called once from Update before SequentialStart: publishes the instance, creates a fresh
        // status and applies the saved control style.
        inst = this;

        this.playerStatus = new PlayerStatus();

        // A missing preference reads as style 0; only SUPPORT turns on auto-adjust and the target
        // camera.
        OptionControlSettingWindow.BattleStyleNum battleStyleNum = (OptionControlSettingWindow.BattleStyleNum)PlayerPrefs.GetInt("OptionControlStyle", 0);

        this.SetControlSetting(battleStyleNum == OptionControlSettingWindow.BattleStyleNum.SUPPORT);

        // Puts the audio listener on the player so positional sounds are heard from here.
        SceneManager.soundManager.audioListenerTransform = this.transform;
    }
    private void SequentialStart()
    {
        playerCamera = GetComponent<PlayerCamera>();
        this.charCtrl = GetComponent<CharacterController>();
        // A 90 degree slope limit lets the character controller climb any slope.
        charCtrl.slopeLimit = 90;
        fieldPlayer = gameObject.AddComponent<FieldPlayer>();
        this.fieldPlayer.Init(this);
        this.ava = AvatarDisplay.CreateNull();
        // Starts with an empty avatar model until real avatar data arrives.
        SetAvatar(avatargen.GetNullAvatarModel(), this.ava);
        netManager = SceneManager.netManager;
        fldPlManager = SceneManager.fieldPlayerManager;
        effManager = SceneManager.effectManager;

        portalManager = SceneManager.portalManager;
        // Default attack is skill item 1; items 2, 3 and 4 fill the three button slots below until
        // server data replaces them.
        int id = 1;
        SkillItemElement skillItem = gr.skillItemData.find(id);
        this.defAttackSkill = new SkillInstance();
        this.defAttackSkill.Init(skillItem, 0, 0);

        SkillItemElement stepSkillItem = gr.skillItemData.FindByTriggerType(SkillItemElement.SkillTrigger.step);
        if ( stepSkillItem != null )
        {
            this.defStepSkill = new SkillInstance();
            this.defStepSkill.Init(stepSkillItem, 0, 0);
        }

        SkillItemElement jumpSkillItem = gr.skillItemData.FindByTriggerType(SkillItemElement.SkillTrigger.jump);
        if (jumpSkillItem != null)
        {
            this.defJumpSkill = new SkillInstance();
            this.defJumpSkill.Init(jumpSkillItem, 0, 0);
        }

        // The array length fixes the slot count for every later SetSkillItem and SetSkillElement
        // call.
        int[] skillIds = new int[] { 2, 3, 4 };
        int SKILLNUM = skillIds.Length;
        this.skillButtonSkills = new SkillInstance[SKILLNUM];
        this.skillButtonSkillItems = new SkillItemElement[SKILLNUM];
        for (int i = 0; i < SKILLNUM; i++)
        {
            SkillItemElement skillItemEle = gr.skillItemData.find(skillIds[i]);
            SkillInstance skillInstance = new SkillInstance();
            skillInstance.Init(skillItemEle, 0, 0);
            this.skillButtonSkills[i] = skillInstance;
            this.skillButtonSkillItems[i] = skillItemEle;
        }
        // Resets the sequence log and send bookkeeping so the first position check sends at once
        // and no portal contact is remembered.
        this.skillChainLog.Clear();
        this.m_sent_time = Time.time - 0.5f;
        this.m_sent_pos = new Vector3(0, -30000.0f, 0);
        this.isPrePortalHit = false;   // 前の状態.

        this.InitSkillBoost();
    }

    /// <summary>スキルブースト情報の初期化</summary>
    private void InitSkillBoost()
    {
        // The info object is created once and reused when ResetSkillBoostInfo runs this again.
        if (this.skillBoostInfo == null)
        {
            this.skillBoostInfo = new SkillBoost.SkillBoostInfo();
        }

        this.skillBoostInfo.ResetSkillBoostInfo();

        // Entering the boost state adds the boost_start status icon; entering cool time removes
        // it.
        this.skillBoostInfo.changeBoostStateAction += this.StartSkillBoost;
        this.skillBoostInfo.changeCoolTimeStateAction += this.EndSkillBoost;
    }

    /// <summary>スキルブーストのイベントを増やす</summary>
    public event System.Action ChangeSkillBoostBoostState
    {
        add
        {
            // Handlers attach straight to skillBoostInfo, which exists only after InitSkillBoost
            // ran inside the deferred init, so subscribers must wait for that.
            this.skillBoostInfo.changeBoostStateAction += value;
        }

        remove
        {
            this.skillBoostInfo.changeBoostStateAction -= value;
        }
    }

    /// <summary>スキルブーストのクールタイム状態変更</summary>
    public event System.Action ChangeSkillBoostCoolTimeState
    {
        add
        {
            this.skillBoostInfo.changeCoolTimeStateAction += value;
        }

        remove
        {
            this.skillBoostInfo.changeCoolTimeStateAction -= value;
        }
    }

    /// <summary>スキルブーストの状態変更</summary>
    public event System.Action ChangeSkillBoostNoneState
    {
        add
        {
            this.skillBoostInfo.changeNoneStateAction += value;
        }

        remove
        {
            this.skillBoostInfo.changeNoneStateAction -= value;
        }
    }

    /// <summary>スキルブーストの状態取得</summary>
    public SKILLBOOST_STATE skillBoostState
    {
        get
        {
            return this.skillBoostInfo.state;
        }
    }

    /// <summary>スキルブースト情報のセット</summary>
    public void SetSkillBoostInfo(SkillBoostInfoResponsePacket info)
    {
        this.skillBoostInfo.SetSkillBoostInfo(info);
    }

    /// <summary>引数のスキルがスキルブーストで参照しているものならエフェクトの設定を行う</summary>
    public bool CheckSkillBoostBuff(System.Action<BuffExElement> dst, int skillNo, BuffExElement.BuffExEffectType checkBuffType)
    {
        // Requires both an active boost and the info reporting the buff; dst receives the buff
        // only through the info object.
        if (this.isSkillBoost && this.skillBoostInfo.CheckBuffEnable(dst, skillNo, checkBuffType) == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>引数のスキルがスキルブーストで参照しているものなら複数のバフを取得する</summary>
    public bool CheckSkillBoostBuff(System.Action<List<BuffExElement>> dst, int skillNo, params BuffExElement.BuffExEffectType[] checkBuffType)
    {
        // Multi-buff variant: same active-boost requirement, with the matching buffs passed to dst
        // as a list.
        return this.isSkillBoost && this.skillBoostInfo.CheckBuffEnable(dst, skillNo, checkBuffType);
    }

    /// <summary>スキルブーストの対象スキルか確認する</summary>
    public bool CheckSkillBoostTargetSkill(int checkSkillID)
    {
        // Unlike the buff checks, this does not require the boost to be active.
        return this.skillBoostInfo.CheckSkillBoostTarget(checkSkillID);
    }

    public float GetCacheUpdateTime()
    {
        return this.skillBoostInfo.GetStartTime();
    }

    public float GetBoostStartTime()
    {
        return this.skillBoostInfo.GetBoostStartTime();
    }

    public float GetCoolStartTime()
    {
        return this.skillBoostInfo.GetCoolStartTime();
    }

    public float GetBoostLimitTime()
    {
        return this.skillBoostInfo.GetBoostLimitTime();
    }

    public float GetBoostLimitTimeRatio()
    {
        return this.skillBoostInfo.GetBoostLimitRatio();
    }

    public float GetCoolLimitTime()
    {
        return this.skillBoostInfo.GetCoolLimitTime();
    }

    public float GetCoolLimitTimeRatio()
    {
        return this.skillBoostInfo.GetCoolLimitTimeRatio();
    }

    public float GetCoolEndTime()
    {
        return this.skillBoostInfo.GetCoolEndTime();
    }

    /// <summary> スキルブースト情報をロードしてデータをセットする </summary>
    public IEnumerator LoadSkillBoostList()
    {
        // Waits for the load, then tells the shortcut bar if a boost is already running.
        yield return this.LoadSkillBoost(() => { });

        if (this.isSkillBoost == true)
        {
            ShortCutManager.m_inst.InformSkillBoost(true);
        }
    }

    /// <summary>スキルブーストのリストを読みこんでデータを補正する</summary>
    public IEnumerator LoadSkillBoost(System.Action dst)
    {
        // On servers matched by IsWvWServer no list is requested; dst still runs, so callers
        // continue either way.
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            // 多国籍サーバ以外はスキルブーストを使用する
            dst.Invoke();
            yield break;
        }

        // The response is applied to skillBoostInfo before dst runs, so dst sees the updated
        // state.
        yield return SkillBoost.SkillBoostExec.TransfergetSkillBoostInfoList(
           (SkillBoostInfoResponsePacket res) =>
            {
                this.skillBoostInfo.SetSkillBoostInfo(res);
            });

        dst.Invoke();
    }

    /// <summary>スキルブースト情報のリセット</summary>
    public void ResetSkillBoostInfo()
    {
        // An active boost is ended first so its status icon is removed before the info is reset
        // and rewired.
        if (this.isSkillBoost == true)
        {
            this.EndSkillBoost();
        }

        this.InitSkillBoost();
    }

    /// <summary>キャッシュ以外のスキルブーストの更新処理</summary>
    private void UpdateSkillBoostList()
    {
        // Runs every frame from Update and may fire the state-change actions wired in
        // InitSkillBoost.
        this.skillBoostInfo.update();
    }

    /// <summary>スキルブースト開始時処理</summary>
    private void StartSkillBoost()
    {
        // スキルブースト中のエフェクトを追加する
        GameSystem.inst.statusEffectData.Add("boost_start", 999, false);
    }

    /// <summary>スキルブースト終了時処理</summary>
    private void EndSkillBoost()
    {
        // スキルブースト中のエフェクトを削除する
        GameSystem.inst.statusEffectData.Delete("boost_start", 999);
    }

    /// <summary>スキルブースト有効中か取得する</summary>
    public bool isSkillBoost
    {
        get
        {
            return this.skillBoostInfo.isSkillBoost;
        }
    }

    public SkillInstance DefaultAttackSkill {
        get {
            return this.defAttackSkill;
        }
    }

    public SkillInstance DefaultStepSkill {
        get {
            return this.defStepSkill;
        }
    }

    public SkillInstance DefaultJumpSkill {
        get {
            return this.defJumpSkill;
        }
    }

    /// <summary> スキルアイテム設定(キャラクタステータス用) </summary>
    public void SetSkillItem(int attack, int[] sikills)
    {
        // A negative attack number keeps the current default attack. Slots past the end of sikills
        // become null; extra ids are ignored. Example: three slots and sikills {5, 7} give items 5
        // and 7 in slots 0 and 1 and null in slot 2.
        if (attack >= 0)
        {
            this.defAttackSkill = new SkillInstance(gr.skillItemData.find(attack));
        }
        for (int i = 0; i < this.skillButtonSkills.Length; ++i)
        {
            SkillItemElement element = i < sikills.Length ? gr.skillItemData.find(sikills[i]) : null;
            this.skillButtonSkills[i] = i < sikills.Length ? new SkillInstance(element) : null;
            this.skillButtonSkillItems[i] = element;
        }
    }

    /// <summary> スキルアイテム設定(通常用) </summary>
    public void SetSkillItem(SkillItemElement attack, SkillItemElement[] sikills)
    {
        // Unlike the id overload, the attack is always replaced.
        this.defAttackSkill = new SkillInstance(attack);
        for (int i = 0; i < this.skillButtonSkills.Length; ++i)
        {
            this.skillButtonSkills[i] = i < sikills.Length ? new SkillInstance(sikills[i]) : null;
            this.skillButtonSkillItems[i] = i < sikills.Length ? sikills[i] : null;
        }
    }

    /// <summary> スキルアイテム設定(入力用) </summary>
    public void SetSkillItem(int i, SkillItemElement data)
    {
        // Sets one slot; a null item clears both arrays at that index.
        this.skillButtonSkills[i] = (data != null) ? new SkillInstance(data) : null;      // 初期化
        this.skillButtonSkillItems[i] = data;      // 初期化
    }

    /// <summary> スキル設定 </summary>
    public void SetSkillElement(int attack, int[] sikills)
    {
        // Looks up skills rather than skill items, so the item array is cleared for every slot.
        if (attack >= 0)
        {
            this.defAttackSkill = new SkillInstance(gr.skillData.find(attack));
        }
        for (int i = 0; i < this.skillButtonSkills.Length; ++i)
        {
            this.skillButtonSkills[i] = i < sikills.Length ? new SkillInstance(gr.skillData.find(sikills[i])) : null;
            this.skillButtonSkillItems[i] = null;
        }
    }

    /// <summary> デフォルトスキルを設定する(入力用) </summary>
    public void SetDefaultSkill(int wepCateNo, int dualType, int left_weapon_type)
    {
        // The weapon category and dual type pick the category entry whose default skill item
        // becomes the attack; the effects for that default skill are loaded at the same time.
        int itemNo = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(wepCateNo, dualType).defaultSkillItemNo;
        this.defAttackSkill = new SkillInstance(gr.skillItemData.find(itemNo), wepCateNo, left_weapon_type);
        EffectManager.inst.LoadEffectsByWepCateDefSkill(wepCateNo, dualType, left_weapon_type);
    }

    public SkillInstance LastSkillInstance { get
    {
            // Returns the first entry, the skill that opened the current attack sequence, or null
            // when none is logged.
            if (skillChainLog.Count > 0) {
                return skillChainLog[0];
            }
            return null;
        }
    }

    /// <summary>
    /// Returns a copy of the first matching entry, or null when none matches; callers pass it
    /// straight into charge and cool-time math.
    /// </summary>
    public System.Nullable<SkillAdjustStatus> GetSkillAdjustStatus(int skill_item_no)
    {
        for ( int i = 0; i < this.skillAdjustStatusS.Length; ++i )
        {
            if( this.skillAdjustStatusS[i].skillitem_no != skill_item_no )
            {
                continue;
            }

            return this.skillAdjustStatusS[i];
        }

        return null;
    }

    public void AddEffectStock(EffectType in_effType)
    {
        // A request is dropped while that effect is still shown or already queued, so repeated
        // triggers in one burst give one effect.
        if (playingEffObj[(int)in_effType] != null || isEffectStock[(int)in_effType] == true )
            return;

        isEffectStock[(int)in_effType] = true;

    }

    void UpdateBuildEffectTask()
    {
        // Runs each frame from Update. For each queued type whose earlier effect is gone, starts
        // it and clears the flag.
        for (int i = 0; i < EFFECTTYPE_NUMMAX; i++)
        {
            if (i == (int)EffectType.LvUp)
            {
                if (this.isLvEffectBuildStop == true)
                {
                    continue;
                }
            }

            if (isEffectStock[i] == true && playingEffObj[i] == null)
            { 
                switch (i)
                {
                    case (int)EffectType.LvUp:
                        // Level-up also raises the menu icon once per player, remembered in
                        // PlayerPrefs, and hands the new level to the movie system.
                        StartLvup();
                        // レベルアップアイコンを表示済みか判断する
                        string LEVEL_PREFS_KEY = "ShowLevelUpIcon_" + this.fieldPlayer.playerNo;
                        if (!PlayerPrefs.HasKey(LEVEL_PREFS_KEY))
                        {
                            PlayerPrefs.SetInt(LEVEL_PREFS_KEY, 1);
                            MenuIconExec.AddIcon( MenuIconDatas.IconKind.LevelUp );
                        }

                        //------------------------------------------------------
                        // TUTORIAL_MOVIE_LV条件達成なら、「チュートリアル動画」アイコンを消す。
                        // チュートリアル動画を見せる下限のプレイヤーレベル
                        ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("TutorialMovieLv");
                        if (constEle != null)
                        {
                            // Example: with TutorialMovieLv 10, reaching level 10 or above removes
                            // the tutorial video icon if it exists.
                            Int32 minLv = int.Parse(constEle.value[0]);
                            if (playerStatus.level >= minLv)
                            {
                                if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.TutorialVideo) == true)
                                {
                                    MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.TutorialVideo);
                                }
                            }
                        }
                        //------------------------------------------------------

                        AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.LevelUp, playerStatus.level);
                        break;
                    case (int)EffectType.Achieve:
                        StartAchieveEff();
                        break;
                    case (int)EffectType.RareDrop:
                        StartRareDropEff();
                        break;
                    case (int)EffectType.DigialCurrency:
                        StartDigialCurrencyDropEffect();
                        break;


                }
                // Cleared even when StartEffect found no object, so a missing effect is not
                // retried.
                isEffectStock[i] = false;
            }

        }
    }

    void StartLvup()
    {
        // The level-up effect lives 4 seconds; UpdateLvupEffect keeps it facing the camera
        // meanwhile.
        StartEffect(EffectType.LvUp, EffectManager.GetLevelupObject(), 4.0f);
		UISoundManager.PlaySound (UISoundManager.SoundType.LevelUp);
	}
	void UpdateLvupEffect()
    {
        GameObject lvUpEffect = playingEffObj[(int)EffectType.LvUp];
        if (lvUpEffect != null)
        {
            // Setting forward to the reverse camera forward makes the effect face the viewer.
            Vector3 viewvec = -Camera.main.transform.forward;
            lvUpEffect.transform.forward = viewvec;
        }
    }

    void StartAchieveEff()
    {
        // The bookmark coroutine starts only when the effect object existed.
        if (StartEffect(EffectType.Achieve, EffectManager.GetAchieveEffect(), 4.0f))
        {
            StartCoroutine(AchievementManager.m_inst.AchieveBookMarkCreate(3.5f));
        }
    }

    void StartRareDropEff()
    {
        // Rare drop and digital currency effects last 2 seconds and share the rare item sound.
        StartEffect(EffectType.RareDrop, EffectManager.GetRareDrop(), 2.0f);
        UISoundManager.PlaySound(UISoundManager.SoundType.RareItem);
    }

    void StartDigialCurrencyDropEffect()
    {
        StartEffect(EffectType.DigialCurrency, EffectManager.GetDigialCurrencyCoinDrop(), 2.0f);
        UISoundManager.PlaySound(UISoundManager.SoundType.RareItem);
    }


    bool StartEffect(EffectType type, GameObject effectObject, float durationTime_s)
    {
        // Parents the effect to the player and schedules its destruction; once destroyed, the slot
        // compares equal to null and the type can be queued again. A null object returns false.
        playingEffObj[(int)type] = effectObject;

        if (playingEffObj[(int)type] == null)
            return false;

        // Read before reparenting and written back after, so the effect keeps its own offset
        // relative to the player instead of a converted world position.
        Vector3 offsetPos = playingEffObj[(int)type].transform.localPosition;
        playingEffObj[(int)type].transform.parent = this.gameObject.transform;
        playingEffObj[(int)type].transform.localPosition = offsetPos;

        UnityEngine.Object.Destroy(playingEffObj[(int)type], durationTime_s);
        return true;
    }


    public override void SetWalkBaseSpeed(float value) {
        base.SetWalkBaseSpeed(value);
    }

    public override void SetRunBaseSpeed(float value) {
        base.SetRunBaseSpeed(value);
    }

    /// <summary> いずれは全BonusCtrl処理がらみを廻す </summary>
    void Update()
    {
        // Deferred init: nothing runs until the third init stage is allowed and shaders are
        // loaded; then SequentialAwake, SequentialStart and the base start routine run once and
        // the scene init state advances.
        if ( this.b_init == false )
        {
            if ( GameSystemBase.isEnableInit(GameSystemBase.sceneInitState.Initializing_3rd) )
            {
                if (GameSystemBase.shaderLoadFinished == false)
                {
                    int tmp_count_generated = avatargen.countGenerated;
                    return;
                }
                SequentialAwake();
                SequentialStart();

                this.isCancelStart = false;
                this.StartSequential_FPC();
                this.b_init = true;
                GameSystemBase.ProgInitSceneState();
            }
            return;
        }

        // With no main camera there is nothing to aim by, so the frame is skipped.
        if (Camera.main == null)
        {
            return;
        }

        // While mounted, BoardingUpdate replaces input, common-task and effect processing for the
        // frame.
        if (jlb && (boardingWeapon)) {
            BoardingUpdate();
            return;
        }

        TouchButtonManager.ButtonRefresh();

        moveFloor.Update();
        this.UpdateSkillBoostList();    // スキルブーストの更新処理
        // Input is read only while alive and play is allowed; the emotion resend, common tasks and
        // effect updates below still run either way.
        if (!isDead && SceneManager.invalidGamePlay == false)
        {
            // Per-frame input summary filled by the button loop and consumed by the action chain;
            // touchSkill is the one skill to start or reserve, and a later button overwrites an
            // earlier one.
            bool isJumpButton = false;
            bool isRollButton = false;
            SkillInstance touchSkill = null;
            float touchTime = 0f;
            EmotionElement inputEmotionEle = null;
            bool anyButton = false;

            float inputH = 0f, inputV = 0f;

            int chargeLv = 0;
            float touchDuration = 0;

            // ショートカット登録済のジョブ用ボタン.
            if (!UIManager.inst.isShortcutRegist)
            {
                // スキルの押下入力処理
                Vector2 stickInput = TouchButtonManager.GetAnalogData();
                inputH = stickInput.x;
                inputV = stickInput.y;

                for (int i = 0; i < this.shortcutButtonS.Length; i++)
                {
                    UGUI.SkillTouchButtonController shortCutButton = this.shortcutButtonS[i];
                    ShortcutKind kind = shortCutButton.kind;
                    bool isSentResponsEmotion = false;

                    // Slot 3 doubles as the pad talk key: with the right trigger held and no
                    // emotion, sheath motion, screenshot, UI selection or mount, a talkable NPC in
                    // front takes priority and the slot's normal handling is skipped.
                    if (i == 3 && PadInput.GetButton(PadInput.Axes.RightTriger) && 
                        !isEmotioning && !isSheathMotion && !m_is_taking_screenshot && 
                        !UGUI.CanvasManager.instance.eventSystem.currentSelectedGameObject && !jlb) {

                        NPCController npc = this.GetTalkNPC();
                        if (npc != null) {
                            // Talking stops a running auto guide with its conversation message.
                            if (autoGuideController.IsRunning) {
                                inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.Auto_Guide_Conversation));
                            }
                            this.DoIdling();
                            npc.ExecNPCTap();
                            
                            isSentResponsEmotion = true;
                            continue;
                        }
                    }

                    switch (kind)
                    {
                        case ShortcutKind.Jump:
                            if ( TouchButtonManager.On((TouchButtonManager.ButtonType)(1 + i)) && !shortCutButton.notUseButton)
                            {
                                isJumpButton = true;
                                anyButton = true;
                            }
                            break;
                        case ShortcutKind.Step:
                            // The step button's cool-time display is refreshed every frame from
                            // the step timers.
                            shortCutButton.SetCoolTime(stepCoolStartTime, stepCoolStartTime + stepCoolTime, false);

                            if ( TouchButtonManager.On((TouchButtonManager.ButtonType)(1 + i)) && !shortCutButton.notUseButton)
                            {
                                isRollButton = true;
                                // Pressing step during an attack reserves the step; a press
                                // outside an attack clears any reservation and rolls directly.
                                this.reservedStep = this.skillContoroler.isAttacking();
                                anyButton = true;
                            }

                            break;
                        case ShortcutKind.SkillBoost:
                            // Boost starts only from the NONE state; the main UI is hidden while
                            // the request runs and shown again in its callback whatever the
                            // outcome.
                            if (this.skillBoostInfo.state == SKILLBOOST_STATE.NONE && TouchButtonManager.On((TouchButtonManager.ButtonType)(1 + i)) && !shortCutButton.notUseButton)
                            {
                                UIManager.MainUIVisible = false;

                                StartCoroutine(SkillBoost.SkillBoostExec.UseSkillBoostExec((bool isok) =>
                                    {
                                        UIManager.MainUIVisible = true;
                                    }, null, true));
                            }

                            break;
                        case ShortcutKind.Attack:
                            // Attack fires while held on the ground or on a fresh press even in
                            // the air; the default attack is chosen only while the button reports
                            // pressing and no emotion plays.
                            if ((TouchButtonManager.Press((TouchButtonManager.ButtonType)(1 + i)) && this.isJumping == false) ||
                                TouchButtonManager.On((TouchButtonManager.ButtonType)(1 + i)))
                            {
                                if ( shortCutButton.notUseButton == false)
                                {
                                    if (shortCutButton.isPressing == true && this.isEmotioning == false)
                                    {
                                        touchSkill = this.defAttackSkill;
                                    }

                                    if (TouchButtonManager.On((TouchButtonManager.ButtonType)(1 + i)))
                                    {
                                        anyButton = true;
                                    }
                                }
                            }
                            // Releasing attack cancels repeat and chain reservations, so the
                            // button must stay down to keep a combo going.
                            if (TouchButtonManager.Off((TouchButtonManager.ButtonType)(1 + i)))
                            {
                                reservedContinuous = false;
                                reservedChain = false;
                            }
                            break;
                        case ShortcutKind.Skill:
                            if (shortCutButton.skillInstance != null)
                            {
                                // Skills fire on release so the held time can raise the charge
                                // level; a cancelled, unavailable or disabled press does nothing.
                                // Cool-time display updates for every skill button either way.
                                if (TouchButtonManager.Off((TouchButtonManager.ButtonType)(1 + i)) == true && !shortCutButton.pressCancel && shortCutButton.IsUnavailable == false && !shortCutButton.notUseButton)
                                {
                                    touchSkill = shortCutButton.skillInstance;
                                    touchTime = shortCutButton.TouchedTime;
                                    anyButton = true;
                                }
                                SkillInstance s = shortCutButton.skillInstance;
                                shortCutButton.SetSkillCoolTime(s.CoolStartTime, s.CoolEndTime);
                            }
                            break;
                        case ShortcutKind.Emotion:
                            if (TouchButtonManager.Off((TouchButtonManager.ButtonType)(1 + i)) == true && !shortCutButton.pressCancel)
                            {
                                ConstElement screenShotEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("ScreenshotEmotionNo");
                                // The emotion numbered by the ScreenshotEmotionNo constant takes a
                                // screenshot instead; others start only when none plays, and a
                                // release during an emotion counts as a button that ends it.
                                if (screenShotEle != null && shortCutButton.emotionElement.emotion_no == int.Parse(screenShotEle.value[0]))
                                {
                                    if (isSentResponsEmotion == false)
                                        CommonApi.StartScreenshot(() => { });
                                }
                                else if (!isEmotioning)
                                {
                                    inputEmotionEle = shortCutButton.emotionElement;
                                }
                                else
                                {
                                    anyButton = true;
                                }
                            }
                            break;
                    }
                }

                // With no manual skill this frame and no chain reserved, the guide's simulated
                // skill is used: step and jump triggers act as those buttons, anything else
                // becomes touchSkill.
                if (autoGuideController.IsRunning && touchSkill == null && autoGuideController.SimulateInputSkill != null) {
                    
                    if (!reservedChain) {
                        if (autoGuideController.SimulateInputSkill.skillitem.trigger == (byte)SkillItemElement.SkillTrigger.step) {
                            isRollButton = true;

                        } else if (autoGuideController.SimulateInputSkill.skillitem.trigger == (byte)SkillItemElement.SkillTrigger.jump) {
                            isJumpButton = true;


                        } else {
                            FieldPlayerController targetFpc = autoGuideController.SimulateInputSkillTarget;
                            // The camera locks onto the guide's target only when it is a mob not
                            // already targeted; otherwise any existing target is released.
                            if (targetFpc != null && TargetCameraWork.target != targetFpc && targetFpc.IsMob) {
                                TargetCameraWork.SetTarget(targetFpc);
                            } else {
                                if (TargetCameraWork.target != null) {
                                    TargetCameraWork.TargetInit();
                                }
                            }

                            touchSkill = autoGuideController.SimulateInputSkill;
                            // When the skill is ready and no attack runs, the player faces the
                            // guide direction, or the target if there is none, with height
                            // flattened so the turn stays level.
                            if (touchSkill != null && touchSkill.IsReadyInput && !skillContoroler.isAttacking()) {
                                if (autoGuideController.SimulateInputDirection.magnitude > 0.0f) {
                                    Vector3 lookTarget = (transform.position + autoGuideController.SimulateInputDirection);
                                    lookTarget.y = transform.position.y;
                                    transform.LookAt(lookTarget);
                                } else if (targetFpc != null) {
                                    Vector3 lookTarget = targetFpc.transform.position;
                                    lookTarget.y = transform.position.y;
                                    transform.LookAt(lookTarget);
                                }
                            }
                        }
                    }
                }

                // Charge uses the shorter of hold time and time since cool time ended, so holding
                // during cool time does not count. Example: held 2.0 s but cooled 0.5 s ago gives
                // 0.5 s. The attack button leaves touchTime at 0.
                if (touchSkill != null && touchSkill.IsReadyInput) {
                    System.Nullable<SkillAdjustStatus> adjustStatus = GetSkillAdjustStatus(touchSkill.skillitem.skill_item_no);

                    touchDuration = Math.Min(touchTime, Time.time - touchSkill.CoolEndTime);

                    chargeLv = touchSkill.GetChargeLv(touchDuration, adjustStatus);

                    ShortCutManager.m_inst.SkillCoolingAdd(touchSkill);

                    // During an attack input only reserves: in Appears or DelayAfterCast, pressing
                    // the last started skill again sets reservedContinuous if the running skill's
                    // derivation_type is 1, while a different skill becomes the chained skill with
                    // its charge level.
                    if (this.skillContoroler.isAttacking()) {
                        if (this.skillContoroler.CheckSkillState(SkillState.Appears) || this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast)) {
                            // 連発判定.
                            if (this.skillChainLog[this.skillChainLogCnt - 1] == touchSkill) {
                                // 連続判定がtrue
                                if (this.skillContoroler.UsingSkillElement != null &&
                                    this.skillContoroler.UsingSkillElement.derivation_type == 1) {
                                    this.reservedContinuous = true;
                                }
                            } else {
                                this.reservedChainSkill = touchSkill;
                                this.reservedChain = true;
                                reservedChainChargeLv = chargeLv;
                            }
                        }
                    } else {
                        // Outside an attack, a skill whose element for this charge level needs a
                        // coordinate waits for a ground tap instead of starting.
                        if (touchSkill.GetSkill(chargeLv, this.actionState) != null && touchSkill.GetSkill(chargeLv, this.actionState).coordinate_selecting) {
                            this.reservedChainSkill = touchSkill;
                            this.reservedTargeting = true;
                            reservedChainChargeLv = chargeLv;
                        }
                    }
                }

                // Once no attack runs, stale repeat and chain reservations are dropped.
                if (this.skillContoroler.isAttacking() == false) {
                    reservedContinuous = false;
                    reservedChain = false;
                }
            }

            Vector3 inputDirection = GetInputDirection(inputH, inputV);

            // Stick input above 0.1 pauses the guide; otherwise the guide's simulated direction
            // moves the player.
            if (autoGuideController.IsRunning) {
                if (inputDirection.magnitude > 0.1f) {
                    autoGuideController.PauseAndRestart(-1.0f);
                }
                else
                {
                    inputDirection = autoGuideController.SimulateInputDirection;
                }
            }

            // If getGroundPos returns a point straight below, a height gap within
            // groundNearThreshold counts as near ground; otherwise a separate grounding test
            // decides. This lets reserved actions fire on small steps where the controller reports
            // airborne.
            this.isGroundedNear = false;
            Vector3 groundPos;
            getGroundPos(out groundPos);
            if (groundPos.x == this.transform.position.x && groundPos.z == this.transform.position.z)
            {
                if (Mathf.Abs(this.transform.position.y - groundPos.y) <= this.groundNearThreshold)
                {
                    this.isGroundedNear = true;
                }
            }
            else
            {
                this.isGroundedNear = CommonUtilBase.IsGrounded(this.transform.position, this.groundNearThreshold);
            }

            // isActionPossible: no other action, no emotion or a breakable one, and not reviving.
            // isReservedSkillExecutable: not jumping and on or near ground. isNotAction: the
            // condition manager allows action and not reviving.
            bool isActionPossible = !isAnyAction() && ((!isEmotioning) || isEmotionBreakUsable) && !isRreviving;

            bool isReservedSkillExecutable = !isJumping && (this.charCtrl.isGrounded || this.isGroundedNear);

            bool isNotAction = !this.condition_manager.IsNotAction() && !this.isRreviving;

            // Read before the chain so the derivation branches see the skill that was running at
            // the start of this frame.
            SkillElement tSkillElement = this.skillContoroler.UsingSkillElement;

            // 操作禁止中は何もしない
            if (SceneManager.invalidGamePlay == true)
            {
            }
            // ステップ予約優先.
            else if (isNotAction && reservedStep && isReservedSkillExecutable && Time.time > this.stepCoolStartTime + stepCoolTime && this.skillContoroler.isAttacking() && this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast))
            {
                // A reserved step cancels the running skill in DelayAfterCast once step cool time
                // has passed; with no stick input the roll goes backward, from input (0, -1).
                this.reservedTargeting = false;
                this.reservedStep = false;
                this.skillContoroler.StopSkill();
                StartRolling(inputDirection.magnitude > 0.1 ? inputDirection : GetInputDirection(0.0f, -1.0f));
                SheatheCancel();
            }
            else if (reservedStep && !this.skillContoroler.isAttacking())
            {
                // A reservation left after the attack ended is discarded rather than turned into a
                // roll.
                reservedStep = false;
            }
            // 選択予約.
            else if (isNotAction && reservedTargeting && !this.skillContoroler.isAttacking())
            {
                // Checked each frame until a ground point is picked; meanwhile updateCommonTask
                // keeps the player idling. The picked point and reserved charge level start the
                // skill.
                bool tgtPosSelected = false;
                Vector3 selectedPosition = Vector3.zero;

                TargetingLandByTouch(ref tgtPosSelected, ref selectedPosition);

                if (tgtPosSelected)
                {
                    this.StartSkill(reservedChainSkill, reservedChainChargeLv, null, selectedPosition, tgtPosSelected, Vector3.zero,
                        (Vector3 pos) =>
                        {
                            this.SendPosToNetwork(pos);
                        });
                    this.reservedTargeting = false;
                    reservedChainChargeLv = 0;
                }
            }
            // 反撃スキル.
            else if (isNotAction && reservedCounterSkill)
            {
                // Starts the running skill's derivation_skill_id, using the last logged instance
                // for cool-time bookkeeping.
                this.StartSkill(this.skillChainLog[this.skillChainLogCnt - 1], 0, tSkillElement.derivation_skill_id);
                reservedCounterSkill = false;
                SheatheCancel();
            }
            else if (isNotAction && this.skillContoroler.isAttacking() && this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast) && tSkillElement.derivation_type == 2)
            {
                // derivation_type 2 chains into its derivation on reaching DelayAfterCast without
                // any input.
                this.StartSkill(this.skillChainLog[this.skillChainLogCnt - 1], 0, tSkillElement.derivation_skill_id);
                SheatheCancel();
            }
            // 連発.
            else if (isNotAction && this.skillContoroler.isAttacking() && this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast) && this.reservedContinuous)
            {
                // A repeat press reserved during a derivation_type 1 skill continues into its
                // derivation here.
                this.StartSkill(this.skillChainLog[this.skillChainLogCnt - 1], 0, tSkillElement.derivation_skill_id);
                this.reservedContinuous = false;
                SheatheCancel();
            }
            // チェイン.
            else if (isNotAction && this.skillContoroler.isAttacking() && this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast) && this.reservedChain)
            {
                // The chained skill starts with the charge level captured when it was reserved.
                this.StartSkill(this.reservedChainSkill, this.reservedChainChargeLv, null);
                this.reservedChain = false;
                reservedChainChargeLv = 0;
                SheatheCancel();
            }
            //スキルと移動以外のに割り込みで入れるスキル.
            else if(isNotAction && isActionPossible && this.interupt_skillS.Count > 0)
            {
                // Removed before starting, so the queued interrupt skill is tried once even if
                // StartSkill refuses it.
                SkillElement tSkillElment = this.interupt_skillS[0];
                this.interupt_skillS.RemoveAt(0);
                StartSkill(new SkillInstance(tSkillElment), 0, null);
                SheatheCancel();
            }
            // スキル発動.
            else if (isNotAction && isActionPossible && touchSkill != null && touchSkill.IsReadyInput)
            {
                // Only reached when no reservation branch above applied this frame.
                StartSkill(touchSkill, chargeLv, null);
                SheatheCancel();
            }
            // ジャンプ処理.
            else if (isNotAction && isActionPossible && isJumpButton && isJumping == false &&
                (isReservedSkillExecutable || CommonUtilBase.testFooting(this.charCtrl.transform.position) == true))
            {
                // Jumping needs ground, near-ground, or a positive footing test under the
                // controller.
                StartJump(inputDirection);
                SheatheCountCancel();
            }
            // 表情処理. flag の場合は表情終了まで操作を受け付けない.
            else if (isNotAction && !isAnyActionNotEmotion() && isReservedSkillExecutable && inputEmotionEle != null)
            {
                // The emotion numbered by AvatarSetIconNumber also rotates the avatar set unless
                // one is already in progress; the emotion itself still plays and is sent.
                ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find("AvatarSetIconNumber");
                if (ele != null)
                {
                    if (inputEmotionEle.emotion_no == int.Parse(ele.value[0]))
                    {
                        if (!this.waitAvaterSet)
                        {
                            StartChangeAvatarSet();
                        }
                    }
                }

                // The server position is snapped to a nearby object first, then the emotion goes
                // out with a fresh random seed.
                SendMoveObjectPos(inputEmotionEle);
                emotion_effect_random_value = UnityEngine.Random.Range(0, int.MaxValue);
                SendStartEmotion(inputEmotionEle);
                SheatheCountCancel();
            } // ローリング処理.
            else if (isNotAction && isActionPossible && isReservedSkillExecutable && isRollButton && Time.time > this.stepCoolStartTime + stepCoolTime)
            {
                // Rolls wait for the step cool time like the reserved step above.
                StartRolling(inputDirection);
                SheatheCancel();
            } // 移動処理.
            else if (isNotAction && isActionPossible && isReservedSkillExecutable && inputDirection.magnitude > 0.1)
            {
                // Stick input above 0.1 walks, and cancels a pending sheathe countdown.
                DoWalking(inputDirection);
                SheatheCountCancel();
            }
            else if (isSheathMotion)
            {
                // 納刀キャンセル.
            }
            // ニュートラル.
            else if (isActionPossible && isReservedSkillExecutable)
            {
                // Standing idle after login while unsheathed, not already counting and not hiding
                // starts the sheathe countdown from now.
                DoIdling();
                if (!isSheathe && !isSheatheCount && !isHiding && NetManager.inst.isLogin)  // ログイン完了後のみ納刀できるように.
                {
                    SetSheatheCount(Time.time);
                }
            } // ジャンプ中移動.
            else if (isActionPossible && isJumping && isJumpButton && jumpCount < 1)
            {
                // A further jump in the air is allowed only while jumpCount is below 1.
                StartJump(inputDirection);
            } // ジャンプ中向きだけ操作できるように.
            else if (isActionPossible && isJumping)
            {
                if (inputH != 0 || inputV != 0)
                {
                    // In the air only the facing changes; the look point keeps the current height
                    // so the turn stays level.
                    float ypos = transform.position.y;
                    Vector3 pos = this.transform.position + GetInputDirection(inputH, inputV);
                    pos.y = ypos;
                    this.transform.LookAt(pos);
                }
            } 
            // スキル発動 or ローリング or ジャンプ or 表情以外.
            if (anyButton && isEmotioning && emotionEle != null && isEmotionBreakUsable)
            {
                // Any action button during a breakable emotion sends the emotion end.
                SendEndEmotion(emotionEle.loopFlag);
            }
        }

        // 動きを止めた時、表情送信.
        if (isEmotioning && emotionEle != null && emotionEle.loopFlag && emotionIdlingResTime < Time.time)
        {
            // A looping emotion is resent with the current position once emotionUpdateWaitTime has
            // passed since the last send.
            this.SendPosToNetwork(transform.position);
            SendStartEmotion(emotionEle);
        }

        // Runs on every initialized, unmounted frame with a main camera, dead or alive.
        updateCommonTask();

        // effect.
        UpdateBuildEffectTask();
        UpdateLvupEffect();
        UpdateSetAvatarTask();
    }

    protected override void updateCommonTask() {
        // Extends the base task with sequence reset, target validation, death and revival timers,
        // and idling during ground targeting.
        base.updateCommonTask();

        if (skillContoroler.isAttacking() == false) {
            skillChainLog.Clear();
            skillChainLogCnt = 0;
        }

        if (SceneManager.invalidGamePlay || IsDead ) {
            selTgtPlayer = null;
        }
        if ( this.selTgtPlayer != null )
        {
            // Compared squared: with targetingMaxDist 10, a target 10.5 units away gives 110.25 >
            // 100 and is dropped.
            if( ( this.transform.position - this.selTgtPlayer.transform.position ).sqrMagnitude > this.targetingMaxDist * this.targetingMaxDist )
            {
                this.selTgtPlayer = null;
            }else if(this.selTgtPlayer.playerType == GameConstants.PlayerType.MOB ||
                      this.selTgtPlayer.playerType == GameConstants.PlayerType.FARM_MOB)
            {
                if (this.selTgtPlayer.FieldPlayerCtrl.IsDead)
                {
                    this.selTgtPlayer = null;
                }
            }
        }

        // Death and revival share deadRemTime; the else-if means at most one of the two flags
        // clears per frame.
        if (isDead && deadLogoutWaiting && deadRemTime <= Time.time) {
            deadLogoutWaiting = false;
        }
        else if (isRreviving && deadRemTime <= Time.time)
        {
            isRreviving = false;
        }

        if (reservedTargeting)
        {
            // Holds the player still while a ground point is being picked for a reserved skill.
            this.DoIdling();
        }

        this.moveFloor.LateUpdate();
    }

    public void TapPanel(Vector2 screenPos) {
        // Ignored while play is blocked, dead, attacking or mounted through jlb.
        if ( SceneManager.invalidGamePlay == true 
            || IsDead 
            || IsAttacking() )
        {
            return;
        }

        if (jlb)
        {
            return;
        }

        float touch_threshold = 0.3f;   // 画面上タッチ時の反応範囲[0.0-1.0].
        // The 0.3 threshold is a screen-fraction tolerance; the two predicates below filter which
        // NPCs and event staff count.
        FieldPlayer tgt = fldPlManager.GetFieldPlayerByScreenPosition(screenPos, this.targetingMaxDist, touch_threshold, EnableTouchNPCPredicate, EnableTouchOPCPredicate);
        if (tgt != null) {

            if (autoGuideController.IsRunning) {
                inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.Auto_Guide_Conversation));
            }

            // Idling is skipped during an emotion or sheath motion so those are not cut off by a
            // tap.
            if (!isEmotioning && !isSheathMotion) {
                DoIdling();
            }
            if (tgt.playerType == GameConstants.PlayerType.NPC) {
                NPCController npcCtrl = tgt.gameObject.GetComponent<NPCController>();
                npcCtrl.ExecNPCTap();
            }
            else if (tgt.playerType == GameConstants.PlayerType.EVENTSTAFF)
            {
                // Event staff act only within their display window and allowed locale;
                // receive_damage false blocks gameplay for the interaction, true leaves it open,
                // and the main UI is hidden either way.
                NPCElement eventStaffEle = SceneManager.fieldPlayerManager.GetEventStaffNPC(tgt.playerNo);
                ServerDateTime dateTime = SceneManager.serverTimeManager.SeverTime;
                //開示時間内かつ、ロケール問題ないならば抜ける.
                if (eventStaffEle != null && eventStaffEle.CheckDispTime(dateTime) && eventStaffEle.isPermitLocale == true)
                {
                    SceneManager.invalidGamePlay = !eventStaffEle.receive_damage;
                    UIManager.MainUIVisible = false;
                    CommonUtilBase.StartCoroutine(NPCController.ExecNPCFunctionTask(eventStaffEle, 0, this));
                }
            }
            // Resets tap state after a target was handled, so one tap triggers one interaction.
            TapManager.Reset();
        }
    }

    private bool EnableTouchNPCPredicate(FieldPlayerController gObj)
    {
        // The cast expects NPC controllers; only NPCs forced into display can be tapped.
        NPCController npc = (NPCController)gObj;
        return (npc.IsForceDisp);
    }

    /// <summary>
    /// OPC（プレイヤー扱いのNPC）のタップが有効かどうか調べる
    /// </summary>
    /// <param name="gObj">対象のゲームオブジェクト</param>
    /// <returns>タップ有効ならtrue無効ならfalse</returns>
    private bool EnableTouchOPCPredicate(FieldPlayerController gObj)
    {
        // A zero EventstaffType is never tappable; others need the same display time and locale
        // check TapPanel uses.
        if (gObj.EventstaffType == 0) 
        {
            return(false);
        }

        NPCElement eventStaffEle = SceneManager.fieldPlayerManager.GetEventStaffNPC(gObj.fieldPlayer.playerNo);
        ServerDateTime dateTime = SceneManager.serverTimeManager.SeverTime;
        //開示時間内かつ、ロケール問題ないならば抜ける.
        return (eventStaffEle != null 
            && eventStaffEle.CheckDispTime(dateTime) 
            && eventStaffEle.isPermitLocale == true);
    }

    private void TargetingLandByTouch(ref bool tgtPosSelected, ref Vector3 selectedPosition)
    {
        // Uses the reserved skill at its reserved charge level for the pick reach, so
        // reservedChainSkill must be set.
        CommonUtil.TargetingLandByTouch(ref tgtPosSelected, ref selectedPosition, this.transform.position, reservedChainSkill.GetSkill(reservedChainChargeLv, this.actionState).adjustment_length);
    }
    public override void Kill() {
        Kill(false);
    }
    public void Kill(bool isDowned) {
        // Marks dead and starts the logout wait for deadAnimTime. Unless already downed,
        // crossfades into the weapon-specific dead motion then queues deaddown; if downed, plays
        // deaddown directly. Each motion plays only if the animation has that clip.
        isDead = true;
        deadLogoutWaiting = true;
        deadRemTime = Time.time + deadAnimTime;

        SysmotionElement deadEle = gr.sysMotionData.findElem((byte)ava.sex_no, this.equip_weapon_category, this.dual_weapon_type, "dead");
        string deadMotion = deadEle != null ? deadEle.motion_name : null;
        SysmotionElement deadDownEle = gr.sysMotionData.findElem((byte)ava.sex_no, this.equip_weapon_category, this.dual_weapon_type, "deaddown");
        string deadDownMotion = deadDownEle != null ? deadDownEle.motion_name : null;
        if (!isDowned) {
            if (charAnim[deadMotion] != null) {
                AnimCrossFadeWrapper(deadEle, 0.3f);
            }
            if (charAnim[deadDownMotion] != null) {
                charAnim.CrossFadeQueued(deadDownMotion, 0.3f, QueueMode.CompleteOthers);
            }
        } else {
            if (charAnim[deadDownMotion] != null) {
                AnimPlayWrapper(deadDownEle);
            }
        }
        // Stops movement, resets the jump count and cancels the sheathe countdown so nothing
        // carries over after death.
        moveDirection = Vector3.zero;
        jumpCount = 0;
        SheatheCountCancel();
        condition_manager.StartNormal(overheadPanel);
    }
    /// <summary> HPを適正値に補正する </summary>
    public void SetHpRate(int nowHP, int maxHP)
    {
        // Clamps both to zero or above and stores a whole percentage. Example: 45 of 120 gives 37,
        // from 37.5 truncated.
        nowHP = Mathf.Max(nowHP, 0);
        maxHP = Mathf.Max(maxHP, 0);
        stHpRate = (int)((float)nowHP / (float)maxHP * 100.0f);
        overheadPanel.lifebar.UpdateHpRate();
    }
    public void Revival(bool isEffectOn) {
        // Blocks actions through isRreviving for the revival clip's length, or 1 s without a clip;
        // the clip is followed by the standby motion.
        isRreviving = true;
        isDead = false;
        deadLogoutWaiting = false;
        skillContoroler.StopSkill();
        SysmotionElement regebeEle = gr.sysMotionData.findElem((byte)ava.sex_no, this.rightAvatarWeaponType, this.dualAvatarWeaponType, "revival");
        string revivalMotion = regebeEle != null ? regebeEle.motion_name : null;
        float delayTime = 1f;
        AnimationClip clip = charAnim.GetClip(revivalMotion);
        if (clip != null) {
            delayTime = clip.length;
            AnimCrossFadeWrapper(regebeEle, 0.3f);
            charAnim.CrossFadeQueued(gr.sysMotionData.findMotionID((byte)ava.sex_no, this.rightAvatarWeaponType, this.dualAvatarWeaponType, "standby"), 0.3f, QueueMode.CompleteOthers);
        }

        // NetManager gets a window of the revival time plus a margin, with 5 s extra when a
        // DefenseController instance exists.
        if (DefenseController.instance) {
            NetManager.inst.SpecifiedSecondDamageAnnul(delayTime + 5.0f);

        } else {
            NetManager.inst.SpecifiedSecondDamageAnnul(delayTime + TALK_NPC_RADIUS);
        }

        if (isEffectOn) {
            GameObject revivalEffect = EffectManager.GetRevivalEffectObject();
            if (revivalEffect != null) {
                revivalEffect.transform.position = transform.position;

                Destroy(revivalEffect, 3.0f);
            }
            SceneManager.soundManager.AddSound("Sound/023_EFFECT_RECOVERY", transform.position, 0, false);
        }
        // Overwrites the death timer with the revival end, so updateCommonTask clears isRreviving
        // at that time.
        deadRemTime = Time.time + delayTime;

        this.SetHpRate(this.playerStatus.hp, this.playerStatus.maxHp);

    }
    public void Revival() {
        FieldElement element = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
        // Outside NORMAL fields only the skill is stopped; revival proper runs in NORMAL fields or
        // when the field is not found.
        if (element != null && element.field_type != FieldType.NORMAL) {
            skillContoroler.StopSkill();
        } else {
            Revival(false);
        }
    }

    static Vector3 GetInputDirection(float inputH, float inputV)
    {
        return CommonUtilBase.GetInputDirection(inputH, inputV);
    }

    Vector3 GetInputDirection()
    {
        Vector2 input = TouchButtonManager.GetAnalogData();
        return CommonUtilBase.GetInputDirection(input.x, input.y);
    }

    /// <summary>
    /// スキルの情報をアニメーションのclipに追加する
    /// </summary>
    public static void AddAnimationClip(SkillMotionElement skillMotionElement, Animation charAnim, bool _b_is_pc)
    {
        // Registers the adjustment, spellcasting and invoke motions of a skill motion; a null
        // element adds nothing.
        if (skillMotionElement == null)
            return;

        AddAnimationClip(skillMotionElement.adjustment_motion, charAnim, _b_is_pc);
        AddAnimationClip(skillMotionElement.spellcasting_motion, charAnim, _b_is_pc);
        AddAnimationClip(skillMotionElement.invoke_motion, charAnim, _b_is_pc);
    }

    /// <summary> アニメーションをキャラクタに設定する(通常) </summary>
    public static void AddAnimationClip(MotionElement me, Animation charAnim, bool _b_is_resource_sync) {
        // A clip already in the shared motionAnimClip cache is added at once. Otherwise the bundle
        // is requested: the callback adds the clip when the load finishes, and with
        // _b_is_resource_sync an object returned at once is used immediately.
        if (me != null && charAnim != null) {
            GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;
            if (gr.motionAnimClip.ContainsKey(me.mot_anim_name) == true)
            {
                // リソースにあったら追加してメソッド終了.
                charAnim.AddClip(gr.motionAnimClip[me.mot_anim_name], me.mot_anim_name);
                return;
            }

            GameObject motionObject = null;
            motionObject = AssetBundleManager.LoadResourceCR(CommonUtilBase.GetMotionAssetBundlePath(me.prefab_path_anim_name), AssetBundleManager.UnloadTiming.FewSecondsLater, _obj =>  // モーションダウンロードの非同期処理.
			{
                if (_obj == null)
                    return;

                var itemObj = _obj as GameObject;
                // ロードに時間がかかるため、非同期でロードしたところが
                // 終了した後にチェックする必要がある
                if (itemObj != null && !gr.motionAnimClip.ContainsKey(me.mot_anim_name))
                {
                    AnimationClip clip = itemObj.GetComponent<Animation>().GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(me.prefab_path_anim_name));
				    if(clip == null){
				        return;
				    }

                    // The animation may have been destroyed while the bundle loaded, so the clip
                    // is still cached even when it cannot be added here.
                    if (charAnim != null)
                    {
                        charAnim.AddClip(clip, me.mot_anim_name);
                    }


                    gr.motionAnimClip.Add(me.mot_anim_name, clip);

                }
            }) as GameObject;


            if (motionObject != null && _b_is_resource_sync)
            {
                AnimationClip clip = motionObject.GetComponent<Animation>().GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(me.prefab_path_anim_name));

                if (charAnim != null)
                {
                    charAnim.AddClip(clip, me.mot_anim_name);
                }

                gr.motionAnimClip.Add(me.mot_anim_name, clip);
            }

        }
    }
    public FieldPlayerController GetLastDamagedTarget() {
        // Scans every hit record of every attack collision group and keeps the player with the
        // latest hitLastTime; null when nothing has been hit.
        FieldPlayerController tgt = null;
        float time = 0;
        foreach (AttackCollisionGroupInstance gIns in attackCollisionManager.atkColGroupList) {
            foreach (AttackCollisionGroupInstance.HitInfo info in gIns.hitHistry) {
                // The first record is taken unconditionally; later ones replace it only when
                // strictly newer.
                if ((tgt == null) || ((info.hitLastTime > time) && tgt)) {
                    time = info.hitLastTime;
                    tgt = info.player;
                }
            }
        }
        return tgt;
    }
    protected override bool AdjustVelocity(ref Vector3 vel) {
        // After the base adjustment, pushes the move out of blocking cylinders. Example: cylinder
        // radius 1, player radius 0.5, centres 1.2 apart horizontally: shift = 1 + 0.5 - 1.2 = 0.3
        // units away from the centre, added to vel.
        bool isHit = AdjustVelocity_PC(ref vel);

        Vector3 futurePos = transform.position + vel;
        // Tests at the model's height rather than the root's, with a test height of three
        // collision heights.
        futurePos.y += viewModelTrans.position.y - transform.position.y;
        float futurePosY = colisionHeight * 3;

        // On servers matched by IsWvWServer, living same-team mobs without the pass flag block
        // movement.
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) && SceneManager.mobManager != null) {
            foreach (FieldPlayerController moboCtrl in SceneManager.mobManager) {
                if (moboCtrl.fieldPlayer.teamType != fieldPlayer.teamType || moboCtrl.IsDead || moboCtrl.WvWObjectInfo == null || moboCtrl.WvWObjectInfo.passFlg) {
                    continue;
                }
                foreach (Cylinder cy in moboCtrl.damage_areaS) {
                    if (cy.isHit(futurePos, colisionRadius, futurePosY)) {
                        // futurePos is recomputed after each push so later cylinders test the
                        // corrected position.
                        Vector3 shift = transform.position - cy.Center;
                        shift.y = 0;
                        float shiftMag = cy.Radius + colisionRadius - shift.magnitude;
                        shift = shift.normalized * shiftMag;
                        vel += shift;
                        futurePos = transform.position + vel;
                        isHit = true;
                    }
                }
            }
        }

        if (SceneManager.opcManager != null) {
            // スキルによって対象OPCへのめり込みが発生する場合は対象OPCとの判定を行わない
            if (skillContoroler.isAttacking() == false || skillContoroler.UsingSkillElement.ignore_user_collision == false) {
                foreach (FieldPlayerController opcCtrl in SceneManager.opcManager) {
                    if (opcCtrl.fieldPlayer.teamType == fieldPlayer.teamType || opcCtrl.IsDead || opcCtrl.damage_areaS.Length <= 2) {
                        continue;
                    }
                    foreach (Cylinder cy in opcCtrl.damage_areaS) {
                        if (cy.isHit(futurePos, colisionRadius, futurePosY)) {
                            Vector3 shift = transform.position - cy.Center;
                            shift.y = 0;
                            float shiftMag = cy.Radius + colisionRadius - shift.magnitude;
                            shift = shift.normalized * shiftMag;
                            vel += shift;
                            futurePos = transform.position + vel;
                            isHit = true;
                        }
                    }
                }
            }
        }

        return isHit;
    }

    void SendPosToNetwork(Vector3 pos) {
        // Records what and when was sent so the throttles elsewhere can compare against it.
        m_sent_pos = pos;
        m_sent_time = Time.time;
        netManager.SendMove(m_sent_pos, transform.rotation.eulerAngles);
    }

    /// <summary>スキルのコストが足りているか確認</summary>
    public bool HasSkillCost(SkillElement tSkill)
    {
        // A null skill never has cost. The SP cost goes through CalcSkillCost and equal SP is
        // enough, e.g. cost 30 with 30 SP passes.
        if (tSkill == null)
        {
            return false;
        }

        bool hasCost = false;

        int rCost = this.CalcSkillCost( tSkill.consume_skill_point);
        // SP を足りてるか確認
        if (rCost <= this.playerStatus.sp)
        {
            hasCost = true;
        }

        return hasCost;

    }
    /// <summary>スキルのコストをひく</summary>
    public bool UseSkillCost(SkillElement tSkill)
    {
        // SP を足りてるか確認
        if (this.HasSkillCost(tSkill))
        {
            // Recomputed after the check, so the deduction equals what HasSkillCost compared.
            int rCost = this.CalcSkillCost(tSkill.consume_skill_point);
            this.playerStatus.sp -= rCost;
            return true;
        }

        return false;

    }

    /// <summary>スキルを開始する</summary>
    bool StartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId) {
        // Default start path: no target point, no fixed direction, and the position is reported on
        // success.
        return StartSkill(inputSkillInst, chargeLv, reservedSkillId, null, false, Vector3.zero, (Vector3 pos) => { SendPosToNetwork(pos); });
    }
    /// <summary>スキルを開始する(乗車状態で)</summary>
    private bool BoardingStartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId, Vector3 skillDirection, Vector3 firePos) {
        // Mounted start fires from the muzzle as a selected point with the muzzle's rotation and
        // reports position with the weapon rotation.
        return StartSkill(inputSkillInst, chargeLv, reservedSkillId, firePos, true, skillDirection, (Vector3 pos) => {    SendBoardingNetWork(pos, boardingWeapon.rotate);    });
    }
    /// <summary>スキルを開始する</summary>
    private bool StartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId, Vector3? targetPos, bool tgtPosSelected, Vector3 skillDirection, System.Action<Vector3> sendPosPacket) {
        SkillElement skillEle;
        // A reserved derivation id is looked up for the current weapons; otherwise the instance
        // picks the element for the charge level and action state.
        if (reservedSkillId != null) {
            skillEle = gr.skillData.find(reservedSkillId, equip_weapon_category, left_weapon_type);
        } else {
            skillEle = inputSkillInst.GetSkill(chargeLv, actionState);
        }
        if (skillEle == null) {
            return false;
        }
        // 連発不正チェック.
        if (!isStepping && !isLandingWaiting && reservedSkillId == null && inputSkillInst != null) {
            for (int i = 0; i < this.skillChainLogCnt; ++i) {
                if (this.skillChainLog[i] == inputSkillInst) {
                    return false;
                }
            }
        }

        // Cost is only checked here; the SP deduction is not made in this method.
        if (HasSkillCost(skillEle) == false)
        {
            return false;
        }

        if (useAutoAdjust && !skillContoroler.isAttacking() && !autoGuideController.IsRunning) {
            Vector3 inputDirection = GetInputDirection();
            // Faces stick direction above 0.1, else camera forward, flattened to the player's
            // height. Skipped mid-attack and under the auto guide, which aims itself.
            Vector3 toDirection = inputDirection.magnitude > 0.1f ? inputDirection : Camera.main.transform.rotation * Vector3.forward;

            float originYpos = transform.position.y;
            Vector3 pos = this.transform.position + toDirection;
            pos.y = originYpos;
            this.transform.LookAt(pos);
        }

        System.Nullable<SkillAdjustStatus> adjustStatus = GetSkillAdjustStatus(inputSkillInst.skillitem.skill_item_no);

        // 1 for a reserved derivation, 2 for a chained skill when the log is non-empty, 0 for a
        // fresh start.
        byte derivationType = reservedSkillId != null ? (byte)1 : (byte)(skillChainLogCnt > 0 ? 2 : 0);

        skillContoroler.SetUsingSkillItemNo(inputSkillInst.SkillItemNo);
        // Fade, zoom and shake are requested before the start result is known.
        if (skillEle.black_out_time > 0f) {
            PlayerCamera.inst.CallFade(skillEle.black_out_time, true);
        }
        if (skillEle.camera_zoom_id != 0) {
            PlayerCamera.inst.CallZoom(GlobalResources.GLOBAL_RESOURCES.cameraZoomData.find(skillEle.camera_zoom_id), true);
        }
        if (skillEle.camera_shake_id != 0) {
            PlayerCamera.inst.CallShake(GlobalResources.GLOBAL_RESOURCES.cameraShakeData.find(skillEle.camera_shake_id), false, true);
        }

        bool startSkill;
        if (targetPos != null) {
            startSkill = skillContoroler.StartSkill(skillEle, derivationType, targetPos.Value, adjustStatus, tgtPosSelected, skillDirection);
        } else {
            startSkill = skillContoroler.StartSkill(skillEle, derivationType, adjustStatus, skillDirection);
        }
        // On success the position is reported, the instance joins the sequence log, and its cool
        // time starts.
        if (startSkill) {
            sendPosPacket.Invoke(this.transform.position);
            if (inputSkillInst != null) {
                skillChainLog.Add(inputSkillInst);
                ++skillChainLogCnt;

                SkillMotionElement skillMotion = skillEle.get_skill_motion_by_weapon(this.equip_weapon_category, this.dual_weapon_type);
                float motionCoolTime = (skillMotion != null) ? skillMotion.cool_time : 0f;
                // Cool time is the skill's plus the weapon motion's, floored at zero; the adjust
                // rate scales it only for one-handed weapons and items not on the exclusion list.
                float skillCoolTime = Mathf.Max(0, skillEle.cool_time + motionCoolTime);
                if (skillCoolTime != 0) {
                    if (!ItemUtil.IsTwoHandWeapon(this.equip_weapon_category) && !gr.skillCoolTimeReduceExcludeData.IsExcludeSkill(inputSkillInst.skillitem.skill_item_no)) {
                        skillCoolTime *= COOLTIME_ADJUST_RATE;
                    }
                }

                float skillCorrection = 0.0f;

                BuffExElement buffInfo = null;
                if (CheckSkillBoostBuff(
                    (BuffExElement buff) =>
                    {
                        buffInfo = buff;
                    }
                    , inputSkillInst.SkillItemNo
                    , BuffExElement.BuffExEffectType.SkillCoolTimeDown))
                {
                    // A boost cool-time-down buff subtracts its effect_value; a zero value leaves
                    // the correction at 0.
                    skillCorrection = (float)((buffInfo.effect_value != 0) ?
                                              buffInfo.effect_value : skillCorrection);
                }

                // Example: cool 8, cast 2, boost reduction 1, coolSpeed 1.0 plus adjust 0.25 gives
                // (8 + 2 - 1) / 1.25 = 7.2; a negative result becomes 0.
                float coolSpeedRate            = coolSpeed + (adjustStatus.HasValue ? adjustStatus.Value.coolSpeed : 0.0f);
                float correctionCoolTime       = (skillCoolTime + skillEle.spellcasting_time - skillCorrection) / coolSpeedRate;
               	correctionCoolTime             = (correctionCoolTime < 0 ? 0 : correctionCoolTime);

                inputSkillInst.StartCoolTimeCount( correctionCoolTime ); // スキルクールダウンをスタートする
                // Skills with the SwitchingEquip trigger also rotate the equipment set.
                StartChangeEquipSet(inputSkillInst); // スキル装備の自動おまかせ設定
            }
        }
        return startSkill;
    }

    // ジャンプ.
    public override void StartJump(Vector3 inputDirection) {
        // A sheath motion is cancelled first so the jump is not blocked by it.
        if (isSheathMotion) {
            SheatheCancel();
        }
        base.StartJump(inputDirection);
        if (netManager != null) {
            // Position is synced before the jump packet so the server starts the jump from the
            // right spot.
            SendPosToNetwork(this.transform.position);
            netManager.SendJump(moveDirection.x, moveDirection.z, transform.position.x, transform.position.y, transform.position.z);
        }
        SceneManager.soundManager.AddSound("Sound/050_SYS_Jump", transform.position, 0, false);
    }

    // 立ち状態.
    public override void DoIdling() {
        // On a moving floor the position is resent every 0.5 s even if unchanged; elsewhere it is
        // sent when the position differs from the last one sent.
        base.DoIdling();

        // 移動床上に乗っていたら0.5秒に1回通信を行う
        // ただし自機が動いている場合には通信を行う必要はない
        if (this.moveFloor.onMoveFloor)
        {
            if (Time.time - m_sent_time > 0.5f)
            {
                SendPosToNetwork(this.transform.position);
            }
        }else{
            if (m_sent_pos != this.transform.position || Time.time - m_sent_time > TALK_NPC_DISTANCE)
            {
                SendPosToNetwork(this.transform.position);
            }
        }
    }

    // ポータルチェック.
    void CheckPortal() {
        // Acts only when a portal touches the player and 5 s have passed since
        // portalTouchStartTime. Each type blocks play and idles the player when it has a
        // destination, stamps the touch time and requests the move.
        PortalController port = portalManager.GetCollidedPortal(this.transform.position);

        if (port != null && Time.time > this.portalTouchStartTime + PlayerController.portalTouchWaitTime)
        {
            // Returning here also skips the isPrePortalHit update at the end.
            if (this.autoGuideController.IsRunning &&
                this.autoGuideController.CurrentAutoType == AutoGuidePlayerController.AutoType.Hunt && 
                this.autoGuideController.HasSimulateInput == true)
            {
                // ハントの自動操作中には直ちに遷移しないでタップ操作を受け付けるように自動操作を再開する
                return;
            }

            if ( this.autoGuideController.IsRunning && !this.autoGuideController.HasSimulateInput )
            {
                inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.Auto_Guide_Conversation));
            }


            if (port.portalType == PortalController.PortalType.NORMAL || port.portalType == PortalController.PortalType.CHALLENGE)
            {
                // In a tutorial, the confirmation prompt replaces the transfer.
                if (TutorialManager.inst != null) {
                    StartCoroutine(TutorialPortalTask());
                }
                else {
                    // A zero destination does not block play; instead the touch time is stamped,
                    // unless guided, to hold off repeat triggers.
                    if (port.toFieldNo > 0)
                    {
                        SceneManager.invalidGamePlay = true;
                        this.DoIdling();
                    }

                    if (port.toFieldNo == 0)
                    {
                        if (this.autoGuideController.IsRunning == false)
                        {
                            portalTouchStartTime = Time.time;
                        }
                    }
                    // 通常のポータル.
                    Vector3 pos = port.gameObject.transform.position;
                    //ユーザレイド受付からロビーへのポータルの場合
                    if ( UserRaidUtil.isUserRaidReceptionMap() && port.toFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
                    {
                        UserRaidUtil.ChangeMapUserRaidReception();
                    }
                    else if (port.sendPosition != null)
                    {
                        // A fixed send position goes through mapchange with that point and angle
                        // 0.
                        Vector3 specifiedPort = (Vector3)port.sendPosition; 
                        GameCommandApi.RequestCommand("mapchange", new object[] { port.toFieldNo, specifiedPort.x, specifiedPort.y, specifiedPort.z, 0 });
                    }
                    else
                    {
                        int dungeonType = 0;
                        int dungeonEntranceNo = 0;
                        // From the quest dungeon reception to the lobby, this player's saved
                        // dungeon type and entrance go with the touch request; elsewhere both are
                        // 0.
                        if (NetManager.inst.channelFieldNo == FieldSpecialInfo.SystemFieldQueDunReception.fieldId && port.toFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)   // クエドン受付からの移動
                        {
                            dungeonType = PlayerPrefs.GetInt("QueDunTransfer-" + NetManager.inst.mainPlayer.playerNo);
                            dungeonEntranceNo = PlayerPrefs.GetInt("QueDunTransferEnt-" + NetManager.inst.mainPlayer.playerNo);
                        }

                        netManager.SendPacket(new PortalTouchRequestPacket(pos.x, pos.y, pos.z, dungeonType, dungeonEntranceNo), true);
                    }
                }
            }
            else if (port.portalType == PortalController.PortalType.EVOLUTION)
            {
                if (port.toFieldNo > 0) {
                    SceneManager.invalidGamePlay = true;
                    this.DoIdling();
                }
                portalTouchStartTime = Time.time;
                // 進化ポータル.
                FieldEntranceElement ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(port.toFieldNo, (byte)port.toEntransNo);

                // With a known entrance, mapchange gets its field, position and angle; otherwise
                // only the field number. Play is unblocked right after the request is issued.
                if (ele != null)
                {

                    //進化マップに入った際、メインバッグが「しまう中」になることによる不具合を回避する
                    NetManager.inst.isDumpSubbag = true;

                    // コマンド　mapchange
                    GameCommandApi.RequestCommand("mapchange", new object[] { ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle });
                }
                else
                {
                    // コマンド　mapchange
                    GameCommandApi.RequestCommand("mapchange", new object[] { port.toFieldNo });
                }
                SceneManager.invalidGamePlay = false;
            }
            else if (port.portalType == PortalController.PortalType.QUEST_MAP)
            {
                if (port.toFieldNo > 0) {
                    SceneManager.invalidGamePlay = true;
                    this.DoIdling();
                }
                portalTouchStartTime = Time.time;
                // クエストマップポータル.
                FieldEntranceElement ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(port.toFieldNo, (byte)port.toEntransNo);

                if (ele != null)
                {
                    // コマンド　mapchange
                    GameCommandApi.RequestCommand("mapchange", new object[] { ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle });
                }
                else
                {
                    // コマンド　mapchange
                    GameCommandApi.RequestCommand("mapchange", new object[] { port.toFieldNo});
                }
                SceneManager.invalidGamePlay = false;
            }
            else if (port.portalType == PortalController.PortalType.GRAID_QUEST_NEXT)
            {
                // Next-quest portals key on NextQuestID rather than a field; the connect dialog
                // stays up until the coroutine calls back.
                if (port.NextQuestID > 0)
                {
                    SceneManager.invalidGamePlay = true;    // 操作禁止.
                    this.DoIdling();
                }
                portalTouchStartTime = Time.time;

                // 通信ダイアログを表示
                CommonUtilBase.CreateConnectDialog();

                StartCoroutine(QuestUtil.GraidNextQuestPortalExec(
                    (bool ret) =>
                            {
                                // 通信ダイアログを削除
                                CommonUtilBase.DeleteConnectDialog();
                                SceneManager.invalidGamePlay = false;    // 操作禁止解除.

                                // On refusal the touch time is moved 2.5 s back, so the portal can
                                // trigger again after 2.5 s instead of 5.
                                if (ret == false)
                                {
                                    // 拒否されているので2.5秒のタイムリミットを実装。
                                    portalTouchStartTime = Time.time - 2.5f;
                                }
                            }, port.NextQuestID));
            }
            else if (port.portalType == PortalController.PortalType.USER_RAID)
            {
                if ( port.UserRaidUID > 0 )
                {
                    SceneManager.invalidGamePlay = true;
                    this.DoIdling();
                }
                // The reception return information is saved before the raid transfer begins.
                UserRaidUtil.SaveReceptionBackInfo();
                portalTouchStartTime = Time.time;
                StartCoroutine(UserRaidUtil.UserRaidPortalExec(
                    (bool ret) =>
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        SceneManager.invalidGamePlay = false;
                        // Success or not, the 5 s wait restarts from the callback.
                        portalTouchStartTime = Time.time;
                    }, port.UserRaidUID));
            }
            else if (port.portalType == PortalController.PortalType.ETC)
            {
                if (port.toFieldNo > 0) {
                    SceneManager.invalidGamePlay = true;
                    this.DoIdling();
                }
                portalTouchStartTime = Time.time;
                // 特殊ポータル.
                FieldEntranceElement ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(port.toFieldNo, (byte)port.toEntransNo);

                if (ele != null)
                {
                    // コマンド　mapchange
                    GameCommandApi.RequestCommand("mapchange", new object[] { ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle });
                }
                else
                {
                    // コマンド　mapchange
                    GameCommandApi.RequestCommand("mapchange", new object[] { port.toFieldNo });
                }
                SceneManager.invalidGamePlay = false;
            }

        }

        // Remembers contact for TutorialPortalTask's fresh-contact check.
        isPrePortalHit = (port != null);   // 前の状態.
    }

    // 移動処理.
    public override void DoWalking(Vector3 inputDirection) {
        // Sends at most every 0.5 s, reporting one input step ahead of the current position;
        // portals are checked only while play is allowed.
        base.DoWalking(inputDirection);
        // 一定間隔で座標を送る.
        if (Time.time - m_sent_time > 0.5f)
        {
            SendPosToNetwork(transform.position + inputDirection);
        }
        if (SceneManager.invalidGamePlay == false)
        {
            CheckPortal();
        }
    }


    /// <summary>
    /// チュートリアルでポータルにふれた際アンケート表示.
    /// 次のチュートリアルボタン表示時、ボタンタッチ操作を無効化.
    /// 「いいえ」ならタッチ操作有効化.
    /// 「はい」ならポータルのフィールドを読み込み.
    /// </summary>
    IEnumerator TutorialPortalTask() {
        if (isPrePortalHit) {
            yield break;
        }

        // The portal is looked up again here because the coroutine starts from CheckPortal without
        // it.
        PortalController portalCtrl = portalManager.GetCollidedPortal(transform.position);
        UIManager.MainUIVisible = false;

        GameObject yesnoObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        YesNoWindow yesno = yesnoObj.AddComponent<YesNoWindow>();
        yesno.SetModal();
        yesno.SetButtonText("中止する", "キャンセル");
        yesno.SetText("チュートリアル中止", "チュートリアルを中止します。\nよろしいですか？");
        // Polls each frame until the window deactivates itself, then reads its result.
        while (yesnoObj.activeSelf) {
            yield return null;
        }
        bool result = yesno.m_result;
        DestroyImmediate(yesnoObj);

        // Confirming sends a touch request with the portal's position only.
        if (result) {
            if (portalCtrl.toFieldNo > 0) {
                SceneManager.invalidGamePlay = true;
                this.DoIdling();
            }
            portalTouchStartTime = Time.time;
          
            Vector3 pos = portalCtrl.gameObject.transform.position;
            netManager.SendPacket(
                new PortalTouchRequestPacket(pos.x, pos.y, pos.z),
                true);

        }
        // The main UI returns whichever button was chosen.
        UIManager.MainUIVisible = true;
        yield break;
    }

    // ローリング.
    public override void StartRolling(Quaternion rotation)
    {
        base.StartRolling(rotation);
        Vector3 rot = transform.rotation.eulerAngles;
        // Position is synced before the roll packet, which carries the rotation and current
        // position.
        SendPosToNetwork(this.transform.position);
        netManager.SendRolling(rot.x, rot.y, rot.z,
            transform.position.x, transform.position.y, transform.position.z);
    }

    void SendStartEmotion(EmotionElement in_emotionEle) {

        netManager.SendPacket(
            new EmotionRequest(in_emotionEle.emotion_no, in_emotionEle.loopFlag, emotion_effect_random_value),
        true);

        // Pushes the next resend of a looping emotion emotionUpdateWaitTime into the future.
        emotionIdlingResTime = Time.time + emotionUpdateWaitTime;
    }

    void SendEndEmotion(bool flag) {

        // Emotion 0 is the end message; the loop flag is kept and the random value is 0.
        netManager.SendPacket(
            new EmotionRequest(0, flag, 0),
        true);
    }
    // 表情開始.
    public override void SetEmotionStartFrom(int emotionNo, int emotion_effect_random_value) {
        // Server-initiated emotion; ignored during another action or while mounted, and it cancels
        // an ongoing sheath motion.
        if (isAnyAction() || IsBoarding) {
            return;
        }

        if (isSheathMotion) {
            SheatheCancel();
        }

        this.emotion_effect_random_value = emotion_effect_random_value;
        emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(emotionNo, false);
        if (emotionEle != null) {
            StartEmotion(emotionEle);
        }
    }

    public override void SetEmotionEndFrom() {
        // Mounted players keep their boarding emotion, so server end requests are ignored then.
        if (IsBoarding) {
            return;
        }

        EndEmotion();
    }

    public override void StartHitMotion() {
        // Being hit without super armor ends the emotion on the server before the hit motion.
        if (!IsSuperArmor && emotionEle != null && isEmotioning) {
            SendEndEmotion(emotionEle.loopFlag);
        }

        base.StartHitMotion();
    }

    /// <summary>
    /// 操作設定を反映する
    /// </summary>
    public void SetControlSetting(bool in_Flag) {
        // Auto-adjust and the target camera are on for the support style and off otherwise; the
        // camera's target is reset either way.
        useAutoAdjust = in_Flag;
        TargetCameraWork tmp_camera = CommonUtilBase.FindUnityComponent<TargetCameraWork>();
        tmp_camera.TargetInit();
        tmp_camera.isEnabled = in_Flag;
    }

    // for buff icon.
    public override void SetServerStatus_moveSpeed(float value) {
        base.SetServerStatus_moveSpeed(value);
        // Stat targets 101 to 107 map the server status setters to buff icon entries; the sign of
        // value picks up, down or none.
        BuffIconSet(101, value);
    }

    // for buff icon.
    public override void SetServerStatus_attackSpeed(float value) {
        base.SetServerStatus_attackSpeed(value);
        BuffIconSet(102, value);
    }

    // for buff icon.
    public override void SetServerStatus_coolSpeed(float value) {
        base.SetServerStatus_coolSpeed(value);
        BuffIconSet(103, value);
    }

    // for buff icon.
    public override void SetServerStatus_castSpeed(float value) {
        base.SetServerStatus_castSpeed(value);
        BuffIconSet(104, value);
    }

    // for buff icon.
    public override void SetServerStatus_chargeSpeed(float value) {
        base.SetServerStatus_chargeSpeed(value);
        BuffIconSet(105, value);
    }

    // for buff icon.
    public override void SetServerStatus_rangeRate(float value) {
        base.SetServerStatus_rangeRate(value);
        BuffIconSet(106, value);
    }

    // for buff icon.
    public override void SetServerStatus_collisionRate(float value) {
        base.SetServerStatus_collisionRate(value);
        BuffIconSet(107, value);
    }
    public void BuffIconSet(byte target, float value, bool isReset = false) {
        // Positive shows the up icon for the target, negative the down icon, zero removes both.
        if (value > 0) {
            BuffIconElement iconEle = GlobalResources.GLOBAL_RESOURCES.buffIconData.find(target, true);
            if (iconEle != null) {
                GameSystem.inst.statusEffectData.Add(iconEle.icon_name, iconEle.id, isReset);
            }
        } else if (value < 0) {
            BuffIconElement iconEle = GlobalResources.GLOBAL_RESOURCES.buffIconData.find(target, false);
            if (iconEle != null) {
                GameSystem.inst.statusEffectData.Add(iconEle.icon_name, iconEle.id, isReset);
            }
        } else {
            BuffIconElement upEle = GlobalResources.GLOBAL_RESOURCES.buffIconData.find(target, true);
            BuffIconElement dnEle = GlobalResources.GLOBAL_RESOURCES.buffIconData.find(target, false);
            if (upEle != null) {
                GameSystem.inst.statusEffectData.Delete(upEle.icon_name, upEle.id);
            }
            if (dnEle != null) {
                GameSystem.inst.statusEffectData.Delete(dnEle.icon_name, dnEle.id);
            }
        }
    }

    public void SetLoginBornusBuf(float dispTime, bool effCreate, BuffIconElement.Target target) {
        // Uses the up icon for the target; a positive dispTime shows it for that long with reset,
        // and effCreate plays the buff effect at the player.
        BuffIconElement iconEle = GlobalResources.GLOBAL_RESOURCES.buffIconData.find((byte)target, true);
        if (iconEle == null) {
            return;
        }

        if (dispTime > 0) {
            GameSystem.inst.statusEffectData.Add(iconEle.icon_name, iconEle.id, true, dispTime);
        }
        if (effCreate) {
            EffectManager.inst.MakeEffect("BAFF", transform.position, Quaternion.identity);
        }
    }

    public void SetLoginBornusBuf(CharSpecialBonusInfo info) {
        // Only bonuses with remaining seconds are shown, each without an effect.
        if (info.dropup_rest_sec > 0) {
            SetLoginBornusBuf(info.dropup_rest_sec, false, BuffIconElement.Target.DROP_RATE_UP);
        }
        if (info.expup_rest_sec > 0) {
            SetLoginBornusBuf(info.expup_rest_sec, false, BuffIconElement.Target.EXP_UP);
        }
        if (info.statusup_rest_sec > 0) {
            SetLoginBornusBuf(info.statusup_rest_sec, false, BuffIconElement.Target.STATUS_UP);
        }
    }

    void SendMoveObjectPos(EmotionElement ele) {
        // For emotions tied to a tagged object within 2 units, the server gets the object's
        // position and rotation, or the chair sit position for chairs, before the emotion is sent.
        if (ele.action_tag_name != string.Empty) {
            GameObject objectInRange = SceneManager.objectManager.GetNearPosObject(this.transform.position, 2.0f, ele.action_tag_name);
            if (objectInRange != null) {
                Vector3 serverPosition = objectInRange.transform.position;

                var type = ObjectManager.GetObjType(ele.action_tag_name);
                if ((int)type == (int)ObjectManager.ObjType.Chair) {
                    serverPosition = ObjectManager.GetSitInChairPos(objectInRange.transform);
                }

                netManager.SendMove(serverPosition, objectInRange.transform.rotation.eulerAngles);
            }
        }
    }

    // NPCにトーク.
    NPCController GetTalkNPC() {
        // Only on the frame the right trigger goes down with no UI focus. Each displayed NPC on
        // roughly the same level is tested against the forward segment; among hits the nearest by
        // 3D distance wins.
        if (!UIFocusManager.isFocus && PadInput.GetButtonDown(PadInput.Axes.RightTriger)) {
            NPCController npc = null;
            float npcMaxDistance = 0;
            foreach (NPCController npcCtrl in SceneManager.npcManager) {
                if (Mathf.Abs(this.transform.position.y - npcCtrl.transform.position.y) >= TALK_NPC_HEIGHT) {  // 高さが同じもの.
                    continue;
                }
                if (!npcCtrl.IsForceDisp) {    // 遠景の場合は対象外になるので処理しない.
                    continue;
                }                // 自機とNPCの2D距離.
                Vector2 playerPos = new Vector2(this.transform.position.x, this.transform.position.z);
                Vector3 dmy = this.transform.position + this.transform.forward * TALK_NPC_DISTANCE;
                Vector2 checkCenterPos = new Vector2(dmy.x, dmy.z);
                Vector2 npcPos = new Vector2(npcCtrl.transform.position.x, npcCtrl.transform.position.z);

                // The segment runs from the player to TALK_NPC_DISTANCE ahead along the facing,
                // all on the XZ plane.
                if (LineCircleHitTest(playerPos, checkCenterPos, npcPos, TALK_NPC_RADIUS)) {    // 距離が半径内か.
                    Vector3 dis = this.transform.position - npcCtrl.transform.position;
                    // 最短のNPCとの会話.
                    if (npc == null) {
                        npc = npcCtrl;
                        npcMaxDistance = dis.magnitude;
                    } else if (dis.magnitude < npcMaxDistance) {
                        npc = npcCtrl;
                        npcMaxDistance = dis.magnitude;
                    }
                }
            }
            if (npc != null) {
                return npc;
            }
        }
        return null;
    }
    bool LineCircleHitTest(Vector2 aV0, Vector2 aV1, Vector2 aCircleCenter, float aCircleRadius) {
        // Distance from the circle centre to segment aV0-aV1, compared squared. A projection below
        // 0 tests against aV0, beyond the squared length against aV1, otherwise the perpendicular
        // distance squared, |cV|² - dot1²/|v|².
        float sqrR = aCircleRadius * aCircleRadius;
        Vector2 v = aV1 - aV0;
        Vector2 cV = aCircleCenter - aV0;

        float dot1 = Vector2.Dot(v, cV);
        if (dot1 < 0) {
            return cV.sqrMagnitude <= sqrR;
        }

        float sqrV = Vector2.Dot(v, v);
        if (dot1 > sqrV) {
            float sqrM = (aV1 - aCircleCenter).sqrMagnitude;
            return sqrM <= sqrR;
        }

        float sqrC = Vector2.Dot(cV, cV);
        // Example: segment (0,0)-(10,0), centre (4,1.2): dot1 = 40, sqrV = 100, sqrC = 17.44, so
        // 17.44 - 1600/100 = 1.44, within radius 1.5² = 2.25.
        float lengthsqrM = sqrC - dot1 * dot1 / sqrV;

        return lengthsqrM <= sqrR;
    }


    #region WeaponBoarding&Deplaning

    /// <summary>
    /// Set by Boarding and cleared by Deplaning; while set and jlb is true, Update runs
    /// BoardingUpdate.
    /// </summary>
    public InstallationWeapon.InstallationWeaponController boardingWeapon { get; protected set; }

    /// <summary>
    /// 乗る処理。外から呼ぶ。
    /// </summary>
    /// <param name="weaponCon"></param>
    public void Boarding(InstallationWeapon.InstallationWeaponController weaponCon) {

        // Ends any running emotion on the server, then starts and sends the weapon's boarding
        // emotion and sets jlb, which switches Update to BoardingUpdate.
        boardingWeapon = weaponCon;

        //表情操作中のときは表情解除を通知
        if (isEmotioning) {
            SendEndEmotion(emotionEle.loopFlag);
            EmotionInit();
        }

        boardingEmotion = GlobalResources.GLOBAL_RESOURCES.emotionData.findTargetUnRelease(weaponCon.weaponInfo.boardingEmotionID);

        StartEmotion(boardingEmotion);
        SendStartEmotion(boardingEmotion);
        jlb = true;

        isDeplaningNow = false;
    }

    /// <summary>
    /// 降りる処理。降りるために使用する。
    /// </summary>
    public void Deplaning() {
        // Does nothing unless jlb is set. Clears the weapon, ends the emotion locally and on the
        // server, and clears jlb so Update returns to the normal loop.
        if (!jlb) {
            return;
        }
        boardingWeapon = null;
        EndEmotion();
        if (boardingEmotion != null) {
            SendEndEmotion(boardingEmotion.loopFlag);
        }
        jlb = false;
    }


    /// <summary>
    /// 乗った後の更新処理
    /// </summary>
    void BoardingUpdate() {
        // Skipped while deplaning runs. Death forces the boarding reset and Escape starts
        // deplaning; otherwise skills fire, the stick rotates the weapon, the player sits on the
        // seat and the camera follows the barrel.
        if (isDeplaningNow) {
            return;
        }
        if (this.isDead) {
            //死んでいたら強制的に降ろす
            BoardingDead();
            return;
        }
        if (CheckBoardingBackKey()) {
            StartDeplaning();
            return;
        }
        BoardingSkillExec();


        Vector2 inputAnalog = GetBoardingInput();

        if (inputAnalog != Vector2.zero) {
            boardingWeapon.SetRotate(inputAnalog);
        }

        this.transform.localRotation = boardingWeapon.transform.localRotation;
        transform.position = boardingWeapon.seatTrans.position;
        // Camera height runs from minCameraHegiht upward over the span between the max and min
        // values.
        playerCamera.SetLookAtAndPos((boardingWeapon.gunBarrelTrans.position),
                                     (boardingWeapon.muzzleTrans.position),
                                     boardingWeapon.gunBarrelTrans.transform,
                                     boardingWeapon.weaponInfo.minCameraHegiht, boardingWeapon.weaponInfo.maxCameraHegiht - boardingWeapon.weaponInfo.minCameraHegiht);


        // Sent on any move or rotation change, or every 0.5 s regardless.
        if ((m_sent_pos != transform.position)
                            || (sent_rotate != boardingWeapon.rotate)
                            || Time.time - m_sent_time > 0.5f) {
            SendBoardingNetWork(transform.position, boardingWeapon.rotate);

        }

        BoardingEmotionExec();
        BoardingUpdateCommonTask();
    }


    /// <summary>
    /// 入力検出用の処理。
    /// 乗っているときは左右それぞれの親指パッドそれぞれ値を返す
    /// </summary>
    /// <returns></returns>
    Vector2 GetBoardingInput() {
        // Pad 0 wins when non-zero; otherwise pad 1 is read and then reset.
        Vector2 input = TouchButtonManager.GetAnalogData(0);
        if (input != Vector2.zero) {
            return input;
        }
        input = TouchButtonManager.GetAnalogData(1);
        TouchButtonManager.AnalogRefresh(1);
        return input;
    }



    /// <summary>
    /// 死んでいる時にBoardingUpdateを呼んだ時に起動。
    /// </summary>
    void BoardingDead() {
        InstallationWeaponExec.InitBoarding();
        return;
    }

    /// <summary>
    /// 降りるためなのでほぼ最小限の処理.
    /// </summary>
    void BoardingUpdateCommonTask() {

        // Reduced common task: on landing during a jump attack, skill_type 2 keeps the skill and
        // resets jumpCount, any other type stops. The sequence log and death and revival timers
        // behave as in updateCommonTask.
        if (this.isDead == false)
        {
            if (skillContoroler.isAttacking() && isJumping) {
                if (charCtrl.isGrounded && moveDirection.y <= 0)
                {
                    if (skillContoroler.UsingSkillElement.skill_type == 2)
                    {
                        jumpCount = 0;
                    }
                    else
                    { 
                        skillContoroler.StopSkill();
                    }
                }
            }
            attackCollisionManager.Update();
        }
        skillContoroler.Update();

        if (skillContoroler.isAttacking() == false) {
            skillChainLog.Clear();
            skillChainLogCnt = 0;
        }

        if (isDead && deadLogoutWaiting && deadRemTime <= Time.time) {
            deadLogoutWaiting = false;
        }
        else if (isRreviving && deadRemTime <= Time.time) {
            isRreviving = false;
        }


    }

    void SendBoardingNetWork(Vector3 pos, Vector3 rot) {
        // Records position, rotation and time for BoardingUpdate's change and 0.5 s checks.
        m_sent_pos = pos;
        this.sent_rotate = rot;
        m_sent_time = Time.time;
        netManager.SendMove(m_sent_pos, rot);
    }

    /// <summary>
    /// ShortcutButtonを回し、スキル使用可能なボタンを探し、スキルを発動させる処理。
    /// </summary>
    void BoardingSkillExec() {
        SkillInstance touchSkill = null;
        float touchTime = 0f;
        UpdateBoardingTouchSkill((SkillInstance skill, float time) => { touchSkill = skill; touchTime = time; });


        // Without a ready skill, stale reservations are cleared once no attack runs.
        if (touchSkill == null || !touchSkill.IsReadyInput) {
            if (this.skillContoroler.isAttacking() == false) {
                reservedContinuous = false;
                reservedChain = false;
            }

            return;
        }

        // BookingSkill may reserve a chain or repeat, but the skill is still started below and
        // StartSkill's own checks decide whether it runs.
        int chargeLv = BookingSkill(touchSkill, touchTime);


        if (this.skillContoroler.isAttacking() == false) {
            reservedContinuous = false;
            reservedChain = false;
        }
        playerCamera.SetWeaponShake(timeT, length, reverceTime);
        BoardingStartSkill(touchSkill, chargeLv, null, boardingWeapon.muzzleTrans.rotation.eulerAngles, boardingWeapon.muzzleTrans.position);
    }

    /// <summary>
    /// スキル入力を検出ののち、SkillTouchButtonControllerにセットする。
    /// 使用の可否はまだ判断しない。
    /// </summary>
    /// <param name="dst"></param>
    void UpdateBoardingTouchSkill(System.Action<SkillInstance, float> dst) {
        // Only Skill-kind buttons with an instance count. Releasing skill items 94 to 96 starts
        // deplaning and returns without reporting. Otherwise the last released button wins, and
        // cool time and charge display update for every such button.
        if (dst == null) {
            dst = (inst, time) => { return; };
        }
        SkillInstance touchSkill = null;
        float touchTime = 0f;
        // スキルの押下入力処理.
        for (int i = 0; i < shortcutButtonS.Length; ++i) {

            SkillInstance s = shortcutButtonS[i].skillInstance;
            if (shortcutButtonS[i].kind != ShortcutKind.Skill || s == null) {
                continue;
            }

            if (TouchButtonManager.Off((TouchButtonManager.ButtonType)(1 + i)) == true && !shortcutButtonS[i].pressCancel && shortcutButtonS[i].IsUnavailable == false && !shortcutButtonS[i].notUseButton) {
                if (s.SkillItemNo >= 94 && s.SkillItemNo <= 96) {
                    StartDeplaning();
                    TouchButtonManager.ButtonRefresh();
                    return;
                }
                touchSkill = s;
                touchTime = shortcutButtonS[i].TouchedTime;
            }
            shortcutButtonS[i].SetSkillCoolTime(s.CoolStartTime, s.CoolEndTime);

            UpdateSkillCharge(shortcutButtonS[i]);
        }

        dst.Invoke(touchSkill, touchTime);

        TouchButtonManager.ButtonRefresh();
    }

    /// <summary>
    /// スキルのチャージ時間を確認する物。
    /// </summary>
    /// <param name="touchButton"></param>
    void UpdateSkillCharge(UGUI.SkillTouchButtonController touchButton) {
        // The bar covers the current level: from when it began to when the next completes.
        // Example: level times 0.5 and 0.8, pressed at 10.0, now at level 1: bar from 10.5 to
        // 11.3. At max level it shows the charge effect and clears.
        System.Nullable<SkillAdjustStatus> adjustStatus = GetSkillAdjustStatus(touchButton.skillInstance.skillitem.skill_item_no);

        if (!touchButton.isPressing || touchButton.skillInstance.maxChargeLv <= 0) {
            touchButton.SetChargeTime(0, 0);
            return;
        }
        //ボタンを押して SkillTouchButtonController の touchButtonStartTime に時間入る。
        int chargeLv = touchButton.skillInstance.GetChargeLv(touchButton.TouchedTime, adjustStatus);
        if (chargeLv == 0) {
            touchButton.SetChargeTime(touchButton.TouchStartTime, touchButton.skillInstance.GetChargeTime(chargeLv, adjustStatus) + touchButton.TouchStartTime);
        } else if (chargeLv > 0 && chargeLv >= touchButton.skillInstance.maxChargeLv) {
            if (touchButton.chargeLv <= touchButton.skillInstance.maxChargeLv) {
                touchButton.ChargeEffectCreate(touchButton.skillInstance.maxChargeLv);
            }
            touchButton.SetChargeTime(0, 0);
        } else {
            float tmp = touchButton.TouchStartTime;
            for (int j = chargeLv - 1; j >= 0; j--) {
                tmp += touchButton.skillInstance.GetChargeTime(j, adjustStatus);
            }
            touchButton.SetChargeTime(tmp, touchButton.skillInstance.GetChargeTime(chargeLv, adjustStatus) + tmp);
        }
    }

    /// <summary>
    /// スキルの予約状態を決定する処理。
    /// </summary>
    /// <param name="bookingSkill"></param>
    /// <param name="touchTime"></param>
    /// <returns></returns>
    int BookingSkill(SkillInstance bookingSkill, float touchTime) {
        // Charge is computed as in Update. Mid-attack outside Appears and DelayAfterCast returns
        // 0; pressing the last started skill while the running one has derivation_type 1 reserves
        // a repeat and returns 0; otherwise a chain is reserved with its level.
        System.Nullable<SkillAdjustStatus> adjustStatus = GetSkillAdjustStatus(bookingSkill.skillitem.skill_item_no);

        float duration = Math.Min(touchTime, Time.time - bookingSkill.CoolEndTime);
        int chargeLv = bookingSkill.GetChargeLv(duration, adjustStatus);
        ShortCutManager.m_inst.SkillCoolingAdd(bookingSkill);
        if (this.skillContoroler.isAttacking()) {
            if (!this.skillContoroler.CheckSkillState(SkillState.Appears) && !this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast)) {
                return 0;
            }
            // 予備動作か時間差、もしくは詠唱立ち.
            // 連発判定.
            if (this.skillChainLog[this.skillChainLogCnt - 1] == bookingSkill &&
                this.skillContoroler.UsingSkillElement != null &&
                this.skillContoroler.UsingSkillElement.derivation_type == 1) {
                // 連続判定がtrueなら
                this.reservedContinuous = true;
                return 0;
            } else {
                // チェイン.
                this.reservedChainSkill = bookingSkill;
                this.reservedChain = true;
                reservedChainChargeLv = chargeLv;
                return chargeLv;
            }
        }
        return chargeLv;
    }

    /// <summary>
    /// 表情がセットされており、且つ表情を開始していないとき、表情開始を送信する処理。
    /// </summary>
    void BoardingEmotionExec() {
        // Restarts the boarding emotion when none plays; while one plays, resends it with position
        // after emotionUpdateWaitTime.
        if (!isEmotioning) {
            StartEmotion(boardingEmotion);
            SendStartEmotion(boardingEmotion);
        } else {
            if (emotionIdlingResTime < Time.time && boardingEmotion != null) {
                SendBoardingNetWork(transform.position, boardingWeapon.rotate);
                SendStartEmotion(boardingEmotion);
            }
        }
    }

    /// <summary>
    /// Set by StartDeplaning, cleared by the deplaning coroutine's callback and by Boarding;
    /// BoardingUpdate does nothing while it is true.
    /// </summary>
    bool isDeplaningNow = false;
    void StartDeplaning() {
        isDeplaningNow = true;
        StartCoroutine(InstallationWeaponExec.DeplaningExec(() => { isDeplaningNow = false; }));

    }

    /// <summary>
    /// Escキーならtrueを返す物。
    /// </summary>
    /// <returns></returns>
    bool CheckBoardingBackKey() {
        // Escape counts only on release, with the main UI visible and no connecting dialog.
        if ((UIManager.MainUIVisible == true) && 
            (ConnectingDialogBase.Inst == null) && 
            (Input.GetKeyUp(KeyCode.Escape))) {
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// スキルに紐づくオート装備セットが存在した場合の自動おまかせ設定
    /// </summary>
    void StartChangeEquipSet(SkillInstance inputSkillInst) {

        // Runs only for SwitchingEquip skill items, not when PvController fixes the avatar for the
        // player's team, and not while another set change runs.
        if ((GameConstants.SkillLearningYype)inputSkillInst.skillitem.trigger != GameConstants.SkillLearningYype.SwitchingEquip) {
            return;
        }

        if ( PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType))
        {
            //固定アバターならアバター変更を行わない。
            return;
        }

        if (this.waitAvaterSet) {
            return;
        }

        StartCoroutine(StartChangeEquipSetInternal());

    }

    /// <summary>
    /// スキルに紐づくオート装備セットが存在した場合の自動おまかせ設定内部
    /// </summary>
    /// <returns></returns>
    IEnumerator StartChangeEquipSetInternal() {

        // Rotates the stored set number, wrapping to 1. Example: with the default maximum 3,
        // stored 1 gives 2, stored 2 gives 3, stored 3 or missing (-1) gives 1.
        int equipSetMaxNo = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX) ?? 3;

        string currentEquipSetKey = "EquipSetNo" + fieldPlayer.playerNo;

        int currentEquipSetNo = PlayerPrefs.GetInt(currentEquipSetKey, -1);

        // 存在しないなら初期値
        if (currentEquipSetNo <= 0 || currentEquipSetNo >= equipSetMaxNo) {
            currentEquipSetNo = 1;
        } else {
            currentEquipSetNo++;
        }

        this.waitAvaterSet = true;

        EquipSetEquipResponse equipsetRes = null;

        yield return CommonApi.EquipSetEquipStart((EquipSetEquipResponse dst) =>
        {
            equipsetRes = dst;
        }, currentEquipSetNo, true, false);

        // On SUCCESS the set is saved, set 1 from the current equipment and others from empty
        // lists of 10 equip and 9 avatar slots, then equipped again.
        if (equipsetRes.result == ServerApiResult.SUCCESS)
        {
            long[] equipList = null;
            long[] avatarList = null;

            if (currentEquipSetNo == 1)
            {
                yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket dst) =>
                {
                    equipList = dst.inEquipItemList;
                    avatarList = dst.avatarItemList;
                });
            }
            else
            {
                equipList = new long[10];
                avatarList = new long[9];
            }

            yield return CommonApi.EquipSetSaveStart((EquipSetSaveResponse dst) =>
            {
                return;
            }, currentEquipSetNo, equipList, avatarList);

            yield return CommonApi.EquipSetEquipStart((EquipSetEquipResponse dst) =>
            {
                equipsetRes = dst;
            }, currentEquipSetNo, true, false);

        }

        // Only a final NO_CHANGE result stores the new set number and refreshes; any other result
        // clears the busy flag and stops.
        if (equipsetRes.result != ServerApiResult.NO_CHANGE)
        {
            this.waitAvaterSet = false;
            yield break;

        }

        PlayerPrefs.SetInt(currentEquipSetKey, currentEquipSetNo);

        //装備が切り替わった時に一定時間(5秒+通信時間)スキルを使用できない処理
        ShortCutManager.m_inst.SetForceNotUseSkill(5f);

        // Reloads equipment and inventory, rechecks shortcut skills against them, then rebuilds
        // the avatar in a separate coroutine.
        EquipListResponsePacket res = null;
        yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket dst) =>
        {
            res = dst;
        });

        InventoryListResponsePacket.Bag[] bag = null;
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket _obj) =>
        {
            bag = _obj.inBag;
        });

        yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck(bag, res, 60, false);

        StartCoroutine(AvatarUtil.SetAvatarTask(this, res, bag));

        // The busy flag clears once the avatar coroutine is launched, not when it finishes.
        this.waitAvaterSet = false;
    }

    /// <summary>
    /// アバターセットの切り替え
    /// </summary>
    void StartChangeAvatarSet()
    {
        // Same guards as StartChangeEquipSet except the trigger check; reached from the avatar-set
        // emotion in Update.
        if (PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType))
        {
            //固定アバターならアバター変更を行わない。
            return;
        }

        if (this.waitAvaterSet)
        {
            return;
        }


        StartCoroutine(StartChangeAvatarSetInternal());
    }

    /// <summary>
    /// アバターセットの切り替え内部
    /// </summary>
    /// <returns></returns>
    IEnumerator StartChangeAvatarSetInternal()
    {
        // Same rotation as the equip version but under the AvatarSetNo key, with the equip request
        // flags swapped to false, true.
        int equipSetMaxNo = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX) ?? 3;

        string currentEquipSetKey = "AvatarSetNo" + fieldPlayer.playerNo;

        int currentEquipSetNo = PlayerPrefs.GetInt(currentEquipSetKey, -1);

        // 存在しないなら初期値
        if (currentEquipSetNo <= 0 || currentEquipSetNo >= equipSetMaxNo)
        {
            currentEquipSetNo = 1;
        }
        else
        {
            currentEquipSetNo++;
        }

        this.waitAvaterSet = true;

        EquipSetEquipResponse equipsetRes = null;

        yield return CommonApi.EquipSetEquipStart((EquipSetEquipResponse dst) =>
        {
            equipsetRes = dst;
        }, currentEquipSetNo, false, true);

        if (equipsetRes.result == ServerApiResult.SUCCESS)
        {
            long[] equipList = null;
            long[] avatarList = null;

            if (currentEquipSetNo == 1)
            {
                yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket dst) =>
                {
                    equipList = dst.inEquipItemList;
                    avatarList = dst.avatarItemList;
                });
            }
            else
            {
                equipList = new long[10];
                avatarList = new long[9];
            }

            yield return CommonApi.EquipSetSaveStart((EquipSetSaveResponse dst) =>
            {
                return;
            }, currentEquipSetNo, equipList, avatarList);

            yield return CommonApi.EquipSetEquipStart((EquipSetEquipResponse dst) =>
            {
                equipsetRes = dst;
            }, currentEquipSetNo, false, true);

        }

        if (equipsetRes.result != ServerApiResult.NO_CHANGE)
        {
            this.waitAvaterSet = false;
            yield break;

        }

        PlayerPrefs.SetInt(currentEquipSetKey, currentEquipSetNo);

        //装備が切り替わった時に一定時間(5秒+通信時間)スキルを使用できない処理
        ShortCutManager.m_inst.SetForceNotUseSkill(5f);

        EquipListResponsePacket res = null;
        yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket dst) =>
        {
            res = dst;
        });

        InventoryListResponsePacket.Bag[] bag = null;
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket _obj) =>
        {
            bag = _obj.inBag;
        });

        yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck(bag, res, 60, false);

       
        StartCoroutine(AvatarUtil.SetAvatarTask(this, res, bag));

        this.waitAvaterSet = false;
    }

    /// <summary>
    /// 移動床関係の再構築処理
    /// </summary>
    public void UpdateMoveFloorController(bool hasMoveFloor)
    {
        // The old handler is torn down before replacement; an enabled handler gets the player's
        // transform, the disabled one is built without it.
        this.moveFloor.OnDestroy();

        MoveFloor tmpMoveFloor;
        if (hasMoveFloor)
        {
            tmpMoveFloor = new MoveFloorEnable(this.transform);
        }
        else
        {
            tmpMoveFloor = new MoveFloorDisable();
        }
        this.moveFloor = tmpMoveFloor;
    }

    //===============================================================
    /// <summary>
    /// デバッグ表示用の処理
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void BoostDebug()
    {
    }
}
