/*
 * Drives one character on the field each frame: the own player, other players set up by InitOPC,
 * and monsters set up by InitMob. Update reads the head of a queue of network-fed inputs (jump,
 * roll, skill approach, cast or invoke, emotes) and starts at most one of them per frame. It then
 * calls updateCommonTask, which advances the skill, roll, emote, sheathe, landing and jump states
 * and applies gravity, collision-adjusted movement and ground snapping. Timed buffs in buf,
 * passive values in passib and optional server values in serverStatus are merged every frame into
 * finalStatus, which sets the walk and run speeds, the rate multipliers, hiding and avatar scale.
 * Avatars load asynchronously: a temporary model is shown first, ReserveSetAvatarTask queues the
 * real one, UpdateSetAvatarTask lets only one load run at a time across all instances, and
 * SetAvatar wires up bones, clips and weapons.
 */
using System;
using System.Collections;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Globalization;
using Avabel.AutoGuide;

using UnityEngine;

/// <summary>
/// Unity drives this component through Awake, Start, Update and FixedUpdate. AttackElementNo and
/// featureType cast this to PlayerController, so the own player's controller is expected to be that
/// subclass.
/// </summary>
public class FieldPlayerController : MonoBehaviour
{
    /// <summary>
    /// Backing store for WvWObjectInfo; nothing else in this class reads it.
    /// </summary>
    private WvWObjectElement wvwObjectInfo;

	/// <summary>
	/// These three managers are resolved in StartSequential_FPC, from SceneManager when one exists
	/// and otherwise by searching the scene.
	/// </summary>
	protected NetManager netManager;
	protected FieldPlayerManager fldPlManager;
	protected EffectManager effManager;

    /// <summary>
    /// Shortcut to the global data tables (skills, system motions, emotions) that the methods below
    /// look up.
    /// </summary>
    protected GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;

	/// <summary>
	/// Shared by all instances. SetLightDirection fills it in radians from the scene light, and
	/// each avatar or mob model receives it through AttachLightDirection when it is loaded.
	/// </summary>
	protected static Vector3 LightDirection;

	protected static readonly string LightObjectName = "main light";

    /// <summary>
    /// Takes the oldest entry of reserveSkills with the given action type out of the list and
    /// returns it, or returns null when none matches. Remove is followed at once by return, so the
    /// foreach enumerator is never advanced over the changed list.
    /// </summary>
    private System.Nullable<FieldPlayerController.ReserveSkillInfo> GetReserveSkillInfo(ActionInputType in_actionType)
    {
        foreach (FieldPlayerController.ReserveSkillInfo ret in reserveSkills)
        {
            if (in_actionType == ret.actionType)
            {
                reserveSkills.Remove(ret);
                return ret;
            }
        }
        return null;
    }

    public SeatNo seatId;
    public FieldPlayer fieldPlayer;

    public WvWObjectElement WvWObjectInfo
    {
        get
        {
            return wvwObjectInfo;
        }
        set
        {
            wvwObjectInfo = value;
        }
    }

	public SeatNo PlayerSummonerSeatNo{
		get{ return playerSummonerSeatNo; }
		set{ playerSummonerSeatNo = value; }
	}

    /// <summary>
    /// A character counts as a summon when its summoner seat number is above zero; seat 0 is
    /// treated as having no summoner.
    /// </summary>
    public bool IsPlayerSummon
    {
		get{ return (int)playerSummonerSeatNo > 0;}
    }

    /// <summary>
    /// The backing field starts as true and nothing in this class changes it.
    /// </summary>
    public bool isPermitDispSummon
    {
        get
        {
            return _isPermitDispSummon;
        }
        set
        {
            _isPermitDispSummon = value;
        }
    }

    private SeatNo playerSummonerSeatNo;

    private bool _isPermitDispSummon = true;

    /// <summary>
    /// Set by InitMob and cleared by InitPC. It selects the mob paths for animation lookup,
    /// collision, movement and death effects.
    /// </summary>
    public bool isMob = false;
	/// <summary>
	/// Set by InitOPC. Such characters check their party membership every frame in Update.
	/// </summary>
	public bool isOPC = false;
    /// <summary>
    /// Never set to true here. When it is true, Init, StartSequential_FPC and InitOPC create no
    /// shadow.
    /// </summary>
    protected bool isObjNPC = false;

    //==========================================================================
    // WvWプレイ情報スタート
    //==========================================================================
    private WvWData wvwPlayerData = null;

    public WvWData WvWPlayerData
    {
        get
        {
            return this.wvwPlayerData;
        }
    }

    /// <summary>
    /// Builds WvW data from a rank id and this character's team. Null is passed as the default, so
    /// WvWPlayerData stays null when the team value is not an eGroupKind or the rank is unknown.
    /// </summary>
    public void SetWvWPlayerData(int rank_id)
    {
        this.wvwPlayerData = WvWData.Create(rank_id, (int)this.fieldPlayer.teamType, null);
    }

    public class WvWData
    {
        /// <summary>
        /// Private, so instances only come from Create, which validates its input first.
        /// </summary>
        private WvWData() { }

        public int RankId
        {
            get
            {
                return this.rank_id;
            }
        }
        private int rank_id;

        public WvWPrepareWindow.eGroupKind WvWTeamType
        {
            get
            {
                return wvwTeamType;
            }
        }
        private WvWPrepareWindow.eGroupKind wvwTeamType;

        /// <summary>
        /// Enum.IsDefined guards the int-to-enum cast. An undefined team value returns defaultData
        /// without looking at the rank.
        /// </summary>
        public static WvWData Create(int rank_id, int wvwTeamType, WvWData defaultData = null)
        {
            if (System.Enum.IsDefined(typeof(WvWPrepareWindow.eGroupKind), wvwTeamType))
            {
                return Create(rank_id, (WvWPrepareWindow.eGroupKind)wvwTeamType, defaultData);
            }
            return defaultData;
        }

        /// <summary>
        /// Only ranks present in wvwRankData produce an instance; otherwise defaultData is returned
        /// unchanged.
        /// </summary>
        public static WvWData Create(int rank_id, WvWPrepareWindow.eGroupKind wvwTeamType, WvWData defaultData = null)
        {
            if(GlobalResources.GLOBAL_RESOURCES.wvwRankData.IsExist(rank_id))
            {
                return new WvWData() { rank_id = rank_id, wvwTeamType = (WvWPrepareWindow.eGroupKind)wvwTeamType };
            }
            return defaultData;
        }

    }
    //==========================================================================
    // WvWプレイ情報エンド
    //==========================================================================

    public bool IsMob
    {
        get
        {
            return isMob;
        }
    }

    public bool IsOPC
    {
        get
        {
            return isOPC;
        }
    }

    public bool IsObjNpc
    {
    	get {
    		return isObjNPC;
    	}
    }
    /// <summary>
    /// Backing field for isOwnPC; only subclasses can write it.
    /// </summary>
    private bool b_is_own_pc = false;
    public bool isOwnPC
    {
        get
        {
            return b_is_own_pc;
        }
        protected set
        {
            b_is_own_pc = value;
        }
    }

    /// <summary>
    /// Table row for a mob, set by InitMob. Many mob paths read it without a null check once isMob
    /// is set.
    /// </summary>
    public Monster monster = null;
    /// <summary>
    /// The instantiated mob model; InitMob also stores it as the avatar.
    /// </summary>
    public GameObject mobObject;
    /// <summary>
    /// Lazy cache for IsWvWObject; it stays null until the first read.
    /// </summary>
    private System.Nullable<bool> isWvWObject = null;
    /// <summary>
    /// Evaluated once and cached. Because &amp;&amp; binds tighter than ||, it is true when the
    /// character has a team and the monster number minus the team value is a WvW object, or when
    /// the raw monster number is one. A read before monster and fieldPlayer are set caches false
    /// for the rest of the object's life.
    /// </summary>
    public bool IsWvWObject
    {
        get
        {
            if (isWvWObject != null)
                return isWvWObject.Value;

            if (this.monster == null || this.fieldPlayer == null)
                isWvWObject = false;
            else
                isWvWObject = fieldPlayer.teamType != GameConstants.TeamType.NONE && GlobalResources.GLOBAL_RESOURCES.wvwObjectData.IsWvWMobObject(monster.monster_no - (int)fieldPlayer.teamType) || GlobalResources.GLOBAL_RESOURCES.wvwObjectData.IsWvWMobObject(monster.monster_no);
            return isWvWObject.Value;
        }
    }
    //==========================================================================
    // 固定アバターフラグ
    //==========================================================================
    public enum FixedAvatarType
    {
        /// <summary>
        /// None is the default. Player and Monster mark a fixed avatar, and Monster also sends
        /// GetSysMotion to the mob motion table.
        /// </summary>
        None = 0,
        Player,
        Monster,
    };
    public FixedAvatarType fixedAvatarType { get; set; }
    public bool isFixedAvatarPlayer { get { return this.fixedAvatarType == FixedAvatarType.Player; } }
    public bool isFixedAvatarMonster { get { return this.fixedAvatarType == FixedAvatarType.Monster; } }

    //==========================================================================
    // 接地判定調整フラグ
    //==========================================================================
    public bool isCalcGround
    {
        // The own PC, a jumping character and an enabled PvController always compute ground. Every
        // other character flips b_is_last_ground on each read, so its collision adjustment in
        // updateCommonTask runs on every other read. The setter and the parity of st_calc_ground
        // stagger characters so that about half of them take each phase.
        get
        {
            if (this.isOwnPC || isJumping || PvController.isEnable)
            {
                return true;
            }
            this.b_is_last_ground = !this.b_is_last_ground;
            return b_is_last_ground;
        }
        private set
        {
            this.b_is_last_ground = value;
        }
    }
    private bool b_is_last_ground = false;

    //==========================================================================
    // 二段床判定調整フラグ
    //==========================================================================
    public bool isEnableMoveTo
    {
        // When this is true, movement goes through CharacterController.Move and is stopped by
        // colliders. When it is false, updateCommonTask adds the movement to the position
        // directly, so characters do not block one another.
        get
        {
            return (this.isOwnPC || PvController.isEnable || SceneManager.isDualFloorField || this.blowedEnable || SceneManager.hasMoveFloor);
        }
    }

    public CharacterController charCtrl;
    public Animation charAnim;
    public Animation masterAnim;
    /// <summary>
    /// Every transform under the avatar or mob model, searched by name in getBone; it stays null
    /// until a model is set.
    /// </summary>
    private Transform[] allTransforms;
    public Transform masterBone;
    /// <summary>
    /// The Hips bone of the model. Shake, shadow, water height and collision height all use it as
    /// the model's reference point.
    /// </summary>
    protected Transform viewModelTrans;
    private Transform rightWeaponTrans;
    private Transform leftWeaponTrans;
    protected GameObject shadowObj;
    public OverheadPanel.OverheadPanelFPC overheadPanel;
    private Renderer viewModelRenderer;
    private GameObject objectCollision;
    private Effect.LowerBodyEffectController lowerBodyEffect;
    /// <summary>
    /// Created in Awake. It receives conditions and buffs and is updated once per frame in
    /// updateCommonTask.
    /// </summary>
    private FieldPlayerConditionManager m_condition_manager;
    /// <summary>
    /// Timed buffs. Each value counts only while its rest time is above zero, and the rest times
    /// tick down in updateCommonTask.
    /// </summary>
    private IncompleteBufInfo buf;
    /// <summary>
    /// Passive bonuses that are added to charge speed and move speed.
    /// </summary>
    private IncompletePassibInfo passib;
    /// <summary>
    /// Optional server values. Any non-null field overrides the value derived from buffs in
    /// finalStatus.
    /// </summary>
    private IncompleteStatusInfo serverStatus;
    /// <summary>
    /// Holds the values merged each frame in updateCommonTask. The rate properties, speeds, hiding
    /// and scale all read from it.
    /// </summary>
    private StatusInfo finalStatus;
    /// <summary>
    /// True while the model is hidden because of the hide state. HideExec and
    /// ChangeModelRendererForHide keep it in step with the renderers.
    /// </summary>
    private bool isChangedModelDisplayForHide;

    public GameObject ShadowObj
    {
        get
        {
            return this.shadowObj;
        }
    }

	private NavMeshObstacle _navMeshObstacle;
	public NavMeshObstacle navMeshObstacle {
		get {
			return _navMeshObstacle;
		}
		private set {
			_navMeshObstacle = value;
		}
	}

    protected void SetViewModelRenderer(Renderer renderer)
    {
        viewModelRenderer = renderer;
    }

    /// <summary>
    /// Write-only access that lets subclasses replace the bone list searched by getBone.
    /// </summary>
    protected Transform[] all_transform
    {
        set
        {
            allTransforms = value;
        }
    }

    public Transform right_weapon_transform
    {
        get
        {
            return rightWeaponTrans;
        }
    }

    public Transform left_weapon_transform
    {
        get
        {
            return leftWeaponTrans;
        }
    }

    /// <summary>
    /// Returns false when no renderer has been found yet.
    /// </summary>
    public bool IsModelRender
    {
        get
        {
            if (viewModelRenderer != null)
                return viewModelRenderer.enabled;
            return false;
        }
    }

    protected FieldPlayerConditionManager condition_manager
    {
        get
        {
            return m_condition_manager;
        }
        set
        {
            m_condition_manager = value;
        }
    }

    /// <summary>
    /// Returns the raw speed buff value even after its rest time has run out.
    /// </summary>
    public float Buf_speed_val
    {
        get
        {
            return buf.speed_val;
        }
    }

    public void InitBufInfo()
    {
        buf = new IncompleteBufInfo();
    }

    /// <summary>
    /// The arguments are passed to SetHideTime in its (walkRate, time) order, which is the reverse
    /// of this method's order.
    /// </summary>
    public void SetBuf_HideRestTimeWalkRate(float _time_sec, float _speed)
    {
        SetHideTime(_speed, _time_sec);
    }

    private void set_buf_chargeSpeed_time(float _t)
    {
        this.buf.chargeSpeed_restTime = _t;
    }

    private void set_buf_hide_time(float _t)
    {
        this.buf.hide_restTime = _t;
    }

    private void set_buf_rangeRate_time(float _t)
    {
        this.buf.rangeRate_restTime = _t;
    }

    private void set_buf_collisionRate_time(float _t)
    {
        this.buf.collisionRate_restTime = _t;
    }

    private void set_buf_weaponRate_time(float _t)
    {
        this.buf.weaponRate_restTime = _t;
    }

    private void set_buf_armorRate_time(float _t)
    {
        this.buf.armorRate_restTime = _t;
    }

    /// <summary>
    /// Copies the buff struct field by field, so the caller gets a snapshot that later ticks do not
    /// change.
    /// </summary>
    public void CopyBufInfo(out IncompleteBufInfo _bufInfo)
    {
        _bufInfo.speed_restTime = this.buf.speed_restTime;
        _bufInfo.speed_val = this.buf.speed_val;
        _bufInfo.attackSpeed_restTime = this.buf.attackSpeed_restTime;
        _bufInfo.attackSpeed_val = this.buf.attackSpeed_val;
        _bufInfo.coolSpeed_restTime = this.buf.coolSpeed_restTime;
        _bufInfo.coolSpeed_val = this.buf.coolSpeed_val;
        _bufInfo.castSpeed_restTime = this.buf.castSpeed_restTime;
        _bufInfo.castSpeed_val = this.buf.castSpeed_val;

        _bufInfo.chargeSpeed_restTime = this.buf.chargeSpeed_restTime;
        _bufInfo.chargeSpeed_val = this.buf.chargeSpeed_val;
        _bufInfo.rangeRate_restTime = this.buf.rangeRate_restTime;
        _bufInfo.rangeRate_val = this.buf.rangeRate_val;
        _bufInfo.collisionRate_restTime = this.buf.collisionRate_restTime;
        _bufInfo.collisionRate_val = this.buf.collisionRate_val;
        _bufInfo.weaponRate_restTime = this.buf.weaponRate_restTime;
        _bufInfo.weaponRate_val = this.buf.weaponRate_val;
        _bufInfo.armorRate_restTime = this.buf.armorRate_restTime;
        _bufInfo.armorRate_val = this.buf.armorRate_val;
        _bufInfo.hide_restTime = this.buf.hide_restTime;
        _bufInfo.hide_walkRate = this.buf.hide_walkRate;
        _bufInfo.scale_restTime = this.buf.scale_restTime;
        _bufInfo.scale_val = this.buf.scale_val;
    }



    /// <summary>
    /// Unless the server overrides moveSpeed, the passive move speed is added to the buffs in
    /// updateCommonTask.
    /// </summary>
    public void SetPassib_moveSpeed(float _v)
    {
        this.passib.moveSpeed = _v;
    }

    public void SetPassib_chargeSpeed(float _v)
    {
        this.passib.chargeSpeed = _v;
    }

    public void CopyPassibInfo(out IncompletePassibInfo _pi)
    {
        _pi.moveSpeed = this.passib.moveSpeed;
        _pi.chargeSpeed = this.passib.chargeSpeed;
    }

    public void InitPassibInfo()
    {
        passib = new IncompletePassibInfo();
    }

	public void InitServerStatus() {
		this.serverStatus = new IncompleteStatusInfo();
	}

	/// <summary>
	/// The nullable fields are copied as they are, so null still means the server gives no
	/// override.
	/// </summary>
	public void CopyServerStatus( out IncompleteStatusInfo _si ) {
		_si.hidding = this.serverStatus.hidding;
		_si.attackSpeed = this.serverStatus.attackSpeed;
		_si.coolSpeed = this.serverStatus.coolSpeed;
		_si.castSpeed = this.serverStatus.castSpeed;
		_si.chargeSpeed = this.serverStatus.chargeSpeed;
		_si.rangeRate = this.serverStatus.rangeRate;
		_si.collisionRate = this.serverStatus.collisionRate;
		_si.moveSpeed = this.serverStatus.moveSpeed;
		_si.avatarScale = this.serverStatus.avatarScale;
	}

    public void SetServerStatus_hidding(bool _b)
    {
        this.serverStatus.hidding = _b;
    }

    /// <summary>
    /// Virtual so subclasses can react. A non-null value replaces the buff value in finalStatus on
    /// the next updateCommonTask.
    /// </summary>
    public virtual void SetServerStatus_attackSpeed(float _v)
    {
        this.serverStatus.attackSpeed = _v;
    }

    public virtual void SetServerStatus_coolSpeed(float _v)
    {
        this.serverStatus.coolSpeed = _v;
    }

    public virtual void SetServerStatus_castSpeed(float _v)
    {
        this.serverStatus.castSpeed = _v;
    }

    public virtual void SetServerStatus_chargeSpeed(float _v)
    {
        this.serverStatus.chargeSpeed = _v;
    }

    public virtual void SetServerStatus_rangeRate(float _v)
    {
        this.serverStatus.rangeRate = _v;
    }

    public virtual void SetServerStatus_collisionRate(float _v)
    {
        this.serverStatus.collisionRate = _v;
    }

    public virtual void SetServerStatus_moveSpeed(float _v)
    {
        this.serverStatus.moveSpeed = _v;
    }

    public virtual void SetServerStatus_avatarScale(float _v)
    {
        this.serverStatus.avatarScale = _v;
    }

    public void InitFinalStatus()
    {
        finalStatus = new StatusInfo();
    }

    /// <summary>
    /// This is a fractional bonus, not a speed. A value of 0.3 means 30% faster, applied as the
    /// ConstantData speed × (1 + value).
    /// </summary>
    public float finalStatusMoveSpeed
    {
        get
        {
            return this.finalStatus.moveSpeed;
        }
    }

    /// <summary>
    /// These setters write finalStatus fields that updateCommonTask never recomputes. The values
    /// persist until they are set again or InitFinalStatus or InitPC replaces the struct.
    /// </summary>
    public void SetFinalStatus_SuperArmorEnable(bool _b)
    {
        this.finalStatus.superarmor_enable = _b;
    }

    public void SetFinalStatus_SpCostAdd(int _ca)
    {
        this.finalStatus.sp_costAdd = _ca;
    }

    public void SetFinalStatus_SpCostAddRate(float _car)
    {
        this.finalStatus.sp_costAdd_rate = _car;
    }

    public void SetFinalStatus_RollingInvincibleTimeAdd(float _rta)
    {
        this.finalStatus.rolling_invincibleTimeAdd = _rta;
    }

    public void SetFinalStatus_RollingCoolTimeAdd(float _rcta)
    {
        this.finalStatus.rolling_coolTimeAdd = _rcta;
    }

    public void SetFinalStatus_AvatarScaleAdd(float _rcta)
    {
        this.finalStatus.avatar_scaleAdd = _rcta;
    }

    public void SetFinalStatus_vipCharaScaleAdd(float _rcta)
    {
        this.finalStatus.vip_chara_scale_add = _rcta;
    }

    /// <summary>
    /// These private setters are fed only by the per-frame merge in updateCommonTask.
    /// </summary>
    private void set_finalStatus_attackSpeed(float _as)
    {
        this.finalStatus.attackSpeed = _as;
    }

    private void set_finalStatus_castSpeed(float _cts)
    {
        this.finalStatus.castSpeed = _cts;
    }

    private void set_finalStatus_chargeSpeed(float _cgs)
    {
        this.finalStatus.chargeSpeed = _cgs;
    }

    private void set_finalStatus_collisionRate(float _clr)
    {
        this.finalStatus.collisionRate = _clr;
    }

    private void set_finalStatus_coolSpeed(float _cos)
    {
        this.finalStatus.coolSpeed = _cos;
    }

    private void set_finalStatus_hidding(bool _hid)
    {
        this.finalStatus.hidding = _hid;
    }

    private void set_finalStatus_rangeRate(float _rar)
    {
        this.finalStatus.rangeRate = _rar;
    }

    private void set_finalStatus_moveSpeed(float _mvs)
    {
        this.finalStatus.moveSpeed = _mvs;
    }

    /// <summary>
    /// Copies every field, including the fields that the per-frame merge does not touch.
    /// </summary>
    public void CopyFinalStatus(out StatusInfo _finalStatus)
    {
        _finalStatus.hidding = this.finalStatus.hidding;
        _finalStatus.attackSpeed = this.finalStatus.attackSpeed;
        _finalStatus.coolSpeed = this.finalStatus.coolSpeed;
        _finalStatus.castSpeed = this.finalStatus.castSpeed;
        _finalStatus.chargeSpeed = this.finalStatus.chargeSpeed;
        _finalStatus.rangeRate = this.finalStatus.rangeRate;
        _finalStatus.collisionRate = this.finalStatus.collisionRate;
        _finalStatus.moveSpeed = this.finalStatus.moveSpeed;
        _finalStatus.rolling_coolTimeAdd = this.finalStatus.rolling_coolTimeAdd;
        _finalStatus.rolling_invincibleTimeAdd = this.finalStatus.rolling_invincibleTimeAdd;
        _finalStatus.superarmor_enable = this.finalStatus.superarmor_enable;
        _finalStatus.sp_costAdd = this.finalStatus.sp_costAdd;
        _finalStatus.sp_costAdd_rate = this.finalStatus.sp_costAdd_rate;
        _finalStatus.avatar_scaleAdd = this.finalStatus.avatar_scaleAdd;
        _finalStatus.vip_chara_scale_add = this.finalStatus.vip_chara_scale_add;
    }

    /// <summary>
    /// Turns the fractional bonus into a multiplier: a finalStatus.attackSpeed of 0.15 gives 1.15,
    /// and 0 gives 1. The cool, cast, charge, range and collision properties below follow the same
    /// 1 + bonus rule.
    /// </summary>
    [HideInInspector]
    public float attackSpeed
    {
        get
        {
            return 1f + finalStatus.attackSpeed;
        }
    }

    [HideInInspector]
    public float coolSpeed
    {
        get
        {
            return 1f + finalStatus.coolSpeed;
        }
    }

    [HideInInspector]
    public float castSpeed
    {
        get
        {
            return 1f + finalStatus.castSpeed;
        }
    }

    [HideInInspector]
    public float chargeSpeed
    {
        get
        {
            return 1f + finalStatus.chargeSpeed;
        }
    }

    [HideInInspector]
    public float rangeRate
    {
        get
        {
            return 1f + finalStatus.rangeRate;
        }
    }

    [HideInInspector]
    public float collisionRate
    {
        get
        {
            return 1f + finalStatus.collisionRate;
        }
    }

    /// <summary>
    /// True when the server says so, or otherwise while the hide buff has time left.
    /// </summary>
    public bool isHiding
    {
        get
        {
            return this.finalStatus.hidding;
        }
    }

    /// <summary>
    /// Compared with isPartyMember in Update, so that the avatar is reloaded at a new quality only
    /// on the frame when membership changes.
    /// </summary>
    private bool isPartyMemberPrevFrame = false; //前フレームのパーティーメンバー判定

    private bool isPartyMember = false; //パーティメンバー判定
    public bool IsPartyMember
    {
        get
        {
            return this.isPartyMember;
        }
    }

    /// <summary>
    /// Forwards the three callbacks to the skill controller unchanged.
    /// </summary>
    public void SkillControllerParamAT(Action<float> _atkSpeed, Action<float> _castSpeed, Action<float> _momvSpeed)
    {
        this.skillContoroler.ParamAT(_atkSpeed, _castSpeed, _momvSpeed);
    }

    /// <summary>
    /// False until the first position arrives. Until then SetMoveTo teleports instead of setting a
    /// walk target.
    /// </summary>
    private bool isInitializedPos = false;

    /// <summary>
    /// The Time.time at which IsAlive turns false. ResetAliveTime pushes it forward, Kill and
    /// KillException set it to the end of the death or fade, and Update sets it to 0 after a fall
    /// through the world.
    /// </summary>
    private float remTime;

    /// <summary>
    /// Seconds a character stays alive after each ResetAliveTime.
    /// </summary>
    public float aliveTime = 30.0f;
    /// <summary>
    /// InitMob replaces this with the length of the mob's dead clip.
    /// </summary>
    protected float deadAnimTime = 5.0f;

    public bool isDead = false;
    /// <summary>
    /// Length of the alpha fade at the end of remTime.
    /// </summary>
    private float fadeOutTime = 1f;

    public bool IsDead
    {
        get
        {
            return isDead;
        }
    }

    /// <summary>
    /// Loaded once in Awake and shared by all instances. Kill spawns deathEffectBoss when
    /// monster.scale is 1 and deathEffect otherwise.
    /// </summary>
    private static GameObject deathEffect = null;
    private static GameObject deathEffectBoss = null;

    /// <summary>
    /// While this is true, animation speeds stay at 0 and updateCommonTask skips gravity, movement
    /// and blow-back. It ends once Time.time reaches hitStopEndTime.
    /// </summary>
    protected bool isHitStoping = false;
    protected float hitStopEndTime = 0f;

    /// <summary>
    /// The kinds of queued actions. Update acts on the head of inputTypeQueue.
    /// </summary>
    public enum ActionInputType
    {
        NoInput,
        JumpFrom,
        Rolling,
        CastSpell,
        AdjustMove,
        InvokeSkill,
        EmotionStart,
        EmotionEnd,
    };

    /// <summary>
    /// Logical animations. GetSysMotion maps them to clips, and their numeric value indexes
    /// mobSysMotionDic.
    /// </summary>
    public enum ActionAnimationType
    {
        None,
        Standby,
        Walk,
        Run,
        JumpBegin,
        Jumping,
        JumpEnd,
        Step,
        Dead,
        DeadDown,
        Damage,
        Blowed,
    };

    /// <summary>
    /// A fixed FIFO of ten slots, with inputTypeQueueCnt holding the number of used slots.
    /// </summary>
    private ActionInputType[] inputTypeQueue = new ActionInputType[10];
    private int inputTypeQueueCnt = 0;
    /// <summary>
    /// Gives an order index to the three skill inputs, read through GetStateOrder.
    /// </summary>
    private readonly ActionInputType[] stateOrder = new ActionInputType[]
    {
        ActionInputType.AdjustMove,
        ActionInputType.CastSpell,
        ActionInputType.InvokeSkill,
    };
    /// <summary>
    /// Returns the position in stateOrder, so CastSpell gives 1, or returns -1 for a type not
    /// listed.
    /// </summary>
    private int GetStateOrder(ActionInputType inType)
    {
        for (int i = 0; i < stateOrder.Length; ++i)
        {
            if (stateOrder[i] == inType)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Overwritten every frame in updateCommonTask with ConstantData.walkSpeed × (1 + the moveSpeed
    /// bonus), so values set here do not last.
    /// </summary>
    public float walkSpeed = 2;
    /// <summary>
    /// Like walkSpeed, this is recomputed every frame from ConstantData.runSpeed through
    /// SetRunSpeed.
    /// </summary>
    private float _runSpeed = 4.5f;

    public float runSpeed
    {
        get
        {
            return _runSpeed;
        }
        private set
        {
            _runSpeed = value;
        }
    }

    public void SetRunSpeed(float _v)
    {
        this.runSpeed = _v;
    }

    /// <summary>
    /// With jumpSpeed 9.5, the rise lasts 9.5/21 ≈ 0.45 s and peaks 9.5²/(2·21) ≈ 2.15 units above
    /// the start height.
    /// </summary>
    public float gravity = 21.0f;
    public readonly float jumpSpeed = 9.5f;
    /// <summary>
    /// stepSpeed is the roll speed, stepJumpSpeed is a small upward part added to the direction
    /// before it is scaled, and stepTime is the roll length in seconds.
    /// </summary>
    public readonly float stepSpeed = 6.5f;
    public readonly float stepJumpSpeed = 0.02f;
    public readonly float stepTime = 0.58f;
    public readonly float stepCoolTimeBase = 1.0f;
    //ローリングクールダウン。

    public float stepCoolTime
    {
        // The 1 s base plus the rolling_coolTimeAdd bonus; for example 1.0 + 0.2 gives 1.2 s.
        get
        {
            return this.stepCoolTimeBase + this.finalStatus.rolling_coolTimeAdd;
        }
    }

    /// <summary>
    /// Blow-back moves at this top speed. blowedBreakAccel, set in Awake as 2·2/0.5² = 16, slows it
    /// over the last blowedBreakDist units and the last blowedBreakTime seconds.
    /// </summary>
    public float blowedMaxVelocitySpeed = 15f;
    private float blowedBreakTime = 0.5f;
    private float blowedBreakDist = 2f;
    private float blowedBreakAccel;

    public float autoApproachSpeed
    {
        get
        {
            return 12.0f;
        }
    }

    public const float TIME_TIMEOUT_AUTOAPPROCH = 1f;

    /// <summary>
    /// Velocity in units per second. updateCommonTask multiplies it by deltaTime, and its y part
    /// carries gravity and the jump.
    /// </summary>
    public Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Extra velocity that lasts one frame, used for blow-back. It is cleared after each move, and
    /// a non-zero value marks the move target as unfinished.
    /// </summary>
    private Vector3 forceVelocity = Vector3.zero;
    /// <summary>
    /// Seconds spent blocked by another character while no action runs. It resets to 0 on any frame
    /// that is not blocked.
    /// </summary>
    public float moveCancelTime = 0;
    /// <summary>
    /// A character within 0.2 units of the ground counts as grounded for jumping, and near the
    /// ground it is pushed down to stay on it.
    /// </summary>
    protected float groundNearThreshold = 0.2f;
    protected bool isGroundedNear;
    /// <summary>
    /// Set while falling near the ground, so that the next move pushes down by groundNearThreshold.
    /// </summary>
    private bool forceGround = false;

    protected MoveFloor moveFloor
    {
        get;
        set;
    }

    // 地面の床の位置
    private Vector3 groundPos;
    /// <summary>
    /// groundPos is the last ground point: its x and z come from the position after moving, and its
    /// y comes from the ground ray.
    /// </summary>
    protected void setGroundPos(ref Vector3 _ground_pos)
    {
        this.groundPos = _ground_pos;
    }

    protected void setGroundPosY(float _y)
    {
        this.groundPos.y = _y;
    }

    protected void getGroundPos(out Vector3 _gndPos)
    {
        _gndPos = this.groundPos;
    }

    public float groundPosY
    {
        get
        {
            return this.groundPos.y;
        }
    }

    /// <summary>
    /// When this is true, updateCommonTask zeroes moveDirection and stops the jump rise.
    /// </summary>
    protected bool isFullStopGravity = false;
    public bool FullStopGravity
    {
        get { return this.isFullStopGravity; }
        set { this.isFullStopGravity = value; }
    }

    /// <summary>
    /// 0 on the ground. StartJump sets it to 1, or adds 1 when the character is already airborne.
    /// </summary>
    public int jumpCount = 0;
    public bool isJumping
    {
        get { return jumpCount > 0; }
    }

    /// <summary>
    /// Backing field of IsBoarding. When it is true, gravity and movement stop just as with
    /// FullStopGravity.
    /// </summary>
    protected bool jlb = false;
    public bool IsBoarding
    {
        get
        {
            return this.jlb;
        }
        set
        {
            this.jlb = value;
        }
    }

    /// <summary>
    /// False while walking toward moveToPos. SetMoveTo clears it, and DoMobWalking sets it again on
    /// arrival.
    /// </summary>
    private bool moveToPosFinished = true;
    private Vector3 moveToPos;
    /// <summary>
    /// The rotation an idle character turns to after a move.
    /// </summary>
    protected Vector3 moveEndRot;
    private const float MOVE_CON_INTERVAL_TIME = 1.0f;

    private Vector3 jumpFromPos;
    private float jumpDirectionX;
    private float jumpDirectionZ;
    private Vector3 rollingFromPos;
    private Vector3 rollingRotation;
    private Vector3 adjustMoveTargetPos;
    private Vector3 adjustMoveStartPos;
    private int emotionID;
    private int m_emotion_effect_random_value = -1;

    /// <summary>
    /// Length of the jump-begin clip, taken in SetAvatar from the jumpa motion. Once it has passed,
    /// the airborne loop cross-fades in.
    /// </summary>
    protected float jumpUpAnimTime = 0f;
    protected float jumpStartTime = 0f;
    protected float jumpStartHeight = 0f;
    /// <summary>
    /// The landing lock lasts 0.2 s, and isAnyAction is true during it.
    /// </summary>
    public float landingWaitTime = 0.2f;
    protected float landingStartTime = 0f;
    protected bool isLandingWaiting = false;


    /// <summary>
    /// isJumpRise is true while the height follows the computed rise curve. onJumpRiseMaxFrame
    /// marks the single frame at the peak, after which the vertical speed is set to 0.
    /// </summary>
    private bool isJumpRise = false;
    private bool onJumpRiseMaxFrame = false;

    /// <summary>
    /// If a falling jump keeps the same position for 0.1 s (see jumpRevisionMatchTime), the
    /// character is moved down by 5 units per second each frame until it moves again.
    /// </summary>
    [SerializeField]
    private float jumpRevisionBorderTime = 0.1f;
    [SerializeField]
    private float jumpRevisionValue = -5f;
    /// <summary>
    /// The position from the previous frame; updateCommonTask counts how long the position stays
    /// equal to it.
    /// </summary>
    private Vector3 oldPosision;
    private bool jumpRevisionFlag = false;
    private float jumpRevisionMatchTime = 0;

    public float getJumpStartTime()
    {
        return jumpStartTime;
    }

    public float getJumpStartHeight()
    {
        return jumpStartHeight;
    }

    public virtual bool IsAppersSkill()
    {
        return skillContoroler.CheckSkillState(SkillState.Appears);
    }

    public virtual SkillElement UsingSkillElement()
    {
        return skillContoroler.UsingSkillElement;
    }

    private bool ignore_range_disp;
    public bool IgnoreRangeDisp
    {
        get
        {
            return ignore_range_disp;
        }
        set
        {
            ignore_range_disp = value;
        }
    }

    public AttackCollisionManager attackCollisionManager;

    public float colisionRadius = 0.5f;
    public float colisionHeight = 1f;
    public float hitRadius = 0.8f;
    public float hitHeight = 1f;

    /// <summary>
    /// The hit cylinders. Players have one; InitMob resizes the array to the mob's number of damage
    /// areas.
    /// </summary>
    protected Cylinder[] damage_area_dataS = new Cylinder[] { new Cylinder(Vector3.zero, 0, 0, 0) };
    /// <summary>
    /// Set to dirty in every updateCommonTask, so damage_areaS recomputes at most once per frame
    /// and only when it is read.
    /// </summary>
    private bool damage_area_updated = true;
    public Cylinder[] damage_areaS
    {
        get
        {
            // Rebuilt only on the first read after it is marked dirty; later reads in the same
            // frame reuse the array.
            if (damage_area_updated)
            {
                damage_area_updated = false;

                // Mobs get one cylinder per damage area, at its bone plus the offset rotated by
                // the bone, with both radius and height equal to damage_radius. A bone that cannot
                // be found falls back to a cylinder at the character's position.
                if (IsMob)
                {
                    for (int i = 0; i < damage_area_dataS.Length; i++)
                    {
                        DamageArea area = monster.damage_area[i];
                        if (area == null || area.damage_radius == 0f)
                            continue;
                        Transform bone = getBone(area.bone_name);
                        if (bone == null)
                        {
                            damage_area_dataS[i] = new Cylinder(transform.position, hitRadius, hitHeight, i);
                        }
                        else
                        {
                            // SetTRS with zero translation and unit scale leaves a pure rotation.
                            // An offset of (0,0,1) on a bone turned 90° about Y therefore becomes
                            // (1,0,0).
                            Matrix4x4 rotMatrix;
                            rotMatrix = new Matrix4x4();
                            rotMatrix.SetTRS(Vector3.zero, bone.rotation, new Vector3(1, 1, 1));
                            Vector3 offset = new Vector3(area.position_x, area.position_y, area.position_z);
                            Vector3 position = bone.position + rotMatrix.MultiplyVector(offset);
                            float r = area.damage_radius;
                            damage_area_dataS[i] = new Cylinder(position, r, r, i);
                        }
                    }
                }
                else
                {
                    // Players get a single cylinder 1.1 units above the feet, using hitRadius and
                    // hitHeight.
                    Vector3 position = this.transform.position;
                    position.y += 1.1f;
                    damage_area_dataS[0] = new Cylinder(position, hitRadius, hitHeight, 0);
                }
            }
            return damage_area_dataS;
        }
    }

	public AvatarDisplay GetAvatar {
		get {
			return this.ava;
		}
	}

    public GameObject avatar
    {
        protected get
        {
            return m_avatar;
        }
        set
        {
            m_avatar = value;
        }
    }

    private System.Nullable<int> tempAvatarSexNo
    {
        get;
        set;
    }

    private int eventstaff_type = 0;

    public int EventstaffType
    {
        get
        {
            return this.eventstaff_type;
        }
        set
        {
            this.eventstaff_type = value;
        }
    }

    private int generalValue = 0;

    public int GeneralValue
    {
        get
        {
            return this.generalValue;
        }
        set
        {
            this.generalValue = value;
        }
    }

    public int stHpRate = 100;
    //Mob HP割合

    public string guildName = string.Empty;

    private static float? scaleAddUpperLimit = null;
    private static float? scaleAddLowerLimit = null;

    /// <summary>
    /// The getter returns the sum of the avatar and VIP scale bonuses.
    /// </summary>
    public float ScaleAdd
    {

        get
        {
            return this.finalStatus.avatar_scaleAdd + this.finalStatus.vip_chara_scale_add;
        }
        set
        {
            if (m_avatar == null)
            {
                return;
            }
            // Only the avatar part is clamped to the limits; the VIP part is added afterwards.
            // With an avatar value of 0.5 clamped to a limit of 0.3 and a VIP value of 0.1, the
            // model scale is 1.4. Nothing happens while there is no avatar.
            float tmp = Mathf.Clamp(value, ScaleAddLowerLimit, ScaleAddUpperLimit);

            this.SetFinalStatus_AvatarScaleAdd(tmp);

            float sizeAddEnd = 1f + this.finalStatus.avatar_scaleAdd + this.finalStatus.vip_chara_scale_add;
            m_avatar.transform.localScale = new Vector3(sizeAddEnd, sizeAddEnd, sizeAddEnd);
        }
    }

    /// <summary>
    /// Read once from constData and cached. The stored number is divided by 100, so 30 would give
    /// 0.3, and a missing entry gives 0.
    /// </summary>
    private static float ScaleAddUpperLimit
    {
        get
        {
            if (scaleAddUpperLimit == null)
            {
                var ele = GlobalResources.GLOBAL_RESOURCES.constData.Find("AvatarScaleUpperLimit");
                scaleAddUpperLimit = (ele == null) ? 0f : float.Parse(ele.value[0], CultureInfo.InvariantCulture) / 100f;
            }
            return scaleAddUpperLimit.Value;
        }
    }
    private static float ScaleAddLowerLimit
    {
        get
        {
            if (scaleAddLowerLimit == null)
            {
                ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find("AvatarScaleLowerLimit");
                scaleAddLowerLimit = (ele == null) ? 0f : float.Parse(ele.value[0], CultureInfo.InvariantCulture) / 100f;
            }
            return scaleAddLowerLimit.Value;
        }
    }

    int reincarnationCount = 0; //転生回数

    public virtual int ReincarnationCount
    {
        get
        {
            return this.reincarnationCount;
        }
        set
        {
            this.reincarnationCount = value;
        }
    }

    public bool isInHpBarViewDist
    {
        get; private set;
    }

    private float hpBarShowEndTime
    {
        get; set;
    }

    /// <summary>
    /// True for 5 seconds of unscaled time after SetHpBarShowStartTime.
    /// </summary>
    public bool isInBarShowTime
    {
        get
        {
            return hpBarShowEndTime > Time.unscaledTime;
        }
    }


    public void SetHpBarShowStartTime()
    {
        hpBarShowEndTime = Time.unscaledTime + 5f;
    }

    public virtual void IsInHpBarViewDist(bool isIn)
    {
        isInHpBarViewDist = isIn;
    }

    /// <summary>
    /// Re-initialises the lifebar, the icon or both as requested; with neither flag set, it only
    /// refreshes the display.
    /// </summary>
    public void LifeBarUpdate(bool nameUpdate, bool iconUpdate)
    {
        if (nameUpdate)
        {
            overheadPanel.InitLifebar();
        }
        if (iconUpdate)
        {
            overheadPanel.InitIcon();
        }
        if (!nameUpdate && !iconUpdate)
        {
            overheadPanel.UpdateDisplay();
        }
    }

    public Coroutine GuildInfoUpdate()
    {
        return StartCoroutine(UpdateGuildInfo());
    }
    /// <summary>
    /// Requests the profile for this player, copies its guild and alliance into the character, and
    /// then redraws the name and icon.
    /// </summary>
    private IEnumerator UpdateGuildInfo()
    {
        yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof) =>
        {
            // キャラが消された後に処理が帰ってくることがあるためnull判定
            if (fieldPlayer == null)
            {
                return;
            }
            this.guildName = prof.guild_name;
            this.fieldPlayer.guildNo = prof.guild_no;
            this.fieldPlayer.alliNo = prof.alli_no;

        }, this.fieldPlayer.playerNo);

        // ギルド所属状態を取得したので画面再描画
        LifeBarUpdate(true, true);

        yield break;
    }

    public bool IsCondtion()
    {
        return m_condition_manager.IsAnyCondition();
    }

    public bool IsNotActionCondition()
    {
        return m_condition_manager.IsNotAction();
    }

    /// <summary>
    /// Only positive costs are adjusted: cost + cost × rate (truncated) + the flat add, raised to
    /// at least 1. For example, 100 with rate 0.1 and add 5 gives 115, and 10 with rate -0.5 and
    /// add -8 gives -3, which becomes 1. Zero or negative input is returned unchanged.
    /// </summary>
    public int CalcSkillCost(int _sp)
    {
        if(_sp > 0)
        {
            _sp += (int)((float)_sp * this.finalStatus.sp_costAdd_rate) + this.finalStatus.sp_costAdd;
            _sp = Mathf.Clamp(_sp, 1, _sp);
        }

        return _sp;
    }

    /// <summary>
    /// The own PC reads the element from its PlayerController status, other players always give 0,
    /// and mobs use the monster's element. Anything else, including an own PC that is not a
    /// PlayerController, gives 0.
    /// </summary>
    public byte AttackElementNo
    {
        get
        {
            if (isOwnPC)
            {
                PlayerController player_controller = this as PlayerController;
                if (player_controller != null)
                {
                    return player_controller.playerStatus.atkElementNo;
                }
            }
            else
            {
                if (IsOPC)
                {
                    return 0;
                }
                else if (IsMob)
                {
                    if (monster != null)
                    {
                        return System.Convert.ToByte(monster.atk_element_no);
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Gives 0 unless this is a PlayerController.
    /// </summary>
    public virtual byte featureType
    {
        get
        {
            PlayerController player_controller = this as PlayerController;
            if (player_controller != null)
            {
                return player_controller.playerStatus.featureNo;
            }
            return 0;
        }
    }

    public SkillInstance.ActionState actionState
    {
        get
        {
            return isJumping ? SkillInstance.ActionState.Jumping : SkillInstance.ActionState.Standby;
        }
    }

    public bool IsSuperArmor
    {
        get
        {
            return finalStatus.superarmor_enable;
        }
    }

    public bool IsStepping
    {
        get
        {
            return this.isStepping;
        }
    }

    public bool IsSheathe()
    {
        return this.isSheathe;
    }

    public bool getIsEmotioning()
    {
        return this.isEmotioning;
    }

    /// <summary>
    /// True during an attack, a roll, the landing lock, item use or an emote. It gates new actions
    /// and hit motions.
    /// </summary>
    public bool isAnyAction()
    {
        return skillContoroler.isAttacking() || isStepping || isLandingWaiting || isUsingItem || isEmotioning;
    }

    public bool isAnyActionNotEmotion()
    {
        return skillContoroler.isAttacking() || isStepping || isLandingWaiting || isUsingItem;
    }

    /// <summary>
    /// Any non-zero rest time means invincible; updateCommonTask counts it down to 0.
    /// </summary>
    public bool invincible
    {
        get
        {
            return invincible_resttime != 0f;
        }
    }

    public void StartInvincible(float x)
    {
        invincible_resttime = x;
    }

    private float invincible_resttime = 0f;

    public bool blowedEnable
    {
        get
        {
            return blowedRestTime > 0f;
        }
    }

    /// <summary>
    /// Plans a blow-back of dist units. The last min(dist, 2) units brake at blowedBreakAccel and
    /// the rest move at the top speed. For dist 5, 3 units at speed 15 take 0.2 s, then braking
    /// takes √(2·2/16) = 0.5 s, so blowedRestTime is 0.7. Jumping characters are pushed only
    /// horizontally, and the length of dir scales the velocity.
    /// </summary>
    public void StartBlowed(Vector3 dir, float dist)
    {
        if (isJumping)
        {
            dir.y = 0f;
        }

        float min_dist = Math.Min(dist, blowedBreakDist);
        float const_dist = dist - min_dist;

        float const_time = const_dist / blowedMaxVelocitySpeed;

        blowedRestTime = const_time + (float)Math.Sqrt(2f * min_dist / blowedBreakAccel);

        blowedVel = dir * blowedMaxVelocitySpeed;
    }

    private float blowedRestTime = 0;
    private Vector3 blowedVel;

    protected GameObject playingHitEffObj = null;
    public GameObject PlayingHitEffObj
    {
        get { return this.playingHitEffObj; }
        set { this.playingHitEffObj = value; }
    }

    private float hitMotionRestTime = 0f;
    /// <summary>
    /// Plays the damage clip unless the character is busy, dead, a mob with hit motion disabled, or
    /// under super armor. Emotes are ended and weapons drawn first. hitMotionRestTime is set to the
    /// clip length and holds off mob walking and the standby animation until it runs out.
    /// </summary>
    virtual public void StartHitMotion()
    {
        if (isAnyActionNotEmotion()) return;

        if (isDead) return;

		if (isMob) {
			if (monster != null) {
				if (monster.hit_motion_enabled == 0) {
					return;
				}
			}
		}

        if (!IsSuperArmor)
        {
			if (isEmotioning) {
				EmotionInit();
			}
            SheatheCancel();
            SysmotionElement sys_motion = GetSysMotion(ActionAnimationType.Damage);
            // A missing motion gives a null name and so no clip, which skips the hit motion.
            AnimationClip clip = charAnim.GetClip(sys_motion != null ? sys_motion.motion_name : null);
            if (clip != null)
            {
                hitMotionRestTime = clip.length;

                InitWeaponTrans();

                AnimPlayWrapper(sys_motion);
            }
        }
    }

    /// <summary>
    /// Skipped when damage effects are turned off or a flash is already running, so hits during a
    /// flash do not stack.
    /// </summary>
    public void DamageHitEffect()
    {
        if (SceneManager.inst.IsDmgEffDraw == false) return;

        if (IsHitEffectAnim) return;

        StartCoroutine(StartHitEffect());
    }

    public bool IsHitEffectAnim
    {
        get;
        set;
    }
    public static readonly Color HitEffectColor = new Color(1.0f, 0.235f, 0.235f, 1.0f);

    private float HitEffectCurrentTime;
    public const float HitEffectStartTime = 0.15f;
    public const float HitEffectDispTime = 0.01f; //ヒットエフェクト表示時間
    public const float HitEffectEndTime = 0.15f;

    /// <summary>
    /// Tints all model materials over three phases. About 0.15 s goes from the default colour to
    /// HitEffectColor, then the colour holds for 0.01 s, then about 0.15 s goes back, each phase
    /// lerping on the time left.
    /// </summary>
    private IEnumerator StartHitEffect()
    {
        //エフェクト再生時に、全体が赤くなる演出.
        if (viewModelRenderer == null )
        {
            yield break;
        }

        IsHitEffectAnim = true;

        float start_time = FieldPlayerController.HitEffectStartTime;
        float disp_time = FieldPlayerController.HitEffectDispTime;
        float end_time = FieldPlayerController.HitEffectEndTime;
        this.HitEffectCurrentTime = start_time;

        while (true)
        {
            this.HitEffectCurrentTime -= Time.deltaTime;
            
            if (HitEffectCurrentTime < 0.0)
                HitEffectCurrentTime = 0.0f;

			// The lerp factor runs from 1 to 0, so the colour starts at the default and ends at
			// HitEffectColor; halfway, with 0.075 s left, it is an even mix.
			Color tmpColor = Color.Lerp(HitEffectColor, AvabelShaders.defaultDamageEffectColor, this.HitEffectCurrentTime / start_time);
            SetDamageEffectColor(ref tmpColor);

            if (this.HitEffectCurrentTime <= 0.0)
            {
                break;
            }

            yield return null;
        }

		yield return new WaitForSeconds(disp_time);

        this.HitEffectCurrentTime = end_time;
        while (true)
        {
            this.HitEffectCurrentTime -= Time.deltaTime;

            if (this.HitEffectCurrentTime < 0.0)
                this.HitEffectCurrentTime = 0.0f;

            // The lerp is reversed here: it starts at HitEffectColor and returns to the default.
            Color tmpColor = Color.Lerp(AvabelShaders.defaultDamageEffectColor, HitEffectColor, this.HitEffectCurrentTime / end_time);
            SetDamageEffectColor(ref tmpColor);

            if (this.HitEffectCurrentTime <= 0.0)
            {
                break;
            }
            yield return null;
        }
        IsHitEffectAnim = false;
    }

    /// <summary>
    /// In Unity, reading Renderer.materials gives this renderer its own material copies, so the
    /// tint affects only this character.
    /// </summary>
    protected void SetDamageEffectColor(ref Color col)
    {
        if (!viewModelRenderer)
        {
            return;
        }
        if(viewModelRenderer.materials == null)
        {
            return;
        }

        for (var i = 0; i < viewModelRenderer.materials.Length; i++)
        {
            viewModelRenderer.materials[i].SetColor(AvabelShaders.damageEffectColorId, col);
        }
    }

    private PetController m_PetCtrl;
    public PetController PetCtrl
    {
        get { return m_PetCtrl; }
        set { m_PetCtrl = value; }
    }

    private int m_TakePetNo = 0;
    public int TakePetNo
    {
        get { return m_TakePetNo; }
        set { m_TakePetNo = value; }
    }

    public void SetPetInfo(int no)
    {
        SetPetInfo(GlobalResources.GLOBAL_RESOURCES.petsData.find(no));
    }

    /// <summary>
    /// With no pet controller yet, PetController.Create builds one, and the own PC's pet survives
    /// scene loads when m_PetCtrl has been set by then. An existing controller is re-initialised
    /// with ele, or deleted when ele is null.
    /// </summary>
    public void SetPetInfo(PetsElement ele)
    {
        if (m_PetCtrl == null)
        {
            PetController.Create(this, ele);
            if (isOwnPC && m_PetCtrl != null)
            {
                m_PetCtrl.DontDestroyOnLoad();
            }
        }
        else
        {
            if (ele != null)
            {
                PetCtrl.Init(this, ele);
            }
            else
            {
                PetCtrl.Delete();
            }
        }
    }

	private bool m_isBlackList = false;
    public bool IsBlackList
    {
        // Returns true only when the blacklist-hide option is on, this character is blacklisted
        // and the field display setting is on; otherwise it returns false. IsBlackListResist gives
        // the raw flag.
        get
        {
            //ブラックリスト非表示設定の場合は(自身に設定されていても),表示しない
            if ((!OPCManager.inst.IsBlackListUnDisp) || (!m_isBlackList || !BlackListManager.isBlackListRegistDispSettingField))
            {
                return false;
            }
            return m_isBlackList;
        }
        set
        {
            m_isBlackList = value;
            // Blacklisting also hides this character's condition and skill effects, and clearing
            // the flag shows them again.
            SetEffectRender( !m_isBlackList);
        }
    }
    
    public bool IsBlackListResist
    {
        get
        {
            return m_isBlackList;
        }
    }


    /// <summary>
    /// Creates the shadow only once, and never for object NPCs.
    /// </summary>
    public void Init()
    {
        if (shadowObj == null && (!isObjNPC)) shadowObj = EffectManager.SetShadowObject(this.gameObject);
    }


    public void ChangeShadowObject()
    {
        if (shadowObj != null) Destroy(shadowObj);
        shadowObj = EffectManager.SetShadowObject(this.gameObject);
    }

	/// <summary>
	/// Changes only ConstantData. The effective speed follows on the next updateCommonTask through
	/// the moveSpeed multiplier.
	/// </summary>
	public virtual void SetWalkBaseSpeed(float value)
	{
		ConstantData.walkSpeed = value;
	}
	public virtual void SetRunBaseSpeed(float value)
	{
		ConstantData.runSpeed = value;
	}


	/// <summary>
	/// Base speeds before the moveSpeed bonus. Mobs set both to the monster's speed in InitMob, and
	/// InitOPC takes the run speed from the camera settings data.
	/// </summary>
	public PlayerConstantData ConstantData = new PlayerConstantData();

	public class PlayerConstantData
	{
		public float walkSpeed = 2f;
		public float runSpeed = 4.9f;
	}

    protected bool isCancelStart
    {
        get
        {
            return this.b_is_cancel_start;
        }
        set
        {
            this.b_is_cancel_start = value;
        }
    }
    /// <summary>
    /// While this is set, Start and StartSequential_FPC return at once.
    /// </summary>
    private bool b_is_cancel_start = false; //cc_pooling.csの使用用

    public void SetEffectRender(bool render)
    {
        if (m_condition_manager != null) m_condition_manager.SetEffectRender(render);
        if (skillContoroler != null) skillContoroler.SetEffectRender(render);
    }

    /// <summary>
    /// Sets the render queue on shared materials, so every renderer that shares them changes too.
    /// </summary>
    void batchRenderQueue(Renderer renderer, int queue)
    {
        foreach (var material in renderer.sharedMaterials)
        {
            if (material == null)
            {
                continue;
            }
            material.renderQueue = queue;
        }
    }
    private Renderer weaponObjRenderer;
    private Renderer leftWeaponObjRenderer;
    public void SetRenderQueue(int queue)
    {
        if (viewModelRenderer != null)
        {
            batchRenderQueue(viewModelRenderer, queue);
        }
        if (weaponObjRenderer != null)
        {
            batchRenderQueue(weaponObjRenderer, queue);
        }
        if (leftWeaponObjRenderer != null)
        {
            batchRenderQueue(leftWeaponObjRenderer, queue);
        }
    }
    /// <summary>
    /// In Unity a render queue of -1 makes each material use its shader's queue again.
    /// </summary>
    public void ResetRenderQueue()
    {
        SetRenderQueue(-1);
    }

    public bool autoEnabled
    {
        get;
        protected set;
    }

    public void ShowAutoIcon(bool enable)
    {
        autoEnabled = enable;
    }

    /// <summary>
    /// equip_weapon_category and dual_weapon_type choose drawn-weapon clips in
    /// AnimCrossFadeWrapper(string). The *AvatarWeaponType fields choose motions in GetSysMotion
    /// and the sheathe settings.
    /// </summary>
    internal byte equip_weapon_category;
    internal byte left_weapon_type = 0;
    internal byte dual_weapon_type = 0;
    protected internal byte rightAvatarWeaponType;
    protected internal byte leftAvatarWeaponType = 0;
    protected internal byte dualAvatarWeaponType = 0;

    protected AvatarDisplay ava;

    private GameObject m_avatar;

    public System.Nullable<int> stBaseLevel;

    public int jobLevel;

    public int jobNo;

    /// <summary>
    /// Created in Awake for this controller. It runs the skill states that the input queue starts.
    /// </summary>
    protected SkillControler skillContoroler;

    /// <summary>
    /// Roll state: isStepping lasts currentStepTime from stepStartTime, and stepCoolStartTime
    /// records when the roll ended.
    /// </summary>
    protected bool isStepping;
    protected float stepStartTime;
    protected float stepCoolStartTime;
    protected float currentStepTime;

    /// <summary>
    /// Emote state. isEmotionEnding means the end phase is running toward emotionEndTime, and
    /// isEmotionBreakUsable lets a new action break into the emote.
    /// </summary>
    protected bool isEmotioning;
    protected bool isEmotionEnding;
    protected bool isEmotionBreakUsable;
    protected EmotionElement emotionEle;

    private GameObject weaponObj;
    private GameObject leftWeaponObj;

    private float emotionEndTime;
    private EffectController m_emotion_effect;
    private bool m_isMimesisEndCall;

    /// <summary>
    /// The long-running skills last reported by the server; SetLogTimeSkill compares each new
    /// packet against this list.
    /// </summary>
    public FieldPlayerControllerInfo.LongTimeSkillInfo[] usingLongTimeSkillS = new FieldPlayerControllerInfo.LongTimeSkillInfo[0];


    //==========================================================================
    // アバターアイテム
    //==========================================================================
    private class AvatarInfo
    {
        /// <summary>
        /// A pending or in-progress avatar load: the display data, weapon category and graphics
        /// quality to build it with.
        /// </summary>
        public AvatarInfo(AvatarDisplay ava, byte wepCate, AvatarUtilBase.GraphicsQualityType gQuality)
        {
            this.avaDisp = ava;
            this.weaponCate = wepCate;
            this.gQuality = gQuality;
        }
        public AvatarDisplay avaDisp;
        public byte weaponCate;
        public AvatarUtilBase.GraphicsQualityType gQuality;
    }

    /// <summary>
    /// reserveAvatarInfo waits to start and generatingAvatarInfo is loading. UpdateSetAvatarTask
    /// moves the reservation into a load and clears it.
    /// </summary>
    private AvatarInfo reserveAvatarInfo { get; set; }
    private AvatarInfo generatingAvatarInfo { get; set; }
    /// <summary>
    /// Quality of the avatar actually shown; it is set at the end of SetAvatar.
    /// </summary>
    private AvatarUtilBase.GraphicsQualityType currentGraphicQuality { get; set; }

    /// <summary>
    /// Reports the newest quality: the loading one first, then the reserved one, then the shown
    /// one. UsingAvatarDisplay follows the same order.
    /// </summary>
    public AvatarUtilBase.GraphicsQualityType UsingGraphicsQuality
    {
        get
        {
            if (this.generatingAvatarInfo != null) { return this.generatingAvatarInfo.gQuality; }
            if (this.reserveAvatarInfo != null) { return this.reserveAvatarInfo.gQuality; }
            return this.currentGraphicQuality;
        }
    }

    private AvatarDisplay UsingAvatarDisplay
    {
        get
        {
            if (this.generatingAvatarInfo != null) { return this.generatingAvatarInfo.avaDisp; }
            if (this.reserveAvatarInfo != null) { return this.reserveAvatarInfo.avaDisp; }
            return this.ava;
        }
    }
    //==========================================================================
    // アバターアイテムエンド
    //==========================================================================

    public void OccurEffect(EffectController effObj)
    {
        // Places the effect at the character and adds the two Euler rotations, so the effect's own
        // angle is kept relative to the character's facing.
        if (effObj != null)
        {
            effObj.transform.position = this.transform.position;
            Vector3 effAng = effObj.transform.rotation.eulerAngles;
            Vector3 autherAng = this.transform.rotation.eulerAngles;
            effObj.transform.rotation = Quaternion.Euler(effAng + autherAng);
            effManager.AddEffect(effObj);
        }
    }

    /// <summary>
    /// Freezes every animation state. updateCommonTask restores speed 1 once hitStopEndTime has
    /// passed.
    /// </summary>
    public void OccurHitStop(float time)
    {
        isHitStoping = true;
        hitStopEndTime = Time.time + time;
        foreach (AnimationState state in charAnim)
        {
            state.speed = 0f;
        }
    }

    /// <summary>
    /// Turns both animation components and their GameObjects on or off together.
    /// </summary>
    public void OccurMobAnimation(bool state)
    {
        //Mobの動作を再開する為に必要
        if (charAnim != null)
        {
            charAnim.enabled = state;
            charAnim.gameObject.SetActive(state);
        }
        if (masterAnim != null)
        {
            masterAnim.enabled = state;
            masterAnim.gameObject.SetActive(state);
        }
    }

    public void OccurOpcAnimation(bool state)
    {
        //OPCの動作を再開する為に必要
        if (charAnim != null)
        {

            charAnim.enabled = state;
            charAnim.gameObject.SetActive(state);
        }
        if (masterAnim != null)
        {
            masterAnim.enabled = state;
            masterAnim.gameObject.SetActive(state);
        }
    }

    public virtual void SetCondition(CharConditionPacket packet)
    {
        m_condition_manager.SetCondition(packet.info, this, overheadPanel);
    }

    /// <summary>
    /// Writes every buff in the packet into buf as a value and rest time, then hands the result to
    /// the condition manager together with the overhead panel.
    /// </summary>
    public virtual void SetBuf(CharBufPacket packet)
    {
        SetSpeedBuf(buf.speed_val, buf.speed_restTime);
        SetAttackSpeedBuf(buf.attackSpeed_val, buf.attackSpeed_restTime);
        SetCastSpeedBuf(buf.castSpeed_val, buf.castSpeed_restTime);

        SetSpeedBuf(packet.info.speed_val, packet.info.speed_restTime);
        SetAttackSpeedBuf(packet.info.attackSpeed_val, packet.info.attackSpeed_restTime);
        SetCastSpeedBuf(packet.info.castSpeed_val, packet.info.castSpeed_restTime);
        SetCoolSpeedBuf(packet.info.coolSpeed_val, packet.info.coolSpeed_restTime);
        SetHideTime(packet.info.hide_walkRate, packet.info.hide_restTime);
        set_charge_speed_buf(packet.info.chargeSpeed_val, packet.info.chargeSpeed_restTime);
        set_range_rate_buf(packet.info.rangeRate_val, packet.info.rangeRate_restTime);
        set_collision_rate_buf(packet.info.collisionRate_val, packet.info.collisionRate_restTime);
        set_weapon_rate_buf(packet.info.weaponRate_val, packet.info.weaponRate_restTime);
        set_armor_rate_buf(packet.info.armorRate_val, packet.info.armorRate_restTime);
        m_condition_manager.SetBuf(buf, this, overheadPanel);
    }

    /// <summary>
    /// Works like the full packet version, but cool, charge, range and collision buffs are not in
    /// this packet and keep their current values.
    /// </summary>
    public virtual void SetBuf(CharBufMinimumPacket packet)
    {
        SetSpeedBuf(buf.speed_val, buf.speed_restTime);
        SetAttackSpeedBuf(buf.attackSpeed_val, buf.attackSpeed_restTime);
        SetCastSpeedBuf(buf.castSpeed_val, buf.castSpeed_restTime);

        SetSpeedBuf(packet.info.speed_val, packet.info.speed_restTime);
        SetAttackSpeedBuf(packet.info.attackSpeed_val, packet.info.attackSpeed_restTime);
        SetCastSpeedBuf(packet.info.castSpeed_val, packet.info.castSpeed_restTime);
        SetHideTime(packet.info.hide_walkRate, packet.info.hide_restTime);
        set_weapon_rate_buf(packet.info.weaponRate_val, packet.info.weaponRate_restTime);
        set_armor_rate_buf(packet.info.armorRate_val, packet.info.armorRate_restTime);

        m_condition_manager.SetBuf(buf, this, overheadPanel);
    }

    public void SetSpeedBuf(float val, float time)
    {
        buf.speed_val = val;
        buf.speed_restTime = time;
    }

    public void SetAttackSpeedBuf(float val, float time)
    {
        buf.attackSpeed_val = val;
        buf.attackSpeed_restTime = time;
    }

    public void SetCastSpeedBuf(float val, float time)
    {
        buf.castSpeed_val = val;
        buf.castSpeed_restTime = time;
    }

    public void SetCoolSpeedBuf(float val, float time)
    {
        buf.coolSpeed_val = val;
        buf.coolSpeed_restTime = time;
    }

    public void SetHideTime(float walkRate, float time)
    {
        buf.hide_restTime = time;
        buf.hide_walkRate = walkRate;
    }

    private void set_charge_speed_buf(float _v, float _t)
    {
        this.buf.chargeSpeed_val = _v;
        this.buf.chargeSpeed_restTime = _t;
    }

    private void set_range_rate_buf(float _v, float _t)
    {
        this.buf.rangeRate_val = _v;
        this.buf.rangeRate_restTime = _t;
    }

    private void set_collision_rate_buf(float _v, float _t)
    {
        this.buf.collisionRate_val = _v;
        this.buf.collisionRate_restTime = _t;
    }

    private void set_weapon_rate_buf(float _v, float _t)
    {
        this.buf.weaponRate_val = _v;
        this.buf.weaponRate_restTime = _t;
    }

    private void set_armor_rate_buf(float _v, float _t)
    {
        this.buf.armorRate_val = _v;
        this.buf.armorRate_restTime = _t;
    }

    public void SetScalseBuf(float val, float time)
    {
        buf.scale_val = val;
        buf.scale_restTime = time;
    }

    /// <summary>
    /// Destroys the debug hit spheres made by ShowDebugHitSphere, detaching each one first.
    /// </summary>
    public void Release()
    {
        if (debugWorkHitTgtObj != null)
        {
            for (int i = 0; i < debugWorkHitTgtObj.Length; ++i)
            {
                if (debugWorkHitTgtObj[i] != null)
                {
                    debugWorkHitTgtObj[i].transform.parent = null;
                    Destroy(debugWorkHitTgtObj[i]);
                    debugWorkHitTgtObj[i] = null;
                }
            }
            debugWorkHitTgtObj = null;
        }
    }

    /// <summary>
    /// Appends while there is room. When all ten slots are used, the oldest input is shifted out
    /// and the new one takes the last slot, so the queue always keeps the ten newest.
    /// </summary>
    private void EnqueueInputType(ActionInputType inType)
    {
        if (inputTypeQueueCnt < inputTypeQueue.Length)
        {
            inputTypeQueue[inputTypeQueueCnt] = inType;
            ++inputTypeQueueCnt;
        }
        else
        {
            Array.Copy(inputTypeQueue, 1, inputTypeQueue, 0, inputTypeQueue.Length - 1);
            inputTypeQueue[inputTypeQueueCnt - 1] = inType;
        }
    }

    /// <summary>
    /// Returns the head, or NoInput when the queue is empty, and shifts the remaining entries
    /// forward.
    /// </summary>
    private ActionInputType DequeueInputType()
    {
        ActionInputType retVal = ActionInputType.NoInput;
        if (inputTypeQueueCnt > 0)
        {
            retVal = inputTypeQueue[0];
            Array.Copy(inputTypeQueue, 1, inputTypeQueue, 0, inputTypeQueue.Length - 1);
            --inputTypeQueueCnt;
        }
        return retVal;
    }

    /// <summary>
    /// Looks at the head without removing it, so Update can leave an input queued until it is
    /// allowed to run.
    /// </summary>
    private ActionInputType PeekInputType()
    {
        ActionInputType retVal = (inputTypeQueueCnt > 0) ? inputTypeQueue[0] : ActionInputType.NoInput;
        return retVal;
    }

    /// <summary>
    /// updateCommonTask moves the character only while the absolute y of its position is below
    /// this.
    /// </summary>
    private const float maxHeightPosY = 2000f;

    /// <summary>
    /// The first position after InitPC teleports. Later positions set a walk target that
    /// DoMobWalking follows from Update.
    /// </summary>
    public void SetMoveTo(Vector3 mpos, Vector3 mrot)
    {
        if (!isInitializedPos)
        {
            SetMoveImmediate(mpos, mrot);
        }
        else
        {

            moveToPosFinished = false;
            moveToPos = mpos;
            moveEndRot = mrot;
        }
    }

    /// <summary>
    /// Snaps the height with AdjustHeight, then teleports and marks both the move and the first
    /// position as done.
    /// </summary>
    public void SetMoveImmediate(Vector3 mpos, Vector3 mrot)
    {
        CommonUtilBase.AdjustHeight(ref mpos, GameConstants.GROUND_ADJUST_Y);

        this.transform.position = mpos;
        this.transform.rotation = Quaternion.Euler(mrot);
        moveToPosFinished = true;
        isInitializedPos = true;

    }

    public virtual void SetPositionImmediate(Vector3 mpos, Vector3 mrot)
    {
        SetMoveImmediate(mpos, mrot);

        moveEndRot = mrot;
    }


    /// <summary>
    /// Stores the jump start for Update. Update moves the character there and jumps once it may act
    /// and stands on the ground.
    /// </summary>
    public void SetJumpFrom(Vector3 position, float inDirX, float inDirZ)
    {
        jumpFromPos = position;
        jumpDirectionX = inDirX;
        jumpDirectionZ = inDirZ;
        EnqueueInputType(ActionInputType.JumpFrom);
    }

    public void SetRollingFrom(Vector3 position, Vector3 rotation)
    {
        rollingFromPos = position;
        rollingRotation = rotation;
        EnqueueInputType(ActionInputType.Rolling);
    }

    /// <summary>
    /// A queued skill request, kept in reserveSkills beside its ActionInputType entry in the input
    /// queue. Update pairs the two through GetReserveSkillInfo.
    /// </summary>
    public struct ReserveSkillInfo
    {
        public Vector3 position;
        public Vector3 target;
        public int skillID;
        public ActionInputType actionType;
        public SkillAdjustStatus? skill_adjust;
        public bool tgtPosSelected;//未選択なら false.

        public Vector3 CameraDirection;

        public ReserveSkillInfo(Vector3 in_position, Vector3 in_target, int in_skillID, ActionInputType in_actionType, SkillAdjustStatus? skill_adjust, bool tgtPosSelected)
        {
            this.position = in_position;
            this.target = in_target;
            this.skillID = in_skillID;
            this.actionType = in_actionType;
            this.skill_adjust = skill_adjust;
            this.tgtPosSelected = tgtPosSelected;
            this.CameraDirection = Vector3.zero;
        }

        public ReserveSkillInfo(Vector3 in_position, Vector3 in_target, int in_skillID, ActionInputType in_actionType, SkillAdjustStatus? skill_adjust, bool tgtPosSelected, Vector3 Direction)
        {
            this.position = in_position;
            this.target = in_target;
            this.skillID = in_skillID;
            this.actionType = in_actionType;
            this.skill_adjust = skill_adjust;
            this.tgtPosSelected = tgtPosSelected;
            this.CameraDirection = Direction;
        }
    }

    public List<ReserveSkillInfo> reserveSkills = new List<ReserveSkillInfo>();

    /// <summary>
    /// This also records the start and target in the adjustMove fields, but Update uses the
    /// position and target of the reserved entry.
    /// </summary>
    public void SetAdjustMove(Vector3 position, Vector3 target, int skillID, bool tgtPosSelected)
    {
        adjustMoveStartPos = position;
        adjustMoveTargetPos = target;
        EnqueueInputType(ActionInputType.AdjustMove);
        reserveSkills.Add(new ReserveSkillInfo(position, target, skillID, ActionInputType.AdjustMove, null, tgtPosSelected));
    }

    public void SetCastSpell(Vector3 position, Vector3 target, int skillID, bool tgtPosSelected)
    {
        EnqueueInputType(ActionInputType.CastSpell);
        reserveSkills.Add(new ReserveSkillInfo(position, target, skillID, ActionInputType.CastSpell, null, tgtPosSelected));
    }

    public void SetInvokeSkill(Vector3 position, Vector3 target, int skillID, SkillAdjustStatus? skill_adjust, bool tgtPosSelected, Vector3 CameraDirection)
    {
        EnqueueInputType(ActionInputType.InvokeSkill);
        reserveSkills.Add(new ReserveSkillInfo(position, target, skillID, ActionInputType.InvokeSkill, skill_adjust, tgtPosSelected, CameraDirection));
    }

	/// <summary>
	/// Ignored while any action or emote runs. The random value chooses the start effect in
	/// StartEmotion.
	/// </summary>
	public virtual void SetEmotionStartFrom(int emotionNo, int emotion_effect_random_value)
    {
        if (isAnyAction()) return;
        emotionID = emotionNo;
        m_emotion_effect_random_value = emotion_effect_random_value;
        EnqueueInputType(ActionInputType.EmotionStart);
    }

	public virtual void SetEmotionEndFrom()
    {
        EnqueueInputType(ActionInputType.EmotionEnd);
    }

    /// <summary>
    /// For each reported skill not already in usingLongTimeSkillS whose end time is before now,
    /// attack collisions are generated with a start time of the end time minus the skill's cool
    /// time. The packet's list then replaces the stored one.
    /// </summary>
    public void SetLogTimeSkill(LongTimeSkillInfoPacket paket)
    {
        FieldPlayerControllerInfo.LongTimeSkillInfo[] buf = paket.dataS;

        foreach (FieldPlayerControllerInfo.LongTimeSkillInfo info in buf)
        {
            bool init_gen = false;

            for (int i = 0; i < this.usingLongTimeSkillS.Length; i++)
            {
                if (info.skillElemId == this.usingLongTimeSkillS[i].skillElemId)
                {
                    init_gen = true;
                    break;
                }
            }

			if (!init_gen) {
				SkillElement sele = gr.skillData.find (info.skillElemId);

				float endT = info.endTime;

				if (endT < Time.time) {
					CommonApi.GenerateSkillAttackCollisions(this, sele, endT - sele.cool_time, null, true, info.pos);
				}
			}
        }
        usingLongTimeSkillS = buf;
    }

    /// <summary>
    /// Dead characters keep their death deadline.
    /// </summary>
    public void ResetAliveTime()
    {
        if (!isDead)
        {
            remTime = Time.time + aliveTime;
        }
    }

    public bool IsAlive()
    {
        return (remTime > Time.time);
    }

    /// <summary>
    /// Marks the character dead and keeps the object for the dead clip plus a 1 s fade. It plays
    /// dead and queues deaddown, spawns a death effect for mobs that is destroyed after 1 s,
    /// removes the collision and nav-mesh obstacle, and stops movement.
    /// </summary>
    public virtual void Kill() {
		isDead = true;
		remTime = Time.time + deadAnimTime + fadeOutTime;
		InitWeaponTrans ();
		AnimCrossFadeWrapper (GetSysMotion (ActionAnimationType.Dead), 0.3f);
		AnimCrossFadeQueuedWrapper (GetSysMotion (ActionAnimationType.DeadDown), 0.3f);
		if (isMob) {
			if (monster.scale == 1) {
				Destroy (Instantiate (deathEffectBoss, transform.position, transform.rotation), 1.0f);
			} else {
				Destroy (Instantiate (deathEffect, transform.position, transform.rotation), 1.0f);
			}
		}
        if (objectCollision)
        {
            Destroy(objectCollision);
        }
        if (navMeshObstacle != null)
        {
            Destroy(navMeshObstacle);
        }
		moveDirection = Vector3.zero;
	}

	// OPC通信失敗に使う メモリリーク対策
    public void KillException()
    {
        // Works like Kill without animation or effect: only the 1 s fade remains before IsAlive
        // turns false.
        isDead = true;
        // フィード・アウトのみ行う
        remTime = Time.time + fadeOutTime;
        if (objectCollision)
        {
            Destroy(objectCollision);
        }
        if(navMeshObstacle != null)
        {
            Destroy(navMeshObstacle);
        }
        // Jump中にデータを読んでも動かないように
        moveDirection = Vector3.zero;
    }

    /// <summary>
    /// Revives the character with full alpha and a fresh alive time.
    /// </summary>
    public void live()
    {
        isDead = false;
        fieldPlayer.SetAlpha(1.0f);
        ResetAliveTime();
    }
    
    /// <summary>
    /// Linear search of allTransforms by name. It returns the first match, or null when nothing
    /// matches or no model has been set.
    /// </summary>
    public Transform getBone(string bone_name)
    {
        if (allTransforms == null)
        {
            return null;
        }
        Transform ret_bone = null;
		foreach( Transform trans in allTransforms ) {
			if( trans != null && trans.name == bone_name ) {
                ret_bone = trans;
                break;
			}
		}

        return ret_bone;
    }

    /// <summary>
    /// Runs before Start. It loads the shared death effects once, sets the weapon category to the
    /// first table entry, and creates the per-character managers. moveFloor is chosen by whether
    /// the scene has moving floors.
    /// </summary>
    protected virtual void Awake()
    {
        if (deathEffect == null)
        {
            deathEffect = Resources.Load<GameObject>("effect/efc_death_01/Prefabs/pe_death02");
        }
        if (deathEffectBoss == null)
        {
            deathEffectBoss = Resources.Load<GameObject>("effect/efc_death_01/Prefabs/pe_death01");
        }

        equip_weapon_category = rightAvatarWeaponType = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;
        // Braking rate that covers 2 units in 0.5 s: 2·2/0.25 = 16.
        blowedBreakAccel = 2f * this.blowedBreakDist / (blowedBreakTime * blowedBreakTime);
        attackCollisionManager = new AttackCollisionManager();
        m_condition_manager = new FieldPlayerConditionManager();
        skillContoroler = new SkillControler(this);
		isRendering = true;
        siegeObjectID = 0;
        userRaidUID = 0;
        userRaidRewardAutoDelete = false;

		m_isBlackList = false;

        MoveFloor moveFloor;
        if (SceneManager.hasMoveFloor)
        {
            moveFloor = new MoveFloorEnable(transform);
        }
        else
        {
            moveFloor = new MoveFloorDisable();
        }
        this.moveFloor = moveFloor;
    }

    protected virtual void Start()
    {
        if (isCancelStart) { return; }
        StartSequential_FPC();
    }

    /// <summary>
    /// Resolves the managers and the lower-body effect, then stops early for other players, who get
    /// their shadow, ground phase and initial hide state from InitOPC.
    /// </summary>
    protected void StartSequential_FPC()
    {
        if (isCancelStart) { return; }
        if (SceneManager.inst != null)
        {
            netManager = SceneManager.netManager;
            fldPlManager = SceneManager.fieldPlayerManager;
            effManager = SceneManager.effectManager;
        }
        else
        {
            netManager = CommonUtilBase.FindUnityComponent<NetManager>();
            fldPlManager = CommonUtilBase.FindUnityComponent<FieldPlayerManager>();
            effManager = CommonUtilBase.FindUnityComponent<EffectManager>();
        }

        if (charCtrl == null)
        {
            charCtrl = this.gameObject.GetComponent<CharacterController>();
        }

        this.IsHitEffectAnim = false;

        lowerBodyEffect = new Effect.LowerBodyEffectController();
        lowerBodyEffect.Setting(!isObjNPC, isOwnPC);

        if (fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PC)
        {
            return;
        }

        // シャドー生成
        if (!isObjNPC) shadowObj = EffectManager.SetShadowObject(this.gameObject);

        //接地判定
        if (!isOwnPC)
        {
            // Characters start on alternating phases of isCalcGround, taken from the parity of the
            // static counter.
            isCalcGround = ((st_calc_ground & 1) == 0);
            ++st_calc_ground;
        }

        // The initial hide state comes from the server override or the hide buff and is applied
        // before the first frame.
        finalStatus.hidding = (this.serverStatus.hidding != null) ? this.serverStatus.hidding.Value : (buf.hide_restTime > 0) ? true : false;
        if (isHiding)
        {
            ChangeModelRendererForHide(true);
        }
    }

    //================================================================================
    void Update()
    {

        // moveFloor.Update runs first and LateUpdate runs last, around all of this frame's
        // movement.
        moveFloor.Update();

        if (isMob)
        {
            if (monster == null)
            {
                return;
            }

            // A mob without monster data does nothing, and a blacklisted summon is frozen.
            if (IsPlayerSummon && IsBlackList)
                return;
        }

        // Restores the model position saved before last frame's shake offset.
        if (this.enableFrameEndPos && this.viewModelTrans != null)
        {
            this.viewModelTrans.localPosition = this.frameEndPos;
        }

        isGroundedNear = false;

        // When x and z still match the last ground point, the heights are compared directly;
        // otherwise CommonUtilBase checks the ground.
        if (groundPos.x == this.transform.position.x && groundPos.z == this.transform.position.z)
        {
            if (Mathf.Abs(this.transform.position.y - groundPos.y) <= groundNearThreshold)
            {
                isGroundedNear = true;
            }
        }
        else
        {
            isGroundedNear = CommonUtilBase.IsGrounded(transform.position, groundNearThreshold);
        }

        if (!isDead)
        {
            // A new action needs no action in progress, except an emote that has reached its break
            // point.
            var canDoNewAction = !isAnyActionNotEmotion() && (!isEmotioning || isEmotionBreakUsable);
            var canJump = !isJumping && ((charCtrl.isGrounded || isGroundedNear));
            // Rolls and skills may also start during the delay after a cast.
            var isPreAction = this.skillContoroler.CheckSkillState(SkillState.DelayAfterCast);

            var inputType = PeekInputType();
            // At most one queued input is handled per frame, in the order of this chain. An input
            // that cannot run yet stays at the head and holds back the ones behind it.
            if (canDoNewAction && canJump && inputType == ActionInputType.JumpFrom)
            {
                {
                    if (!isMob)
                    {
                        // Players first snap to the position sent with the jump; mobs do not.
                        charCtrl.Move(jumpFromPos - transform.position);
                    }
                    DequeueInputType();
                    // The direction is divided by runSpeed so that StartJump sees a ratio. A speed
                    // of 4.5 at runSpeed 4.5 gives 1.0, which is above 0.5 and so a run, and
                    // StartJump multiplies by runSpeed again to get 4.5 back.
                    float moveSpeed = runSpeed;
                    StartJump(new Vector3(jumpDirectionX, 0f, jumpDirectionZ) * (1.0f / moveSpeed));

                    if (!isMob)
                    {
                        this.SheatheCountCancel();
                    }
                }

                if (isEmotioning)
                {
                    EmotionInit();
                }

            }
            else if ((canDoNewAction == true || isPreAction == true) && inputType == ActionInputType.Rolling)
            {
                // Rolling cancels a running skill. A skill jump that is already back on the ground
                // and falling resets its jump count first.
                if (!isMob)
                {
                    this.SheatheCancel();
                }

                if (this.skillContoroler.isAttacking() == true)
                {
                    if (this.isJumping == true)
                    {
                        if ((this.charCtrl.isGrounded == true || this.isGroundedNear == true))
                        {
                            if (this.moveDirection.y <= 0f)
                            {
                                this.jumpCount = 0;
                            }
                        }
                    }
                    this.skillContoroler.StopSkill();
                }

                if (!isMob)
                {
                    charCtrl.Move(rollingFromPos - transform.position);
                }
                DequeueInputType();
                StartRolling(Quaternion.Euler(rollingRotation));

                if (isEmotioning)
                {
                    EmotionInit();
                }
            }
			else if (inputType == ActionInputType.AdjustMove) {
				// Other players while correctFlag is false, and mobs, start skills even when busy.
				if (canDoNewAction || isPreAction ||
				    (this.fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PC && !correctFlag) ||
				    (this.isMob == true)) {
					if (!isMob) {
						this.SheatheCancel ();
					}

					DequeueInputType ();
					// The reserved entry may be missing; in that case only the queue entry is
					// consumed.
					ReserveSkillInfo? _reserveSkill = GetReserveSkillInfo(ActionInputType.AdjustMove);
					if (_reserveSkill != null) {
						if(!isMob) {
							charCtrl.Move (_reserveSkill.Value.position - transform.position);
						}
						SkillElement sele = gr.skillData.find (_reserveSkill.Value.skillID);

						if (sele != null) {
							this.skillContoroler.StartSkillState (sele, SkillState.AutoApproach, _reserveSkill.Value.target, null, _reserveSkill.Value.tgtPosSelected);
						}
					}
				}
			}
			else if (inputType == ActionInputType.CastSpell)
			{
				if (canDoNewAction ||
				    (this.fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PC && !correctFlag) ||
				    (this.isMob == true)) {
					if (!isMob) {
						this.SheatheCancel ();
					}

					DequeueInputType ();
					ReserveSkillInfo? _reserveSkill = GetReserveSkillInfo(ActionInputType.CastSpell);
					if (_reserveSkill != null) {
						if(!isMob) {
							charCtrl.Move (_reserveSkill.Value.position - transform.position);
						}
						// Turns toward the target on the horizontal plane only.
						transform.LookAt (new Vector3 (_reserveSkill.Value.target.x, this.transform.position.y, _reserveSkill.Value.target.z));
						SkillElement sele = gr.skillData.find (_reserveSkill.Value.skillID);

						if (sele != null) {
							this.skillContoroler.StartSkillState (sele, SkillState.Casting, _reserveSkill.Value.target, null, _reserveSkill.Value.tgtPosSelected);
						}
					}
				}
			}
			else if (inputType == ActionInputType.InvokeSkill)
			{
				if (canDoNewAction || isPreAction ||
				    (this.fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PC && !correctFlag) ||
				    (this.isMob == true)) {
					if (!isMob) {
						this.SheatheCancel ();
					}

                    DequeueInputType();
                    ReserveSkillInfo? _reserveSkill = GetReserveSkillInfo(ActionInputType.InvokeSkill);

					if (_reserveSkill != null) {
						if(!isMob) {
							charCtrl.Move (_reserveSkill.Value.position - transform.position);
						}
						transform.LookAt (new Vector3 (_reserveSkill.Value.target.x, this.transform.position.y, _reserveSkill.Value.target.z));
						SkillElement sele = gr.skillData.find (_reserveSkill.Value.skillID);

						if (sele != null) {
                            // An invoked skill starts in the Appears state with the adjustment and
                            // camera direction from the request.
                            this.skillContoroler.StartSkillState (sele, SkillState.Appears, _reserveSkill.Value.target, _reserveSkill.Value.skill_adjust, _reserveSkill.Value.tgtPosSelected, _reserveSkill.Value.CameraDirection);
						}
					}
				}
			}
            else if (inputType == ActionInputType.EmotionStart)
            {
                // Emotes start without the busy check here; StartEmotion itself rejects a second
                // emote.
                DequeueInputType();
                emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(emotionID, isOPC);
                StartEmotion(emotionEle);
                if (!isMob && !isFixedAvatarMonster)
                {
                    this.SheatheCountCancel();
                }
            }
            else if (isEmotioning && inputType == ActionInputType.EmotionEnd)
            {
                DequeueInputType();
                EndEmotion();
            }
            else if (canDoNewAction && canJump && !moveToPosFinished && !blowedEnable && (hitMotionRestTime == 0 || !isMob))
            {
                // Walks toward moveToPos. A player who actually moves resets the sheathe
                // countdown.
                DoMobWalking();

                if (!isMob && !isFixedAvatarMonster && this.transform.position != moveToPos)
                {
                    this.SheatheCountCancel();
                }
            }
            else if (isEmotioning && !moveToPosFinished && !blowedEnable && (hitMotionRestTime == 0 || !isMob))
            {
                // While an emote runs, a new target position is applied by teleport instead of
                // walking.
                SetMoveImmediate(moveToPos, moveEndRot);
            }
            else if (isSheathMotion)
            {
                //何もしない
            }
            else if (canDoNewAction && canJump)
            {
                // Idle player characters without sheathed weapons start the countdown that leads
                // to the sheathe motion.
                DoMobIdling();

                //時間切れで抜刀.PCのみで実行する.
                if (!isMob && !isFixedAvatarMonster && !isSheathe && !isSheatheCount && !isHiding)
                {
                    SetSheatheCount(Time.time);
                }
            }
        }

        // Shared per-frame work for all character types, which also runs after death.
        updateCommonTask();


        // While attacking, the walk target follows the character, so it does not walk back after
        // the skill.
        if (skillContoroler.isAttacking())
        {
            moveToPos = transform.position;
        }

        // The alpha fades over the final fadeOutTime before remTime; with 0.25 s left, it is 0.25.
        if (isDead && Time.time > remTime - fadeOutTime)
        {
            float fade = ((remTime - Time.time) / fadeOutTime);
            fieldPlayer.SetAlpha(fade);
        }

        // 揺れ
        if (isShaking)
        {
            // frameEndPos saves the position without shake, and the top of the next Update
            // restores it.
            if (viewModelTrans != null)
            {
                this.frameEndPos = viewModelTrans.localPosition;
                viewModelTrans.localPosition += Camera.main.transform.up.normalized * shakeVerticalVal;
                viewModelTrans.localPosition += Camera.main.transform.right.normalized * shakeHorizontalVal;
            }
            else
            {
                isShaking = false;
            }
        }
        this.enableFrameEndPos = isShaking;

        // 突き抜けて落ちた時の処理
        if (transform.position.y < -1000f)
        {
            // A character more than 1000 units below the origin expires at once.
            remTime = 0f;
        }

        // パーティー状態更新
        if (isOPC)
        {
            // For other players, the avatar is reloaded when party membership changes, because the
            // quality chosen differs for party members.
            isPartyMember = PartyManager.inst.IsPartyMember(fieldPlayer.playerNo);
            // 前フレームとパーティーメンバー判定が変わっていたら、アバターを再ロード.
            if (this.isPartyMember != this.isPartyMemberPrevFrame)
            {
                UpdateGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current);
            }
            isPartyMemberPrevFrame = isPartyMember;
        }

        // Starts a reserved avatar load when the conditions allow it.
        this.UpdateSetAvatarTask();
        this.moveFloor.LateUpdate();
    }

    /// <summary>
    /// Shake moves in a triangle wave on the fixed clock. Each axis steps until it reaches plus or
    /// minus its amplitude, then reverses, and the offsets reset at shakeEndTime.
    /// </summary>
    void FixedUpdate()
    {
        if (isShaking)
        {
            shakeVerticalVal += shakeVerticalDir;
            if (shakeVerticalVal >= shakeVerticalAmp)
            {
                shakeVerticalDir *= -1.0f;
            }
            else if (shakeVerticalVal <= -shakeVerticalAmp)
            {
                shakeVerticalDir *= -1.0f;
            }

            shakeHorizontalVal += shakeHorizontalDir;
            if (shakeHorizontalVal >= shakeHorizontalAmp)
            {
                shakeHorizontalDir *= -1.0f;
            }
            else if (shakeHorizontalVal <= -shakeHorizontalAmp)
            {
                shakeHorizontalDir *= -1.0f;
            }

            if (Time.fixedTime >= shakeEndTime)
            {
                isShaking = false;
                shakeVerticalVal = 0f;
                shakeHorizontalVal = 0f;
            }
        }
    }

    /// <summary>
    /// Advances timers and states in a fixed priority (skill, roll, emote, sheathe, landing, jump),
    /// then moves the character, ticks the buffs and merges finalStatus. Subclasses may override
    /// it.
    /// </summary>
    protected virtual void updateCommonTask()
    {
        if (!isDead)
        {
            // The skill controller updates first, so the branches below see this frame's attack
            // state.
            skillContoroler.Update();

            if (skillContoroler.isAttacking())
            {
                if (isJumping)
                {
                    //moveDirection.y操作はSkillController側がする
                    {
                        // When a skill jump lands, z_move skills (skill_type 2) keep the skill and
                        // only end the jump; other skills are stopped.
                        if (charCtrl.isGrounded && this.moveDirection.y <= 0f)
                        {
                            if (skillContoroler.UsingSkillElement.skill_type == 2 /*z_move*/)
                            {
                                jumpCount = 0;
                            }
                            else
                            {
                                skillContoroler.StopSkill();
                            }
                        }
                    }
                }
            }
            else if (isStepping)
            {
                // The roll ends after currentStepTime, and the cool time counts from that moment.
                if (Time.time > stepStartTime + currentStepTime)
                {
                    isStepping = false;
                    stepCoolStartTime = stepStartTime + currentStepTime;
                }
            }
            else if (isEmotioning && emotionEle != null)
            {
                //ループ再生を切り替える.
                if (emotionEle.loopFlag && !isEmotionBreakUsable && Time.time > emotionEndTime)
                {
                    // Looping emotes switch from the start clip to the loop clip once the start
                    // clip's time is over, and the emote then becomes breakable.
                    if (isMob)
                    {
                        OnMimesisEmotioning();
                    }
                    else
                    {
                        // weapon_category 0 uses the avatar's weapon motions. Any other value uses
                        // the weapon-less set (255, 0), which is also what GetSysMotion uses when
                        // sheathed.
                        byte motionWeaponType = (emotionEle.weapon_category == 0) ? rightAvatarWeaponType : (byte)255;
                        byte motionWeaponTypeSub = (emotionEle.weapon_category == 0) ? dualAvatarWeaponType : (byte)0;
                        InitWeaponTrans();

                        AnimCrossFadeWrapper(gr.sysMotionData.findElem((byte)ava.sex_no, motionWeaponType, motionWeaponTypeSub, emotionEle.motion_type2));
                        isEmotionBreakUsable = true;
                    }
                }
                //Break時間経過で実行可能にする.
                if (isEmotionEnding && Time.time > emotionEndTime - emotionEle.break_time)
                {
                    // From break_time seconds before the end, new actions may break into the
                    // ending emote.
                    isEmotionBreakUsable = true;
                }
                //クールタイム終了
                if (isEmotionEnding && Time.time > emotionEndTime)
                {
                    // Mobs also wait for their clip to stop before the emote is cleared.
                    if (!isMob || this.isMob && !this.charAnim.isPlaying)
                    {
                        this.EmotionInit();
                    }
                }
            }
            else if (isSheathMotion || (this.isSheathe && (!this.isRightWeaponsheathe || !this.isLeftWeaponsheathe)))
            {
                // Each weapon is stowed after its own delay from the start of the sheathe motion.
                // When the whole motion has played, the character becomes sheathed and returns to
                // standby.
                if (!this.isRightWeaponsheathe && Time.time > this.sheatheStartTime + this.sheatheRightWeaponHideTime)
                {
                    this.SheatheWeapon(true);
                }
                if (!this.isLeftWeaponsheathe && Time.time > this.sheatheStartTime + this.sheatheLeftWeaponHideTime)
                {
                    this.SheatheWeapon(false);
                }
                if (!this.isSheathe && Time.time > this.sheatheStartTime + this.sheatheMotionLength)
                {
                    this.isSheathe = true;
                    this.isSheathMotion = false;
                    this.AnimCrossFadeWrapper(this.GetSysMotion(ActionAnimationType.Standby));
                }
            }
            else if (isLandingWaiting)
            {
                if (Time.time > landingStartTime + landingWaitTime)
                {
                    isLandingWaiting = false;
                }
            }
            else if (isJumping)
            {
                // The character lands when it is on the ground, not rising and not moving up. This
                // plays the landing clip and starts the 0.2 s landing lock.
                bool isGround = charCtrl.isGrounded || isGroundedNear;
                if (isGround && moveDirection.y <= 0f && !isJumpRise)
                {
                    jumpCount = 0;
                    AnimPlayWrapper(GetSysMotion(ActionAnimationType.JumpEnd));
                    landingStartTime = Time.time;
                    isLandingWaiting = true;
                    moveDirection = Vector3.zero;
                    jumpRevisionFlag = false;
                }
                else
                {
                    // Once the jump-begin clip has played, the airborne loop cross-fades in.
                    if (Time.time > jumpStartTime + jumpUpAnimTime)
                    {
                        AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Jumping), 0.3f);
                    }
                    if (!isJumpRise)
                    {
                        // A falling character that has stayed in place for 0.1 s is moved down
                        // every frame until its position changes.
                        if (oldPosision == this.transform.position)
                        {
                            if (jumpRevisionFlag || jumpRevisionMatchTime >= jumpRevisionBorderTime)
                            {
                                this.transform.AddLocalPosY(jumpRevisionValue * Time.deltaTime);
                                jumpRevisionFlag = true;
                            }
                        }
                        else
                        {
                            jumpRevisionFlag = false;
                        }
                    }
                }
            }
            // HideExec is started every frame while hidden or while a hide change is pending; it
            // only acts when the state changes.
            if (isHiding || isChangedModelDisplayForHide)
            {
                StartCoroutine(HideExec());
            }

            if (isSheatheCount && isEmotioning)
            {
                SheatheCountCancel();
            }
            // Three seconds after the countdown starts, and only without an emote, the sheathe
            // motion plays.
            if (isSheatheCount && !isEmotioning && Time.time > sheatheCountStartTime + 3f)
            {
                SheatheMotionPlay();
            }
        }


        // Movement is skipped outside a field and during hit stop.
        if (SceneManager.currentField != null && !isHitStoping)
        {
            // PC同士が触れている状態だと移動ベクトルが変なふうに上書きされるため
            // スキル使用時はダメージベクトルを優先するようにする
            if (skillContoroler.isAttacking()
                && skillContoroler.UsingSkillElement.skill_type == 2 /*z_move*/)
            {
            }
            else
            if (!isFullStopGravity && !IsBoarding)
            {
                // During the rise, the height follows h(t) = v·t − g·t²/2 from the jump start, and
                // moveDirection.y becomes the speed that reaches it this frame. At the peak time T
                // = v/g the height is fixed at v²/(2g), the rise ends and the peak frame is
                // marked. For example, t = 0.2 s gives 1.9 − 0.42 = 1.48 units.
                if (isJumping && isJumpRise && Time.deltaTime > 0.0)
                {
                    float t = Time.time - jumpStartTime;
                    float T = jumpSpeed / gravity;
                    float hp = 0f;
                    if (t < T)
                    {
                        hp = jumpSpeed * t - gravity * t * t / 2.0f;
                    }
                    else
                    {
                        hp = jumpSpeed * jumpSpeed / 2.0f / gravity;
                        isJumpRise = false;
                        onJumpRiseMaxFrame = true;
                    }

                    float my = jumpStartHeight + hp - transform.position.y;

                    // Dividing by deltaTime turns the remaining height into a velocity; the
                    // deltaTime > 0 check above keeps the divisor non-zero.
                    moveDirection.y = my / Time.deltaTime;
                }
                else
                {
                    // Outside the rise, gravity accumulates, and near the ground forceGround adds
                    // a downward push to keep the character on the floor.
                    moveDirection.y -= gravity * Time.deltaTime;
                    if (isGroundedNear)
                    {
                        forceGround = true;
                    }
                }
            }
            else
            {
                // A frozen or boarding character gets no movement and no rise.
                isJumpRise = false;
                moveDirection = Vector3.zero;
            }


            // Other players that are not rendered are moved only while they have vertical speed.
            if (isRendering || fieldPlayer.playerType != GameConstants.PlayerType.OTHER_PC || moveDirection.y != 0f)
            {
                if (Mathf.Abs(transform.position.y) < maxHeightPosY)
                {
                    //衝突判定調整
                    var backupStartingPosition = this.transform.position;
                    // The frame's displacement combines the character's own velocity with the
                    // one-frame force from blow-back.
                    var movementVector = (moveDirection + forceVelocity) * Time.deltaTime;

                    var isAdjusting = false;
                    // Collision with other characters runs only when not blown back, when
                    // rendered, when on a team, and on this character's isCalcGround turn.
                    if (!blowedEnable && isRendering && (int)fieldPlayer.teamType != 0 && isCalcGround)
                    {
                        isAdjusting = AdjustVelocity(ref movementVector);
                    }

                    // A push moves the character off its target, so walking toward the target
                    // resumes afterwards.
                    if (forceVelocity != Vector3.zero)
                    {
                        moveToPosFinished = false;
                    }
                    forceVelocity = Vector3.zero;

                    if (forceGround)
                    {
                        movementVector.y -= this.groundNearThreshold;
                    }

                    if (isEnableMoveTo)
                    {
                        // Side hits reported by the CharacterController also count as being
                        // blocked.
                        isAdjusting |= (this.charCtrl.Move(movementVector) & CollisionFlags.Sides) > 0;
                    }
                    else
                    {// PC同士の接触判定を無視
                        this.transform.position += movementVector;
                    }

                    // moveCancelTime grows only while the character is blocked outside an action.
                    if (isAdjusting && !isAnyAction())
                    {
                        moveCancelTime += Time.deltaTime;
                    }
                    else
                    {
                        moveCancelTime = 0;
                    }


                    //超えてたら戻しておく
                    const float RAY_HEIGHT = 1000f;

                    // A ray from 1000 units up finds the ground under the new position.
                    var groundNullable = CommonUtilBase.GetGroundHeight(transform.position, RAY_HEIGHT);

                    {//退避させておく
                        // The ground point's x and z follow the new position; its y comes from the
                        // ray when the ray hits.
                        Vector3 gndPos = this.transform.position;
                        this.setGroundPos(ref gndPos);
                    }

                    if (groundNullable != null)
                    {
                        setGroundPosY(groundNullable.Value);
                    }
                    // With no ground found at all, the character goes back to a ground point near
                    // where the frame started; below the ground, it is lifted onto it.
                    if (groundNullable == null)
                    {
                        CommonUtilBase.GetNearGroundPosition(ref backupStartingPosition);
                        this.setGroundPos(ref backupStartingPosition);
                        this.transform.position = backupStartingPosition;
                    }
                    else if (transform.position.y < groundPos.y)
                    {
                        transform.position = groundPos;
                    }

                    // The shadow and the lower-body effect use the ground height just found.
                    UpdateShadowPosition(groundPos.y);
                    lowerBodyEffect.Update(this, groundPos.y);
                }

            }

            forceGround = false;

            //ジャンプの最大高度に達してたら落下
            if (onJumpRiseMaxFrame)
            {
                // After the peak frame, the vertical speed restarts from 0, so the fall begins
                // from rest.
                moveDirection.y = 0;
                onJumpRiseMaxFrame = false;
            }
        }

        attackCollisionManager.Update();

        // Hit stop ends by restoring speed 1 on every state. The states are counted to track the
        // largest animation count seen, which is kept in the static max_anim_count.
        if (isHitStoping && Time.time >= hitStopEndTime)
        {
            int animCount = 0;
            foreach (AnimationState state in charAnim)
            {
                state.speed = 1f;
                ++animCount;
            }
            isHitStoping = false;

            if (max_anim_count < animCount || max_anim_count < charAnim.GetClipCount())
            {
                max_anim_count = charAnim.GetClipCount() < animCount ? animCount : charAnim.GetClipCount();
            }
        }

        if (invincible)
        {
            // Counts down and never goes below 0.
            invincible_resttime = Math.Max(0f, invincible_resttime - Time.deltaTime);
        }

        if (blowedEnable && !isHitStoping)
        {
            // Blow-back uses the full velocity until 0.5 s remain. After that, the speed is the
            // time left × 16, so 0.25 s left gives 4 units per second, falling to 0.
            if (blowedRestTime > blowedBreakTime)
            {
                forceVelocity += blowedVel;
            }
            else
            {
                forceVelocity += blowedVel.normalized * (blowedRestTime * blowedBreakAccel);
            }
            blowedRestTime = Math.Max(0, blowedRestTime - Time.deltaTime);
        }

        if (hitMotionRestTime > 0f)
        {
            hitMotionRestTime = Math.Max(0f, hitMotionRestTime - Time.deltaTime);
        }

        m_condition_manager.UpdateCondition(Time.deltaTime);

        // Each buff counts down by deltaTime and stops at 0. Its value stays stored but no longer
        // counts.
        if (buf.speed_restTime > 0)
        {
            SetSpeedBuf(buf.speed_val, Math.Max(0f, buf.speed_restTime - Time.deltaTime));
        }
        if (buf.attackSpeed_restTime > 0)
        {
            SetAttackSpeedBuf(buf.attackSpeed_val, Math.Max(0f, buf.attackSpeed_restTime - Time.deltaTime));
        }
        if (buf.coolSpeed_restTime > 0)
        {
            SetCoolSpeedBuf(buf.coolSpeed_val, Math.Max(0f, buf.coolSpeed_restTime - Time.deltaTime));
        }
        if (buf.castSpeed_restTime > 0)
        {
            SetCastSpeedBuf(buf.castSpeed_val, Math.Max(0f, buf.castSpeed_restTime - Time.deltaTime));
        }
        if (buf.scale_restTime > 0)
        {
            SetScalseBuf(buf.scale_val, Math.Max(0f, buf.scale_restTime - Time.deltaTime));
        }

        if (buf.chargeSpeed_restTime > 0f)
        {
            set_buf_chargeSpeed_time(Math.Max(0f, buf.chargeSpeed_restTime - Time.deltaTime));
        }

        if (buf.hide_restTime > 0f)
        {
            set_buf_hide_time(Math.Max(0f, buf.hide_restTime - Time.deltaTime));
        }

        if (buf.rangeRate_restTime > 0f)
        {
            set_buf_rangeRate_time(Math.Max(0f, buf.rangeRate_restTime - Time.deltaTime));
        }

        if (buf.collisionRate_restTime > 0f)
        {
            set_buf_collisionRate_time(Math.Max(0f, buf.collisionRate_restTime - Time.deltaTime));
        }

        if (buf.weaponRate_restTime > 0f)
        {
            set_buf_weaponRate_time(Math.Max(0f, buf.weaponRate_restTime - Time.deltaTime));
        }

        if (buf.armorRate_restTime > 0f)
        {
            set_buf_armorRate_time(Math.Max(0f, buf.armorRate_restTime - Time.deltaTime));
        }

        // The same merge rule applies to each status: a non-null server value wins; otherwise the
        // buff value is used while its time remains, else 0. Charge and move speed also add the
        // passive values, and move speed adds the hide walk rate while hidden.
        this.set_finalStatus_attackSpeed((this.serverStatus.attackSpeed != null) ? this.serverStatus.attackSpeed.Value : (buf.attackSpeed_restTime > 0f) ? buf.attackSpeed_val : 0f);
        this.set_finalStatus_castSpeed((this.serverStatus.castSpeed != null) ? this.serverStatus.castSpeed.Value : (buf.castSpeed_restTime > 0f) ? buf.castSpeed_val : 0f);
        this.set_finalStatus_chargeSpeed((this.serverStatus.chargeSpeed != null) ? this.serverStatus.chargeSpeed.Value : passib.chargeSpeed + ((buf.chargeSpeed_restTime > 0f) ? buf.chargeSpeed_val : 0f));
		this.set_finalStatus_collisionRate ((this.serverStatus.collisionRate != null) ? this.serverStatus.collisionRate.Value : (buf.collisionRate_restTime > 0f) ? buf.collisionRate_val : 0f);
        this.set_finalStatus_coolSpeed((this.serverStatus.coolSpeed != null) ? this.serverStatus.coolSpeed.Value : (buf.coolSpeed_restTime > 0f) ? buf.coolSpeed_val : 0f);
        this.set_finalStatus_hidding((this.serverStatus.hidding != null) ? this.serverStatus.hidding.Value : (buf.hide_restTime > 0f) ? true : false);
        this.set_finalStatus_rangeRate((this.serverStatus.rangeRate != null) ? this.serverStatus.rangeRate.Value : (buf.rangeRate_restTime > 0f) ? buf.rangeRate_val : 0f);
        // For example, passive 0.1, an active speed buff of 0.2 and no hide give a moveSpeed of
        // 0.3, so the run speed becomes 4.9 × 1.3 = 6.37 with the default ConstantData.
        this.set_finalStatus_moveSpeed((this.serverStatus.moveSpeed != null) ? this.serverStatus.moveSpeed.Value : passib.moveSpeed + ((buf.speed_restTime > 0f) ? buf.speed_val : 0f) + ((buf.hide_restTime > 0f) ? buf.hide_walkRate : 0f));

        // A server scale wins. Otherwise the scale buff applies, except during login, when the
        // scale is left as it is.
        if (this.serverStatus.avatarScale != null)
        {
            this.ScaleAdd = this.serverStatus.avatarScale.Value;
        }
        else
        {
            if (!NetManager.inst.isLoginWorking)
            {
                this.ScaleAdd = (buf.scale_restTime > 0f) ? buf.scale_val : 0f;
            }
        }

        this.walkSpeed = this.ConstantData.walkSpeed * (1f + this.finalStatus.moveSpeed);
        this.SetRunSpeed(this.ConstantData.runSpeed * (1f + this.finalStatus.moveSpeed));

        // Marks the damage areas dirty for their next read.
        this.damage_area_updated = true;

        // Counts how long the position stays unchanged; the jump correction above reads this time.
        if (oldPosision == this.transform.position)
        {
            jumpRevisionMatchTime += Time.deltaTime;
        }
        else
        {
            oldPosision = this.transform.position;
            jumpRevisionMatchTime = 0;
        }

    }

    /// <summary>
    /// The shadow follows the Hips bone horizontally and sits at the ground height unless the model
    /// is below it.
    /// </summary>
    protected void UpdateShadowPosition(float inY)
    {
        if (shadowObj != null && shadowObj.activeSelf && isRendering)
        {
            Vector3 shadowPos = this.transform.position;
            if (viewModelTrans != null)
            {
                shadowPos = viewModelTrans.position;
            }
            if (inY < shadowPos.y)
            {
                shadowPos.y = inY;
            }
            shadowObj.transform.position = shadowPos;
        }
    }


    //水ポリゴン上空の座標を取得
    public bool GetWaterHeight(ref Vector3 outPos)
    {
        // Casts a ray down onto the water layer, over a range of tall + 0.1, and returns the point
        // 0.1 above the hit. It returns false with outPos untouched when the scene has no water or
        // the character is not rendered.
        bool isHit = false;
        if (SceneManager.hasWater && isRendering)
        {
            float range;
            Vector3 startPos;

            if (viewModelTrans != null)
            {
                startPos = viewModelTrans.position;
                range = fieldPlayer.tall + 0.1f;
                startPos.y += range / 2.0f;
            }
            else
            {
                startPos = transform.position;
                range = fieldPlayer.tall + 0.1f;
                startPos.y += fieldPlayer.tall;
            }

            RaycastHit hit;

            isHit = Physics.Raycast(startPos, new Vector3(0f, -1f, 0f), out hit, range, 1 << AvabelLayerMask.inst.WATER);
            startPos.y = hit.point.y + 0.1f;

            outPos = startPos;
        }
        return isHit;
    }

    private float shakeVerticalAmp = 0;
    private float shakeHorizontalAmp = 0;
    private float shakeEndTime = 0;
    private float shakeVerticalDir = 0;
    private float shakeHorizontalDir = 0;
    private float shakeVerticalVal = 0;
    private float shakeHorizontalVal = 0;
    private bool isShaking = false;

    private Vector3 frameEndPos = Vector3.zero;
    bool enableFrameEndPos = false;

    /// <summary>
    /// Starts a shake on both screen axes, measured from the fixed clock.
    /// </summary>
    public void SetShake(float time, float vamp, float vinterval, float hamp, float hinterval)
    {
        shakeEndTime = Time.fixedTime + time;
        shakeVerticalAmp = vamp;
        shakeHorizontalAmp = hamp;
        shakeVerticalVal = 0f;
        shakeHorizontalVal = 0f;
        // Step size per fixed tick, so that one sweep from 0 to the amplitude takes the interval.
        // An amplitude of 0.1, an interval of 0.1 s and a fixed step of 0.02 s give 0.1/5 = 0.02
        // per tick.
        shakeVerticalDir = vamp / (vinterval / Time.fixedDeltaTime);
        shakeHorizontalDir = hamp / (hinterval / Time.fixedDeltaTime);
        isShaking = true;
    }

    /// <summary>
    /// An input magnitude above 0.5 runs and anything else walks. moveDirection is the input scaled
    /// by the speed, and the character turns to face it.
    /// </summary>
    public virtual void DoWalking(Vector3 inputDirection)
    {
        bool isRun = (inputDirection.magnitude > 0.5);
        float moveSpeed;
        if (isRun)
        {
            moveSpeed = runSpeed;
            InitWeaponTrans();
            AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Run), 0.2f);
        }
        else
        {
            moveSpeed = walkSpeed;
            InitWeaponTrans();
            AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Walk), 0.2f);
        }
        moveDirection = inputDirection * moveSpeed;
        transform.LookAt(transform.position + moveDirection);
    }

    /// <summary>
    /// Follows moveToPos. Within 0.25 units horizontally, the character has arrived.
    /// </summary>
    public virtual void DoMobWalking()
    {
        Vector3 gap = moveToPos - transform.position;

        if (new Vector2(gap.x, gap.z).sqrMagnitude < 0.0625f)// 0.25 * 0.25
        {
            moveToPosFinished = true;
            //CharacterController補正
            if (moveFloor.onMoveFloor)
            {
                // On a moving floor the target becomes the current position; otherwise the
                // remaining gap is moved through the CharacterController.
                moveToPos = transform.position;
            }
            else
            {
                charCtrl.Move(gap);
            }
            moveDirection = Vector3.zero;
        }
        else
        {
            // gap / 0.5 is the speed that would close the gap in half a second: up to walkSpeed
            // the character walks, above it runs. With walkSpeed 2, a gap of 0.8 needs 1.6 and
            // walks, while 1.5 needs 3.0 and runs. The direction is then normalized and scaled to
            // the chosen speed.
            moveDirection = moveToPos - transform.position;
            moveDirection = moveDirection / 0.5f;
            float moveSpeed;
            if (moveDirection.magnitude <= walkSpeed)
            {
                moveSpeed = walkSpeed;
            }
            else
            {
                moveSpeed = runSpeed;
            }
            moveDirection.Normalize();
            moveDirection *= moveSpeed;
            Vector3 nextPos = transform.position + moveDirection;

            // ターンアニメーション
			bool useTurnAnim = false;
            if (useTurnAnim && isMob && monster.scale == 1)
            {
                float angleBefore = transform.eulerAngles.y;
                if (angleBefore < 0f) { angleBefore += 360f; }
                float angleAfter = moveEndRot.y;
                if (angleAfter < 0f) { angleAfter += 360f; }

                float angDiff = angleAfter - angleBefore;
                if (angDiff > 180f) { angDiff -= 360f; }
                else if (angDiff < -180f) { angDiff += 360f; }

                float turnAngleSpeed = angDiff / MOVE_CON_INTERVAL_TIME;

                if (Math.Abs(angDiff) > 0.1f)
                {
                    transform.Rotate(0, turnAngleSpeed * Time.deltaTime, 0, Space.World);
                }

                float lowestTurnAngleSpeed = 15f;
                string _namae;
                if (hasTurnAnim && (turnAngleSpeed < -lowestTurnAngleSpeed || lowestTurnAngleSpeed < turnAngleSpeed))
                {
                    if (angDiff >= 0) { _namae = ANIM_NAME_TURN_R; } else { _namae = ANIM_NAME_TURN_L; }
                }
                else
                {
                    _namae = GetAnimationName(ActionAnimationType.Walk);
                }
                AnimCrossFadeWrapper(_namae, 0.2f);
            }
            else
            {
                // キャラの向きを新位置に向ける
                Vector3 looking = nextPos;
                // Faces the next point on the horizontal plane.
                looking.y = transform.position.y;
                transform.LookAt(looking);

                if (moveSpeed == walkSpeed)
                {
                    AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Walk), 0.2f);
                }
                else
                {
                    AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Run), 0.2f);
                }
            }


            InitWeaponTrans();
        }

        // Other players farther than 8 units from their target are teleported to it by
        // TransformWarp.
        if (fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PC)
        {
            TransformWarp(moveToPos);
        }
    }

    /// <summary>
    /// Rolls toward the input direction, or toward the current facing when the input's magnitude is
    /// 0.1 or less.
    /// </summary>
    public void StartRolling(Vector3 inputDirection)
    {
        if (inputDirection.magnitude > 0.1)
        {
            StartRolling(Quaternion.LookRotation(inputDirection));
        }
        else
        {
            StartRolling(transform.rotation);
        }
    }

    public virtual void StartRolling(Quaternion rotation)
    {
        transform.rotation = rotation;
        moveDirection = (transform.rotation * Vector3.forward);
        float moveSpeed = stepSpeed;
        // Forward plus a small upward part, then multiplied by 6.5, so a roll moves at about 6.5
        // horizontally and 0.13 up.
        moveDirection.y += stepJumpSpeed;

        isStepping = true;
        stepStartTime = Time.time;
        currentStepTime = stepTime;

        InitWeaponTrans();
        AnimPlayWrapper(GetSysMotion(ActionAnimationType.Step));
        moveDirection *= moveSpeed;
        // Invincible for the roll plus 0.1 s plus any bonus, which is 0.68 s by default.
        invincible_resttime = stepTime + 0.1f + this.finalStatus.rolling_invincibleTimeAdd;
    }

    /// <summary>
    /// Uses the same 0.5 run threshold as DoWalking, and the moving floor's last displacement
    /// divided by deltaTime is added so the jump keeps the floor's speed.
    /// </summary>
    public virtual void StartJump(Vector3 inputDirection)
    {
        bool isRun = (inputDirection.magnitude > 0.5);
        float moveSpeed;
        if (isRun)
        {
            moveSpeed = runSpeed;
        }
        else
        {
            moveSpeed = walkSpeed;
        }

        jumpCount = isJumping ? jumpCount + 1 : 1;

        //重力値調整のため調整。
        this.moveDirection = (inputDirection * moveSpeed) + (this.moveFloor.moveDelta / Time.deltaTime);
        // Starts the rise curve that updateCommonTask follows until the peak.
        isJumpRise = true;

        InitWeaponTrans();
        AnimPlayWrapper(GetSysMotion(ActionAnimationType.JumpBegin));
        jumpStartHeight = transform.position.y;
        // The start time is set one frame early, so the first rise frame sees t = deltaTime and a
        // positive height.
        jumpStartTime = Time.time - Time.deltaTime;

        jumpRevisionFlag = false;
    }

    /// <summary>
    /// Shows the blow-back motion, or the standby motion once any hit motion has ended.
    /// </summary>
    public virtual void DoIdling()
    {
        moveDirection = Vector3.zero;
        if (blowedEnable)
        {
            InitWeaponTrans();
            AnimPlayWrapper(GetSysMotion(ActionAnimationType.Blowed));
        }
        else if (hitMotionRestTime == 0f)
        {
            AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby), 0.2f);
        }
    }

    public virtual void DoMobIdling()
    {
        if (blowedEnable)
        {
            InitWeaponTrans();
            AnimPlayWrapper(GetSysMotion(ActionAnimationType.Blowed));
        }
	else if (hitMotionRestTime == 0f)
	{
        // Idle mobs turn to the last rotation received.
        transform.rotation = Quaternion.Euler(moveEndRot);
        InitWeaponTrans();
        AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby), 0.2f);
	}
        moveDirection = Vector3.zero;
    }

    /// <summary>
    /// Starts an emote. It hides weapons unless the emote shows them on a sheathed character, plays
    /// the first clip, and sets emotionEndTime from the real clip length when that clip is found.
    /// One-shot emotes are ending from the start, with standby queued after them. A chair tag
    /// within 2 units seats the character, and a start effect may be attached.
    /// </summary>
    public void StartEmotion(EmotionElement in_emotionEle)
    {
        // An emote flag still on while standby plays is treated as stale and cleared.
        if (isEmotioning && charAnim.IsPlaying(GetAnimationName(ActionAnimationType.Standby)))
        {
            isEmotioning = false;
        }
        if (isEmotioning || in_emotionEle == null)
        {
            return;
        }

        moveDirection = Vector3.zero;

        // When there is no weapon object to hide, the emote is not started.
        if (!in_emotionEle.weapon_Disp || !isSheathe)
        {
            if (!WeaponDispChange(false))
            {
                return;
            }
        }

        charAnim.Stop();
        InitWeaponTrans();

        byte motionWeaponType = (in_emotionEle.weapon_category == 0) ? rightAvatarWeaponType : (byte)255;
        byte motionWeaponTypeSub = (in_emotionEle.weapon_category == 0) ? dualAvatarWeaponType : (byte)0;
        SysmotionElement ele = gr.sysMotionData.findElem((byte)ava.sex_no, motionWeaponType, motionWeaponTypeSub, in_emotionEle.motion_type1);
        string playMotionName = ele != null ? ele.motion_name : null;
        float motion1Time = in_emotionEle.motion1_playTime;
        AnimPlayWrapper(ele);
        foreach (AnimationState state in charAnim)
        {
            if (state.name == playMotionName)
            {
                motion1Time = state.length;
            }
        }
        emotionEndTime = Time.time + motion1Time;

        if (!in_emotionEle.loopFlag)
        {
            isEmotionEnding = true;
            AnimCrossFadeQueuedWrapper(GetSysMotion(ActionAnimationType.Standby));
        }

        emotionEle = in_emotionEle;

        if (emotionEle.action_tag_name != string.Empty)
        {
            GameObject nearObj = SceneManager.objectManager.GetNearPosObject(transform.position, 2f, emotionEle.action_tag_name);
            if (nearObj != null)
            {
                ObjectManager.ObjType objType = ObjectManager.GetObjType(emotionEle.action_tag_name);
                if (objType == ObjectManager.ObjType.Chair)
                {
                    SetMoveImmediate(ObjectManager.GetSitInChairPos(nearObj.transform), nearObj.transform.rotation.eulerAngles);
                }
            }
        }

        EmotionEffectElement effEle = emotionEle.GetRandomStartEffect(m_emotion_effect_random_value);
        if (effEle != null)
        {
            EffectManager.StartEffect((EffectController result) =>
            {
                // The callback can run after this object is destroyed; Unity's overloaded == makes
                // this == null true in that case.
                if (result == null || this == null)
                {
                    return;
                }
                result.transform.parent = this.transform;
                result.transform.localPosition = Vector3.zero;
                result.transform.localRotation = default(Quaternion);
                // Looping emotes keep their effect until EmotionEffectInit removes it.
                if (in_emotionEle.loopFlag)
                {
                    result.autoDestroy = false;
                }
                m_emotion_effect = result;
            }, effEle.effect_id, effEle.play_time, 0f);
        }

        isEmotioning = true;
    }

    /// <summary>
    /// Shows the weapons again (when the model is rendered) if the emote had hidden them, then
    /// clears all emote state and the emote effect.
    /// </summary>
    public void EmotionInit()
    {
        if (emotionEle != null)
        {
            if (!emotionEle.weapon_Disp || !isSheathe)
            {
                if (IsModelRender)
                {
                    WeaponDispChange(true);
                }
            }
        }
        emotionEle = null;
        isEmotioning = false;
        isEmotionEnding = false;
        isEmotionBreakUsable = false;
        EmotionEffectInit();
    }

    public void EmotionEffectInit()
    {
        if (m_emotion_effect != null)
        {
            EffectManager.inst.RemoveEffect(m_emotion_effect);
        }
    }

    /// <summary>
    /// Looping emotes play their closing clip and then standby, while one-shot emotes return to
    /// standby at once. The effect is removed in every case.
    /// </summary>
    public void EndEmotion()
    {
        EmotionEffectInit();

        if (!isEmotioning || emotionEle == null)
        {
            return;
        }

        if (emotionEle.loopFlag && !isEmotionEnding)
        {
            if (isMob)
            {
                OnEndMimesisEmotion();
            }
            else
            {
                byte motionWeaponType = (emotionEle.weapon_category == 0) ? rightAvatarWeaponType : (byte)255;
                byte motionWeaponTypeSub = (emotionEle.weapon_category == 0) ? dualAvatarWeaponType : (byte)0;
                float motion3Time = emotionEle.motion3_playTime;
                SysmotionElement ele = gr.sysMotionData.findElem((byte)ava.sex_no, motionWeaponType, motionWeaponTypeSub, emotionEle.motion_type3);
                if (ele != null)
                {
                    string playMotionName = ele.motion_name;
                    foreach (AnimationState state in charAnim)
                    {
                        if (state.name == playMotionName)
                        {
                            motion3Time = state.length;
                        }
                    }
                    AnimPlayWrapper(ele);
                }
                isEmotionEnding = true;
                emotionEndTime = Time.time + motion3Time;
                AnimCrossFadeQueuedWrapper(GetSysMotion(ActionAnimationType.Standby));
            }
        }
        else if (!emotionEle.loopFlag)
        {
            AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
            EmotionInit();
        }
    }

    public void EmotionIdling()
    {
        ResetAliveTime();
    }

	/// <summary>
	/// Only emote number 1 is defined; any other number gives null.
	/// </summary>
	private EmotionElement GetMimesisEmotionElement( int emotionNo ) {
		EmotionElement emoEle = new EmotionElement();

		switch (emotionNo) {
		case 1:
			emoEle.motion_type1 = "mimicry1";
			emoEle.motion_type2 = "mimicry2";
			emoEle.motion_type3 = "mimicry3";
			emoEle.loopFlag = true;
			emoEle.emotion_no = emotionNo;
			break;

		default:
			return null;
		}

		return emoEle;
	}

	/// <summary>
	/// Starts a mob emote. It plays the first clip once an end has been called before
	/// (m_isMimesisEndCall), and the loop clip otherwise.
	/// </summary>
	private void StartMimesisEmotion( int emotionNo ) {
		if (isAnyAction () && isEmotioning) {
			return;
		}
		emotionID = emotionNo;
		emotionEle = GetMimesisEmotionElement (emotionNo);
		isEmotionEnding = false;
        if (m_isMimesisEndCall)
        {
            AnimPlayWrapper(emotionEle.motion_type1);
        }
        else
        {
            AnimPlayWrapper(emotionEle.motion_type2);
        }
		isEmotioning = true;
	}

	private void EndMimesisEmotion() {
		EndEmotion ();
	}

	/// <summary>
	/// Plays the closing clip and sets the end time from its length. It also sets
	/// m_isMimesisEndCall, which makes later starts play the first clip.
	/// </summary>
	private void OnEndMimesisEmotion() {
		if (emotionEle != null) {
			float motion3Time = emotionEle.motion3_playTime;
			foreach (AnimationState state in charAnim) {
				if (state.name == emotionEle.motion_type3) {
					motion3Time = state.length;
				}
			}
			isEmotionEnding = true;
            m_isMimesisEndCall = true;
            AnimPlayWrapper(emotionEle.motion_type3);
			emotionEndTime = Time.time + motion3Time;
		}
	}

	/// <summary>
	/// Restarts the loop clip whenever no clip is playing.
	/// </summary>
	private void OnMimesisEmotioning() {
		if (!charAnim.isPlaying) {
            AnimCrossFadeWrapper(emotionEle.motion_type2);
            isEmotionBreakUsable = true;
        }
	}

	protected int emotion_effect_random_value
	{
		get
		{
			return this.m_emotion_effect_random_value;
		}
		set
		{
			this.m_emotion_effect_random_value = value;
		}
	}


	/// <summary>
	/// Positive numbers start a mob emote; 0 or less ends a running one.
	/// </summary>
	public void SetMobEmotion ( int emotionNo ) {
		if (emotionNo > 0) {
			StartMimesisEmotion (emotionNo);
		} else if (isEmotioning) {
			EndMimesisEmotion ();
		}
	}

    /// <summary>
    /// Counts characters to set their isCalcGround phase; it is shared by all instances.
    /// </summary>
    private static int st_calc_ground = 0;

    /// <summary>
    /// Largest number of animation states seen when a hit stop ends, shared by all instances.
    /// </summary>
    private static int max_anim_count = 0;

    /// <summary>
    /// The layer index, cached at the first InitOPC.
    /// </summary>
    private static int? playerLayer = null;

	/// <summary>
	/// Sets up this controller as a mob: speeds, model instance and shader, bones, master bone,
	/// FieldPlayer data, dead clip length, damage areas, nav-mesh obstacle, scale and object
	/// collision. It returns false when the monster or its model is missing, leaving the setup
	/// partly done.
	/// </summary>
	public virtual bool InitMob( MobInfoResponsePacket response, Monster inMonster, MobManager mobMane )
	{
        if (inMonster == null)
        {
            return false;
        }
		isMob = true;
		this.gameObject.layer = AvabelLayerMask.inst.ENEMY;

		monster = inMonster;
		SetRunSpeed(monster.status_mspd);
		walkSpeed = monster.status_mspd;
		// Walk and run use the same monster speed.
		ConstantData.runSpeed = ConstantData.walkSpeed = monster.status_mspd;

		UnityEngine.Object mobResource = mobMane.loadResouce( monster.msh_name );
		if( !mobResource ) {
			return false;
		}
		mobObject = (GameObject)Instantiate( mobResource );
		mobObject.transform.parent = transform;
		mobObject.transform.localPosition = new Vector3();
		mobObject.transform.localRotation = Quaternion.identity;
		avatar = mobObject;
		SkinnedMeshRenderer renderer = mobObject.GetComponentInChildren<SkinnedMeshRenderer>();
        Material material = null;
        if (renderer && renderer.materials != null && renderer.materials.Length > 0)
        {
            material = renderer.materials[0];
        }

        // The first material's shader is swapped for the matching shader from avatargen when one
        // is found.
        if (material != null)
        {
            Shader tmpShader = avatargen.shaders.GetShader(material.shader.name);
            if (tmpShader)
            {
                material.shader = tmpShader;
            }
        }

        charAnim = mobObject.GetComponentInChildren<Animation>();
		allTransforms = mobObject.GetComponentsInChildren<Transform>();
        viewModelTrans = getBone("Hips");
		viewModelRenderer = renderer;

        // The Animation on the Hips parent is set to always animate and is toggled off and on
        // after the change.
        Animation animParent = viewModelTrans.parent.GetComponent<Animation>();
        if (animParent != null)
        {
            animParent.cullingType = AnimationCullingType.AlwaysAnimate;//カリング事故対策。
            animParent.enabled = false;
            animParent.enabled = true;
        }

        // まず既存のボーンから探す
        masterBone = findMasterBone();
        // When there is no master bone, an empty master transform is created under a new Animation
        // object named masterAnim.
        if (masterBone == null)//なかった
        {
            var masterAnimObj = new GameObject("masterAnim");
            masterAnimObj.transform.parent = this.transform;
            masterAnim = masterAnimObj.AddComponent<Animation>();

            var masterObj = new GameObject("master");
            masterObj.transform.parent = masterAnimObj.transform;
            masterBone = masterObj.transform;

        }

        if (fieldPlayer == null)
        {
			fieldPlayer = GetComponent<FieldPlayer>();
		}
		fieldPlayer.playerName = inMonster.monster_jname;
		fieldPlayer.Init (GameConstants.PlayerType.MOB, GameConstants.TeamType.NONE);
		fieldPlayer.tall = monster.tall;

        // hasTurnAnim records whether a turn_l clip exists, and deadAnimTime takes the dead clip's
        // length.
        foreach (AnimationState state in charAnim) {
            if (state.clip.name == ANIM_NAME_TURN_L)
            {
                this.hasTurnAnim = true;
                break;
            }
        }
        foreach (AnimationState state in charAnim) {
            if (state.clip.name == GetAnimationName(ActionAnimationType.Dead))
            {
                deadAnimTime = state.length;
                break;
            }
        }

        // Counts damage areas up to the first null area or zero radius. Later areas are ignored,
        // because damage_areaS loops over this count.
        int damageAreaCnt = 0;
        for (int i = 0; i < monster.damage_area.Length; ++i)
        {
            DamageArea area = monster.damage_area[i];
            if (area == null || area.damage_radius == 0f)
                break;
            ++damageAreaCnt;
        }
		damage_area_dataS = new Cylinder[damageAreaCnt];
        this.damage_area_updated = true;

        // Summons get no nav-mesh obstacle. The animation is sampled first, so the obstacle is
        // built from the posed model.
        if ((viewModelRenderer != null) && IsPlayerSummon == false)//サモナーの場合＝コンパニオンにはナビメッシュがいらない
        {
			if (this.charAnim != null) {
				this.charAnim.Sample ();
			}
            this.navMeshObstacle = AutoGuideUtils.SetPlayerObstacle(this);
        }

		// A model_scale of 0 keeps the prefab's scale.
		if (inMonster.model_scale != 0.0f) {
			this.transform.localScale = new Vector3 (inMonster.model_scale, inMonster.model_scale, inMonster.model_scale);
		}

		if (inMonster.collision_id > 0) {
			//ブラックリスト登録かつその表示なしモードの場合はスキップ.
			bool isBlackListSkip = false;

			// A summon whose owner is blacklisted, while blacklisted characters are hidden, gets
			// no collision.
			if (BlackListManager.isBlackListRegistDispSettingField && OPCManager.inst.IsBlackListUnDisp && fieldPlayer.FieldPlayerCtrl.IsPlayerSummon)
			{
				FieldPlayerController owner = FieldPlayerManager.inst.GetFieldPlayerBySeatId(fieldPlayer.FieldPlayerCtrl.playerSummonerSeatNo);
				if (owner != null && BlackListManager.Contains(owner.fieldPlayer.playerNo))
				{
					isBlackListSkip = true;
				}
			}

			if (!isBlackListSkip)
			{
			ObjectCollisionElement objCol = GlobalResources.GLOBAL_RESOURCES.objectCollisionData.Find (inMonster.collision_id);
			
			if (objCol != null) {
				// A collision pipe is added when the data allows friendly collision or the mob is
				// on another team or has none. It is scaled from the shape's x and y and attached
				// to Hips.
				if (objCol.friend_collision || (response.teamType != PlayerController.inst.fieldPlayer.teamType || response.teamType == null)) {
					// コリジョンをセットするよ
                    GameObject _objectCollision;
                    _objectCollision = (GameObject)GameObject.Instantiate(
                        Resources.Load("collisions/pipe_colision/pipe_colision"));

					_objectCollision.transform.localScale = new Vector3 (objCol.shape.x, objCol.shape.y, objCol.shape.x);
					_objectCollision.transform.SetParent (viewModelTrans, false);
					objectCollision = _objectCollision;
				}
			}
			}
		}

		AttachLightDirection( LightDirection );
        
        // 非表示にしないと描画されてしまうので .
        CommonUtilBase.RenderChange( this.gameObject,
            SceneManager.mobManager.Visible
		);
        // The render state follows the mob manager's visibility.
        this.isRendering = SceneManager.mobManager.Visible;

        return true;
	}

    private const string ANIM_NAME_TURN_L = "turn_l";//アニメーション名
    private const string ANIM_NAME_TURN_R = "turn_r";//アニメーション名
    private bool hasTurnAnim = false;

    private GameObject[] debugWorkHitTgtObj = null;

    /// <summary>
    /// Creates blue spheres at each damage area once (mobs only), then shows or hides them.
    /// </summary>
    public void ShowDebugHitSphere( bool visible )
    {
        if (debugWorkHitTgtObj == null && visible && isMob)
        {
            AttackTest attackTest = GameObject.Find("GameSystem/AttackTest").GetComponent<AttackTest>();
            GameObject prefBSphere = attackTest.prefabBlueSphere;
            if (prefBSphere != null)
            {
                debugWorkHitTgtObj = new GameObject[monster.damage_area.Length];
                for (int i = 0; i < monster.damage_area.Length; ++i)
                {
                    DamageArea area = monster.damage_area[i];
                    if (area.damage_radius == 0f)
                    {
                        debugWorkHitTgtObj[i] = null;
                        continue;
                    }
                    Transform bone = getBone(area.bone_name);


                    debugWorkHitTgtObj[i] = GameObject.Instantiate(prefBSphere) as GameObject;
                    debugWorkHitTgtObj[i].transform.parent = bone;
                    debugWorkHitTgtObj[i].transform.localPosition = new Vector3(area.position_x, area.position_y, area.position_z);
                    debugWorkHitTgtObj[i].transform.localScale *= area.damage_radius * 2.0f;
                    debugWorkHitTgtObj[i].GetComponent<MeshRenderer>().enabled = visible;
                }
            }
        }

        if (debugWorkHitTgtObj != null)
        {
            for (int i = 0; i < debugWorkHitTgtObj.Length; ++i)
            {
                if (debugWorkHitTgtObj[i] != null)
                {
                    debugWorkHitTgtObj[i].GetComponent<MeshRenderer>().enabled = visible;
                }
            }
        }
    }

    /// <summary>
    /// Resets the controller to a clean player state: status structs, timers, queue, emote,
    /// animation speed, sheathe state and weapon references. Weapons hidden by an emote are shown
    /// again before their references are dropped.
    /// </summary>
    public void InitPC()
    {
		seatId = 0;
        isOPC = false;
        isMob = false;
        m_condition_manager.StartNormal(overheadPanel);
        passib = new IncompletePassibInfo();
        buf = new IncompleteBufInfo();
        this.serverStatus = new IncompleteStatusInfo();
        this.finalStatus = new StatusInfo();
        aliveTime = 30f;
        isDead = false;
        isHitStoping = false;
        hitStopEndTime = Time.time;
        moveDirection = Vector3.zero;
        moveCancelTime = 0f;
        jumpCount = 0;
        isLandingWaiting = false;
        isInitializedPos = false;
        remTime = Time.time + aliveTime;
        inputTypeQueueCnt = 0;
        forceVelocity = Vector3.zero;
        moveToPosFinished = true;
        isEmotioning = false;
        isEmotionEnding = false;
        emotionEle = null;

        foreach (AnimationState state in charAnim)
        {
            state.speed = 1f;

        }

        this.SheatheCancel();

        //武器の表示を戻す.
        if (this.weaponObjRenderer != null && this.weaponObjRenderer.enabled == false)
        {
            this.weaponObjRenderer.enabled = true;
        }
        this.weaponObj = null;
        this.weaponObjRenderer = null;

        if (this.leftWeaponObjRenderer != null && this.leftWeaponObjRenderer.enabled == false)
        {
            this.leftWeaponObjRenderer.enabled = true;
        }
        this.leftWeaponObj = null;
        this.leftWeaponObjRenderer = null;

        if (this.attackCollisionManager != null)
        {
            this.attackCollisionManager.Dispose();
        }

    }

    /// <summary>
    /// Sets up another player: layer, run speed, FieldPlayer data, a temporary model by sex (or a
    /// sexless one under the monster avatar rules), and a reservation for the full avatar at the
    /// quality chosen from the options.
    /// </summary>
    public bool InitOPC( AvatarDisplay inAva, GameConstants.PlayerType plType, int plNo, string plName, int guildNo, int alliNo )
    {
        if( !playerLayer.HasValue ) {
            playerLayer = AvabelLayerMask.inst.PLAYER;
        }
        this.gameObject.layer = playerLayer.Value;
        isOPC = true;
        SetRunBaseSpeed(GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData.GetPlayerRunSpeed(NetManager.inst.channelFieldNo));
        fieldPlayer = this.gameObject.GetComponent<FieldPlayer>();
        fieldPlayer.enabled = true;
        fieldPlayer.Init( plType, GameConstants.TeamType.GOOD );
        fieldPlayer.playerNo = plNo;
        fieldPlayer.playerName = plName;
        fieldPlayer.guildNo = guildNo;
        fieldPlayer.alliNo = alliNo;

        var gQuality = fieldPlayer.FieldPlayerCtrl.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current);
        //pv用 アバター
        if (((PvController.m_inst != null) && PvController.m_inst.isMonsterAvatarRules == true))
        {
            // -1 marks a temporary model made without a known sex; ReserveSetAvatarTask later
            // swaps it for a matching one.
            this.tempAvatarSexNo = -1;
            this.SetAvatar(avatargen.GetTempAvatarModel(this.tempAvatarSexNo.Value), this.ava);
        }
        else
        {
            this.tempAvatarSexNo = inAva != null ? inAva.sex_no : -1;
            this.SetAvatar(avatargen.GetTempAvatarModel(this.tempAvatarSexNo.Value), this.ava);
        }

        if (inAva != null)
        {
            ReserveSetAvatarTask(inAva, inAva.GetWeaponCategory(), gQuality);
        }

        // Players use a single hit cylinder.
        damage_area_dataS = new Cylinder[1];

        // A looping emote that is still stored while not marked as emoting resumes its loop clip
        // with the weapons hidden.
        if (!isEmotioning && emotionEle != null && emotionEle.loopFlag)
        {
            byte motionWeaponType = (emotionEle.weapon_category == 0) ? (byte)rightAvatarWeaponType : (byte)255;
            byte motionWeaponTypeSub = (emotionEle.weapon_category == 0) ? (byte)dualAvatarWeaponType : (byte)0;

            SysmotionElement ele = gr.sysMotionData.findElem((byte)ava.sex_no, motionWeaponType, motionWeaponTypeSub, emotionEle.motion_type2);
            AnimPlayWrapper(ele);

            isEmotioning = true;
            WeaponDispChange(false);
        }

		m_isBlackList = false;

        // シャドー生成
        if (!isObjNPC) shadowObj = EffectManager.SetShadowObject(this.gameObject);
        //接地判定
        isCalcGround = ((st_calc_ground & 1) == 0);
        // Gives this character the next isCalcGround phase.
        ++st_calc_ground;


        finalStatus.hidding = (this.serverStatus.hidding != null) ? this.serverStatus.hidding.Value : (buf.hide_restTime > 0) ? true : false;
        if (isHiding)
        {
            ChangeModelRendererForHide(true);
        }

        return true;
    }

    /// <summary>
    /// Hands the reserved avatar to a load coroutine only when nothing is loading here, fewer than
    /// updateSetAvatarMax (1) loads run across all characters, no hair salon is open, and the
    /// character is rendered. Other characters wait for the slot to free up.
    /// </summary>
    protected void UpdateSetAvatarTask()
    {
        if (this.reserveAvatarInfo != null &&
            this.generatingAvatarInfo == null &&
            FieldPlayerController.updateSetAvatarCount < FieldPlayerController.updateSetAvatarMax &&
            HairSalonManager.Instance == null &&
            this.isRendering == true)
        {
            CommonUtilBase.StartCoroutine(this.SetAvatarTask(this.reserveAvatarInfo));
            this.reserveAvatarInfo = null;
        }
    }

    static int updateSetAvatarCount = 0;
    static int updateSetAvatarMax = 1;
    /// <summary>
    /// Holds the global load slot while it runs. After loading, full-quality avatars drop the
    /// temporary-model mark. Low and middle quality keep it, which makes UnloadAvatarAsset destroy
    /// material instances instead of unloading.
    /// </summary>
    private IEnumerator SetAvatarTask(AvatarInfo avatarInfo)
    {
        this.generatingAvatarInfo = avatarInfo;
        FieldPlayerController.updateSetAvatarCount += 1;

        if (PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(this.fieldPlayer.teamType))
        {
            yield return PvController.m_inst.LoadFixedAvatar(this);
        }
        else
        {
            yield return AvatarUtil.SetAvatarTask(this, avatarInfo.avaDisp, avatarInfo.weaponCate, (byte)255, avatarInfo.gQuality);
        }
        
        FieldPlayerController.updateSetAvatarCount -= 1;
        this.generatingAvatarInfo = null;

        if (avatarInfo.gQuality != AvatarUtilBase.GraphicsQualityType.LOW && avatarInfo.gQuality != AvatarUtilBase.GraphicsQualityType.MIDDLE)
        {
            this.tempAvatarSexNo = null;
        }
    }

    /// <summary>
    /// If the current model is a sexless temporary one, it is swapped for one matching inAva's sex,
    /// except under the monster avatar rules. A newer reservation replaces an older one.
    /// </summary>
    public void ReserveSetAvatarTask(AvatarDisplay inAva, byte inWepCate, AvatarUtilBase.GraphicsQualityType gQuality)
    {
        if (this.m_avatar)
        {//pv用。
            if (this.tempAvatarSexNo == -1)
            {
                if (!PvController.m_inst || !PvController.m_inst.isMonsterAvatarRules)
                {
                    this.SetAvatar(avatargen.GetTempAvatarModel(inAva.sex_no), this.ava);
                    this.tempAvatarSexNo = inAva.sex_no;
                }
            }
        }
        reserveAvatarInfo = new AvatarInfo(inAva, inWepCate, gQuality);
    }
    /// <summary>
    /// Copies the body identity (sex, face, hair and colours) of the loading or pending avatar into
    /// inAva, which is changed in place, and then reserves it.
    /// </summary>
    public void OverWriteReserveAvatarTask(
        AvatarDisplay inAva,
        byte inWepCate,
        AvatarUtilBase.GraphicsQualityType gQuality)
    {
        AvatarDisplay usingAvatarDisplay = null;
        if (this.generatingAvatarInfo != null)
        {
            usingAvatarDisplay = this.generatingAvatarInfo.avaDisp;
        }
        else if (this.reserveAvatarInfo != null)
        {
            usingAvatarDisplay = this.reserveAvatarInfo.avaDisp;
        }

        if (usingAvatarDisplay != null)
        {
            inAva.sex_no = usingAvatarDisplay.sex_no;
            inAva.face_id_org = usingAvatarDisplay.face_id_org;
            inAva.hair_id_org = usingAvatarDisplay.hair_id_org;
            inAva.body_color_id_org = usingAvatarDisplay.body_color_id_org;
            inAva.hair_color_id_org = usingAvatarDisplay.hair_color_id_org;
            inAva.SetFromIds();
        }
        this.reserveAvatarInfo = new AvatarInfo(inAva, inWepCate, gQuality);
    }

    public AvatarUtilBase.GraphicsQualityType GetGraphicsQualityByOptionSetting(
        GraphicsQualityDetailAccess.DetailElements currentElements)
    {
        //オプション変更.
        AvatarUtilBase.GraphicsQualityType gQulity = AvatarUtilBase.GraphicsQualityType.HIGH;

        //自分のPCか？
        if (this.fieldPlayer.playerType == GameConstants.PlayerType.OWN_PC)
        {
            //自分のプレイヤーは影なしオプションに従う
            if (currentElements.player != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGH)
            {
                //影なし
                gQulity = AvatarUtilBase.GraphicsQualityType.FullQualityNoShadow;
            }
        }
        else if (this.fieldPlayer.playerType == GameConstants.PlayerType.OTHER_PC)
        {
            // The own PC gets full quality, without shadow unless the player option is HIGH. For
            // other players, the LOW and MIDDLE options give low or middle quality except for
            // party members, and anything below HIGH drops the shadow. A party member with the opc
            // option LOW therefore gets full quality without shadow, and everyone else gets full
            // quality.
            bool isPartyMember = PartyManager.inst.IsPartyMember(this.fieldPlayer.playerNo);

            if (!isPartyMember && currentElements.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW)
            {
                //ローポリ.
                gQulity = AvatarUtilBase.GraphicsQualityType.LOW;
            }
            else if (!isPartyMember && currentElements.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.MIDDLE)
            {
                gQulity = AvatarUtilBase.GraphicsQualityType.MIDDLE;
            }
            else if (currentElements.opc != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGH)
            {
                //影なし
                gQulity = AvatarUtilBase.GraphicsQualityType.FullQualityNoShadow;
            }
        }

        return gQulity;
    }

    public void UpdateGraphicsQualityByOptionSetting(
        GraphicsQualityDetailAccess.DetailElements currentElements)
    {
        AvatarUtilBase.GraphicsQualityType gQulity = this.GetGraphicsQualityByOptionSetting(currentElements);
        this.UpdateGraphicsQuality(gQulity);
    }

    /// <summary>
    /// Reloads only when the requested quality differs from the most recent of the reserved,
    /// loading and shown avatars.
    /// </summary>
    private void UpdateGraphicsQuality(AvatarUtilBase.GraphicsQualityType gQuality)
    {
        Boolean isReRode = false;

        if (this.reserveAvatarInfo != null)
        {
            if (this.reserveAvatarInfo.gQuality != gQuality)
            {
                isReRode = true;
            }
        }
        else if (this.generatingAvatarInfo != null)
        {
            if (this.generatingAvatarInfo.gQuality != gQuality)
            {
                isReRode = true;
            }
        }
        else
        {
            if (this.currentGraphicQuality != gQuality)
            {
                isReRode = true;
            }
        }

        if (isReRode == true)
        {
            this.ReserveSetAvatarTask(this.UsingAvatarDisplay, this.equip_weapon_category, gQuality);
        }
    }

    public void SetAvatar( GameObject new_avatar, AvatarDisplay new_avatar_info)
    {
        SetAvatar(new_avatar, new_avatar_info, currentGraphicQuality);
    }

    /// <summary>
    /// Replaces the model. It ends the emote and sheathe state, frees assets and destroys the old
    /// model, then parents the new one, applies the scale bonus, finds the bones and renderer, and
    /// registers motion clips for this sex and weapon set. It then plays deaddown, a loop emote or
    /// standby, and applies hide, light and visibility.
    /// </summary>
    public void SetAvatar( GameObject new_avatar, AvatarDisplay new_avatar_info, AvatarUtilBase.GraphicsQualityType gQuality )
    {
        if( m_avatar != null ) {
            if (isEmotioning)
            {
                EndEmotion();
            }
            SheatheCancel();

            this.UnloadAvatarAsset();

            m_avatar.transform.parent = null;
            Destroy( m_avatar );
            m_avatar = null;
            weaponObj = null;
            leftWeaponObj = null;
        }
        // A null info becomes an empty display, so later reads of sex_no still work.
        this.ava = (new_avatar_info != null) ? new_avatar_info : AvatarDisplay.CreateNull();

        m_avatar = new_avatar;
        m_avatar.transform.parent = transform;
        m_avatar.transform.localPosition = new Vector3();
        m_avatar.transform.localRotation = Quaternion.identity;

        float sizeAdd = 1f + this.ScaleAdd;
        m_avatar.transform.localScale = new Vector3(sizeAdd, sizeAdd, sizeAdd);

        charAnim = m_avatar.GetComponentInChildren<Animation>();
        // The own PC always animates, even when it is off screen.
        if (this.isOwnPC)
        {
            charAnim.cullingType = AnimationCullingType.AlwaysAnimate;//カリング事故対策。
        }
        allTransforms = m_avatar.GetComponentsInChildren<Transform>();
        viewModelTrans = getBone("Hips");
        rightWeaponTrans = getBone("RightWeapon");
        leftWeaponTrans = getBone("LeftWeapon");
        viewModelRenderer = viewModelTrans.GetComponent<Renderer>();

        // まず既存のボーンから探す
        masterBone = findMasterBone();
        if (masterBone == null)//なかった
        {
            var masterAnimObj = new GameObject("masterAnim");
            masterAnimObj.transform.parent = this.transform;
            masterAnim = masterAnimObj.AddComponent<Animation>();

            var masterObj = new GameObject("master");
            masterObj.transform.parent = masterAnimObj.transform;
            masterBone = masterObj.transform;

        }

        GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;
        SysmotionData sysMotion = gr.sysMotionData;

        var complementedAvatarObj = m_avatar;
        Animation partsCharAnim = complementedAvatarObj.GetComponent<Animation>();
        // Only rows matching the sex and the combined weapon type are added; rows with weapon
        // category 255 are skipped here.
        byte checkEquipType = CommonUtil.GetCheckEquipType(rightAvatarWeaponType, (SkillItemElement.DualWeaponType)dualAvatarWeaponType);
        for (int i = 0; i < sysMotion.element_count; ++i)
        {
            SysmotionElement ele = sysMotion.elements[i];
            if (ele.sex_no == ava.sex_no && ele.weapon_category != 255 && ele.weapon_category == checkEquipType)
            {
                AnimationClip clip = ele.animClip;
                if (ele.animClip != null)
                {
                    partsCharAnim.AddClip(clip, clip.name);
                    // The jumpa clip length decides when the airborne loop starts.
                    if (ele.motion_type == "jumpa")
                    {
                        jumpUpAnimTime = clip.length;
                    }
                }
            }
        }

        if (isDead)
        {
            SysmotionElement ele = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, "deaddown");
            if (charAnim[ele.motion_name] != null)
            {
                AnimPlayWrapper(ele);
            }
        }
        else if (emotionEle != null && emotionEle.loopFlag)
        {
            byte motionWeaponType = (emotionEle.weapon_category == 0) ? (byte)rightAvatarWeaponType : (byte)255;
            byte motionWeaponTypeSub = (emotionEle.weapon_category == 0) ? (byte)dualAvatarWeaponType : (byte)0;
            AnimPlayWrapper(gr.sysMotionData.findElem((byte)ava.sex_no, motionWeaponType, motionWeaponTypeSub, emotionEle.motion_type2));
            isEmotioning = true;
            WeaponDispChange(false);
        }
        else
        {
            var sysMo = gr.sysMotionData.findElem((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "standby");
            if (sysMo != null && sysMo.motion_name != null && charAnim[sysMo.motion_name] != null)
            {
                InitWeaponTrans();
                AnimPlayWrapper(sysMo);
            }
        }

        SheatheCancel();


        if (isHiding)
        {
            ChangeModelRendererForHide(true);
        }


        // Records the quality actually shown, which UpdateGraphicsQuality compares against.
        this.currentGraphicQuality = gQuality;

        AttachLightDirection( LightDirection );

        if( isOPC ) {
			bool isVisible = SceneManager.opcManager.Visible;
			CommonUtilBase.RenderChange( this.gameObject, isVisible );
			this.isRendering = isVisible;

			if (PetCtrl) {
				PetCtrl.IsVisible = isVisible;
			}
        }
    }

    /// <summary>
    /// Finds the light by name; without one, the direction is zero.
    /// </summary>
    public void SetLightDirection() {
        GameObject lightObj = GameObject.Find( LightObjectName );
        if( lightObj ) {
            LightDirection = lightObj.transform.localRotation.eulerAngles * Mathf.Deg2Rad;
        } else {
            LightDirection = new Vector3();
        }

        AttachLightDirection( LightDirection );
    }

    /// <summary>
    /// Sets the direction on every material under the renderer's object, with w set to 0.
    /// </summary>
    protected void AttachLightDirection( Vector3 direction ) {
        Vector4 lightDire = new Vector4( direction.x, direction.y, direction.z );
        if( !viewModelRenderer ) {
            return;
        }
        
        var renderers = viewModelRenderer.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers) {
            foreach (var material in renderer.materials) {
                material.SetVector(AvabelShaders.lightDirectionId, lightDire);
            }
        }
    }

    public void AttachLightDirection() {
        this.AttachLightDirection( LightDirection );
    }

    protected virtual bool AdjustVelocity( ref Vector3 vel ) {
        return IsMob ? AdjustVelocity_Mob( ref vel ) : AdjustVelocity_PC( ref vel );
    }

    /// <summary>
    /// Builds a box around all hit cylinders as offsets from the position, with radii shrunk by the
    /// same factor HitCheck uses. bbMin.y starts at 0, so the box always reaches down to the
    /// position's height.
    /// </summary>
    public Bounds CalculateHitBounds()
    {
        float k = this.IsMob ? 5.0f / 7.5f : 3.0f / 7.5f;
        var damageAreaS = this.damage_areaS;
        var bbMin = new Vector3(float.MaxValue, 0, float.MaxValue);
        var bbMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (var damageArea in damageAreaS)
        {
            var relative = damageArea.Center - transform.position;
            {
                float r = damageArea.Radius * k;
                Vector3 h = new Vector3(r, damageArea.HalfHeight, r);
                relative = relative - h;
                bbMin.x = Mathf.Min(bbMin.x, relative.x);
                bbMin.y = Mathf.Min(bbMin.y, relative.y);
                bbMin.z = Mathf.Min(bbMin.z, relative.z);

                relative = relative + h + h;
                bbMax.x = Mathf.Max(bbMax.x, relative.x);
                bbMax.y = Mathf.Max(bbMax.y, relative.y);
                bbMax.z = Mathf.Max(bbMax.z, relative.z);
            }
        }
        return new Bounds((bbMin + bbMax) * 0.5f, bbMax - bbMin);
    }

    /// <summary>
    /// Blocks movement into a target's hit cylinders, with radii scaled by 5/7.5 for mobs and 3/7.5
    /// for players. During a skill, mobs flagged not_slip_through_by_skill also get a capsule sweep
    /// along vel. On a hit, the horizontal velocity is zeroed only if it points toward the
    /// cylinder.
    /// </summary>
    protected bool HitCheck(FieldPlayerController tgtObj, Vector3 next_pos, float cylinderHeight, ref Vector3 vel)
    {
        Capsule capsule = null;
        Sphere3 sphere = null;

        Cylinder[] damage_area = tgtObj.damage_areaS;
		for( int j=0; j<damage_area.Length; j++ ) {
            float rscale = tgtObj.IsMob ? 5f / 7.5f : 3f / 7.5f;

            bool isHit = damage_area[j].isHit(rscale, next_pos, colisionRadius, cylinderHeight );

            if (isHit == false && this.skillContoroler.isAttacking() == true && tgtObj.monster != null && tgtObj.monster.not_slip_through_by_skill == true)
            {
                Vector3 capsuleCenter = this.transform.position;
                // Raises the capsule centre to Hips height.
                capsuleCenter.y += (this.viewModelTrans.position.y - this.transform.position.y);
                capsule = (capsule == null) ? new Capsule(capsuleCenter, vel, colisionHeight) : capsule.Reset(capsuleCenter, vel, colisionHeight);
                sphere = (sphere == null) ? new Sphere3(damage_area[j].Center, damage_area[j].Radius) : sphere.Reset(damage_area[j].Center, damage_area[j].Radius);
                isHit = capsule.Hit(sphere);
            }

            if ( isHit ) {
                //移動ベクトルが相手に向かっている場合は移動ベクトルの水平方向要素をゼロにする
                Vector3 vec_a = damage_area[j].Center - this.transform.position;
                vec_a.y = vel.y;

                // vec_a takes vel.y as its y, so the test is mainly horizontal. A target 1 unit
                // ahead with vel (0.1,0,0) gives 0.1 ≥ 0 and blocks, while vel (-0.1,0,0) gives
                // -0.1 and passes.
                var dt = Vector3.Dot(vec_a, vel);

                if (dt >= 0f)
                {//相手に向かっているのでブロック
                    vel.x = 0f;
                    vel.z = 0f;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Mobs check only the own player, skipping their own seat and a player on team 0. They ignore
    /// collision while rolling or using a skill that ignores user collision.
    /// </summary>
    protected bool AdjustVelocity_Mob( ref Vector3 vel ) {

        if (this.isStepping == true || (this.skillContoroler.isAttacking() == true && this.skillContoroler.UsingSkillElement.ignore_user_collision == true))
        {
            return false;
        }

        Vector3 next_pos = transform.position + vel;
        // Checks at the next position raised to Hips height, with a height of 3 × colisionHeight.
        next_pos.y += viewModelTrans.position.y - transform.position.y;

        float colHeight = colisionHeight * 3;

        PlayerController pc = PlayerController.inst;

        if (pc != null)
        {
            if (pc.fieldPlayer == null)
            {
                //ログアウト直後のようなのでパス
            }
            else
            {
                if ((fieldPlayer.SeatId != pc.fieldPlayer.SeatId) && ((int)pc.fieldPlayer.teamType != 0))
                {
                    return this.HitCheck(pc, next_pos, colHeight, ref vel);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks visible, living characters of other non-zero teams. Other players are checked only
    /// off WvW servers, with no tower controller and while collision is not ignored; mobs are then
    /// checked. While collision is ignored, only mobs flagged not_slip_through_by_skill still
    /// block.
    /// </summary>
    protected virtual bool AdjustVelocity_PC( ref Vector3 vel ) {

        //WvWでは全てのアタリ判定を無視するようになった。
        bool isWvW = GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo);

        Vector3 next_pos = transform.position + vel;
        next_pos.y += ( viewModelTrans.position.y - transform.position.y );

        float colHeight = colisionHeight * 3;
        bool ignoreUserCollision = this.isStepping == true || (this.skillContoroler.isAttacking() == true && this.skillContoroler.UsingSkillElement.ignore_user_collision == true);

        if (SceneManager.opcManager != null && ignoreUserCollision == false && isWvW == false)
        {
            if (TowerAttackController.m_inst == null)//t-ader時は無効。
            {
                foreach (FieldPlayerController player in SceneManager.opcManager)
                {
                    if (player.isRendering == false || player.fieldPlayer.teamType == fieldPlayer.teamType || (int)player.fieldPlayer.teamType == 0 || player.IsDead)
                    {//敵陣営かつ描画している場合を対象とする
                        continue;
                    }

                    if (this.HitCheck(player, next_pos, colHeight, ref vel) == true)
                    {
                        return true;
                    }
                }
            }
        }

        if (SceneManager.mobManager != null)
        {
            foreach (FieldPlayerController player in SceneManager.mobManager)
            {
                if (ignoreUserCollision == true && (player.monster == null || (player.monster != null && player.monster.not_slip_through_by_skill == false)))
                {
                    continue;
                }

                if (player.isRendering == false || player.fieldPlayer.teamType == fieldPlayer.teamType || (int)player.fieldPlayer.teamType == 0 || player.IsDead)
                {//敵陣営かつ描画している場合を対象とする
                    continue;
                }

                if (this.HitCheck(player, next_pos, colHeight, ref vel) == true)
                {
                    return true;
                }
            }
        }

        return false;

    }

    /// <summary>
    /// Runs each frame while hidden, and for mobs only when mob hiding is on. It hides the model
    /// once when hiding begins (after 0.8 s on old servers) and shows it again when hiding ends.
    /// When hiding ends while the character is not rendered, it only restores the weapon trails.
    /// </summary>
    private IEnumerator HideExec()
    {
		if (fieldPlayer.playerType == GameConstants.PlayerType.MOB) {
			if( SceneManager.mobManager == null || SceneManager.mobManager.IsMobHideOnOff == false) {
				yield break;
			}
		}

        if (this.isRendering == true && this.isHiding == true && this.isChangedModelDisplayForHide == false)
        {
            this.isChangedModelDisplayForHide = true;
            if (GameSystemBase.isOldVerServer == true)
            {
                yield return new WaitForSeconds(0.8f);
            }
            ChangeModelRendererForHide(true);
        }
        else
        {
            if (this.isRendering == true && this.isHiding == false)
            {
                if (this.viewModelRenderer == null || this.viewModelRenderer.enabled == false)
                {
                    if (this.isChangedModelDisplayForHide == true)
                    {
                        ChangeModelRendererForHide(false);
                        yield break;
                    }
                }
            }
            if (this.isRendering == false && this.isHiding == false && this.isChangedModelDisplayForHide == true)
            {
                this.isChangedModelDisplayForHide = false;
                this.WeaponTrailDispChange(true);
            }
        }

    }

    /// <summary>
    /// Turns all renderers, the weapon trails and the pet's visibility on or off together, and
    /// records the state.
    /// </summary>
    private void ChangeModelRendererForHide(Boolean isHiding)
    {
        CommonUtilBase.RenderChange(this.gameObject, !isHiding);
        this.WeaponTrailDispChange(!isHiding);

        if (this.m_PetCtrl != null)
        {
            this.m_PetCtrl.IsVisible = !isHiding;
        }

        this.isChangedModelDisplayForHide = isHiding;
    }

    /// <summary>
    /// Releases the pet, skill controller, collisions, materials, avatar assets, floor tracking and
    /// lower-body effect.
    /// </summary>
    protected virtual void OnDestroy() {
        if (PetCtrl)
        {
            PetCtrl.Delete();
        }

        skillContoroler.OnDestroy();
        attackCollisionManager.Dispose();
        if (fieldPlayer) {
            fieldPlayer.TerminateMaterialController();
        }

        this.UnloadAvatarAsset();
        UnityEngine.Object.Destroy(this.m_avatar);
        this.m_avatar = null;

        this.moveFloor.OnDestroy();

        if (lowerBodyEffect != null) {
            lowerBodyEffect.Dispose();
            lowerBodyEffect = null;
        }
    }

    /// <summary>
    /// Temporary models, low quality and mobs only destroy their material instances; other avatars
    /// are unloaded through AvatarUtil. Nothing happens without a model or renderer.
    /// </summary>
    private void UnloadAvatarAsset()
    {
        //生成したアセットを破棄する
        if (this.m_avatar == null || this.viewModelRenderer == null)//念のため。
        {
            return;
        }
        if (this.tempAvatarSexNo != null || this.currentGraphicQuality == AvatarUtilBase.GraphicsQualityType.LOW || this.isMob)
        {
            Renderer[] renderers = this.m_avatar.GetComponentsInChildren<Renderer>(true);
            foreach (var r in renderers)
            {
                AvatarUtil.DestroyInstancedMaterials(r);
            }
        }
        else
        {
            AvatarUtil.UnloadAvatar(this.m_avatar);
        }
    }


    public void AnimPlayWrapper(string motionName)
    {
		charAnim.Play( motionName );
    }

    /// <summary>
    /// A clip not yet on the Animation is loaded asynchronously, then added and played. The
    /// callback returns if the controller or the Animation is gone. The own PC with no fixed avatar
    /// also plays the motion's voice.
    /// </summary>
    public void AnimPlayWrapper(SysmotionElement ele)
    {
        if (ele == null) { return; }

        if (charAnim.GetClip(ele.motion_name) == null)
        {
            ele.GetAnimationClip(animation_clip =>
            {
                if (this == null) { return; }
                if (charAnim == null) { return; }
                if (animation_clip == null) { return; }
                charAnim.AddClip(animation_clip, animation_clip.name);
                charAnim.Play(ele.motion_name);

                if (this.isOwnPC == true && string.IsNullOrEmpty(ele.voiceType) == false && this.fixedAvatarType == FixedAvatarType.None)
                {
                    this.StartCoroutine(this.PlayMotionVoice(ele));
                }
            });
        }
        else
        {
            charAnim.Play(ele.motion_name);
            if (this.isOwnPC == true && string.IsNullOrEmpty(ele.voiceType) == false && this.fixedAvatarType == FixedAvatarType.None)
            {
                this.StartCoroutine(this.PlayMotionVoice(ele));
            }
        }
    }

    /// <summary>
    /// In this string version, a missing clip is looked up by name. Sheathed characters use the
    /// name as given with weapon 255, and drawn ones drop its first three characters (cm_walk
    /// becomes walk) and use the equipped weapon set.
    /// </summary>
    public void AnimCrossFadeWrapper(string motionName, float? fadeTime = null)
    {
        if (charAnim.GetClip(motionName) == null)
        {
            if (ava == null)
            {
                return;
            }
            SysmotionElement ele = null;
            if (isSheathe)
            {
                ele = gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, (byte)0, motionName);
            }
            else
            {
                ele = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, motionName.Substring(3));
            }
            
            if (ele == null)
            {
                return;
            }
            ele.GetAnimationClip(animation_clip =>
            {
                if (this == null) { return; }
                if (charAnim == null) { return; }
                if (animation_clip == null) { return; }
                charAnim.AddClip(animation_clip, animation_clip.name);
                if (fadeTime == null)
                {
                    charAnim.CrossFade(motionName);
                }
                else
                {
                    charAnim.CrossFade(motionName, fadeTime.Value);
                }
            });
        }
        else if (fadeTime == null)
        {
            charAnim.CrossFade(motionName);
        }
        else
        {
            charAnim.CrossFade(motionName, fadeTime.Value);
        }
    }

    /// <summary>
    /// Works like the string version for table entries, and also starts the own PC's voice.
    /// </summary>
    public void AnimCrossFadeWrapper(SysmotionElement ele, float? fadeTime = null)
    {
        if (ele == null) { return; }

        if (charAnim.GetClip(ele.motion_name) == null)
        {
            ele.GetAnimationClip(animation_clip =>
            {
                if (this == null) { return; }

                charAnim.AddClip(animation_clip, animation_clip.name);
                if (fadeTime == null)
                {
                    charAnim.CrossFade(ele.motion_name);
                }
                else
                {
                    charAnim.CrossFade(ele.motion_name, fadeTime.Value);
                }

                if (this.isOwnPC == true && string.IsNullOrEmpty(ele.voiceType) == false && this.fixedAvatarType == FixedAvatarType.None)
                {
                    this.StartCoroutine(this.PlayMotionVoice(ele));
                }
            });
        }
        else
        {
            if (fadeTime == null)
            {
                charAnim.CrossFade(ele.motion_name);
            }
            else
            {
                charAnim.CrossFade(ele.motion_name, fadeTime.Value);
            }
            if (this.isOwnPC == true && string.IsNullOrEmpty(ele.voiceType) == false && this.fixedAvatarType == FixedAvatarType.None)
            {
                this.StartCoroutine(this.PlayMotionVoice(ele));
            }
        }
    }

    /// <summary>
    /// Queued version: the clip starts after the current one ends.
    /// </summary>
    protected void AnimCrossFadeQueuedWrapper(SysmotionElement ele, float? fadeTime = null)
    {
        if (ele == null) { return; }

        if (charAnim.GetClip(ele.motion_name) == null)
        {
            ele.GetAnimationClip(animation_clip =>
            {
                if (this == null) { return; }
                charAnim.AddClip(animation_clip, animation_clip.name);
                if (fadeTime == null)
                {
                    charAnim.CrossFadeQueued(ele.motion_name);
                }
                else
                {
                    charAnim.CrossFadeQueued(ele.motion_name, fadeTime.Value);
                }

                if (this.isOwnPC == true && string.IsNullOrEmpty(ele.voiceType) == false && this.fixedAvatarType == FixedAvatarType.None)
                {
                    this.StartCoroutine(this.PlayMotionVoice(ele));
                }
            });
        }
        else
        {
            if (fadeTime == null)
            {
                charAnim.CrossFadeQueued(ele.motion_name);
            }
            else
            {
                charAnim.CrossFadeQueued(ele.motion_name, fadeTime.Value);
            }
            if (this.isOwnPC == true && string.IsNullOrEmpty(ele.voiceType) == false && this.fixedAvatarType == FixedAvatarType.None)
            {
                this.StartCoroutine(this.PlayMotionVoice(ele));
            }
        }
    }

    /// <summary>
    /// Skips missing and looping clips. Otherwise it downloads and plays the voice for the base job
    /// and sex at the character's position.
    /// </summary>
    private IEnumerator PlayMotionVoice(SysmotionElement ele)
    {
        AnimationClip clip = this.charAnim.GetClip(ele.motion_name);
        if (clip == null || clip.wrapMode == WrapMode.Loop)
        {//ループアニメはボイス再生しない
            yield break;
        }

        var baseFeature = GlobalResources.GLOBAL_RESOURCES.jobData.GetBaseJob(this.fieldPlayer.FieldPlayerCtrl.featureType);

        yield return CommonUtilBase.StartCoroutine(VoiceSoundManager.instance.DownloadVoiceWithPlay(
            (byte)baseFeature.id, (byte)this.fieldPlayer.FieldPlayerCtrl.GetAvatar.sex_no, ele.voiceType, this.fieldPlayer.playerNo, this.transform.position, ele.voiceStartTime
        ));
    }

    public void SetStandbyAnimation()
    {
        InitWeaponTrans();
        AnimPlayWrapper(GetSysMotion(ActionAnimationType.Standby));
    }

    private void TransformWarp(Vector3 in_pos)
    {
        if ((in_pos - this.transform.position).magnitude > 8f)
        {
            this.transform.position = in_pos;
        }
    }

    /// <summary>
    /// Fixed clip names for mobs: Walk and Run share move, Dead and DeadDown share dead, and Damage
    /// and Blowed share damage.
    /// </summary>
    private static string GetMobAnimationName(ActionAnimationType type) {
		switch( type ) {
		case FieldPlayerController.ActionAnimationType.None:     return string.Empty;
		case FieldPlayerController.ActionAnimationType.Standby:  return "standby";
		case FieldPlayerController.ActionAnimationType.Walk:     return "move";
		case FieldPlayerController.ActionAnimationType.Run:      return "move";
		case FieldPlayerController.ActionAnimationType.JumpBegin: return "jumpa";
		case FieldPlayerController.ActionAnimationType.Jumping:  return "jumpb";
		case FieldPlayerController.ActionAnimationType.JumpEnd:  return "jumpc";
		case FieldPlayerController.ActionAnimationType.Step:     return "stepf";
		case FieldPlayerController.ActionAnimationType.Dead:     return "dead";
		case FieldPlayerController.ActionAnimationType.DeadDown:    return "dead";
		case FieldPlayerController.ActionAnimationType.Damage:   return "damage";
		case FieldPlayerController.ActionAnimationType.Blowed:   return "damage";
		}
		return string.Empty;
	}

	/// <summary>
	/// Built once from GetMobAnimationName, indexed by ActionAnimationType and shared by all
	/// instances.
	/// </summary>
	protected static SysmotionElement[] _mobSysMotionDic = null;
	protected static SysmotionElement[] mobSysMotionDic{
		get{
			if (_mobSysMotionDic == null){
				CreateSysMotionDic ();
			}
			return _mobSysMotionDic;
		}
	}

	private static void CreateSysMotionDic( ) {
		int enumKinds = Enum.GetNames (typeof(FieldPlayerController.ActionAnimationType)).Length;
		_mobSysMotionDic = new SysmotionElement[enumKinds];
		for (int i = 0; i < enumKinds; i++) {
			FieldPlayerController.ActionAnimationType t = (FieldPlayerController.ActionAnimationType)i;
			SysmotionElement ele = new SysmotionElement();
			ele.motion_name = GetMobAnimationName(t);
			_mobSysMotionDic[(int)t] = ele;
		}
	}

	/// <summary>
	/// Mobs and fixed-monster avatars use the mob table. Players pick by sex and weapon; when
	/// sheathed, standby, walk, run and the jump parts use the cm_ motions of the weapon-less set
	/// (255, 0). Step, death and damage always use the weapon set, and the result is null without a
	/// display.
	/// </summary>
	public SysmotionElement GetSysMotion(ActionAnimationType atype) {
		if (isMob || isFixedAvatarMonster) {
				return mobSysMotionDic [(int)atype];
		}
		byte weapon = rightAvatarWeaponType;
		byte sub_weapon = dualAvatarWeaponType;
        if (ava == null)
        {
            return null;
        }
		switch (atype) {
		case ActionAnimationType.None:
			return null;
		case ActionAnimationType.Standby:
            if (isSheathe)
            {
                return gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, 0, "cm_standby");
            }
            return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "standby");

		case ActionAnimationType.Walk:
            if (isSheathe)
            {
                return gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, 0, "cm_walk");
            }
            return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "walk");
		case ActionAnimationType.Run:
            if (isSheathe)
            {
                return gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, 0, "cm_run");
            }
            return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "run");
        case ActionAnimationType.JumpBegin:
            if (isSheathe)
            {
                return gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, 0, "cm_jumpa");
            }
            return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "jumpa");
		case ActionAnimationType.Jumping:
            if (isSheathe)
            {
                return gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, 0, "cm_jumpb");
            }
            return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "jumpb");
		case ActionAnimationType.JumpEnd:
            if (isSheathe)
            {
                return gr.sysMotionData.findElem((byte)ava.sex_no, (byte)255, 0, "cm_jumpc");
            }
            return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "jumpc");
		case ActionAnimationType.Step:
			return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "stepf");
		case ActionAnimationType.Dead:
			return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "dead");
		case ActionAnimationType.DeadDown:
			return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "deaddown");
		case ActionAnimationType.Damage:
		case ActionAnimationType.Blowed:
			return gr.sysMotionData.findElem((byte)ava.sex_no, weapon, sub_weapon, "knockback");
		}
		return null;
	}

	public string GetAnimationName(ActionAnimationType atype) {
        SysmotionElement ele = GetSysMotion(atype);
        if (ele != null) return ele.motion_name;

		return string.Empty;
	}

	/// <summary>
	/// Tests a tap against this character and returns false beyond limDist from the own player.
	/// Each damage-area centre that is in front of the camera and on screen gets a screen radius
	/// from a point offset along camera right by radius + adjustRadius. A tap inside that radius
	/// counts, and the nearest depth is kept in scDist.
	/// </summary>
	public bool IsHitScreenPosition(Vector2 scPos, out float scDist, float limDist, float adjustRadius) {
		scDist = float.MaxValue;
		bool result = false;
        if (fldPlManager == null)
        {
            return false;
        }
        GameObject me = this.gameObject;
		GameObject mine = fldPlManager.GetMyPlayer();
		if( mine != null ) {
			if( ( mine.transform.position - me.transform.position ).sqrMagnitude > limDist * limDist ) {
				return false;
			}
		}

		foreach( Cylinder cy in damage_areaS ) {
            Vector3 worldPos = cy.Center;
            Vector3 vPos = Camera.main.WorldToScreenPoint( worldPos );
            if( vPos.z > 0 && 0 <= vPos.x && vPos.x < Screen.width && 0 <= vPos.y && vPos.y < Screen.height ) {
                worldPos = worldPos + Camera.main.transform.right.normalized * ( cy.Radius + adjustRadius );
                Vector3 aPos = Camera.main.WorldToScreenPoint( worldPos );
                if( ( scPos - (Vector2)vPos ).sqrMagnitude < ( (Vector2)aPos - (Vector2)vPos ).sqrMagnitude ) {
					if( vPos.z < scDist ) {
						result = true;
						scDist = vPos.z;
					}
                }
            }
        }

		return result;
	}

	public Monster GetMonster() {
		return monster;
	}

	/// <summary>
	/// Returns the first transform named master anywhere under this object, or null.
	/// </summary>
	private Transform findMasterBone() {
        Transform returnTransform = null;
        Transform[] trans = GetComponentsInChildren<Transform>();
        foreach(Transform t in trans) {
            if(t.name == "master") {
                returnTransform = t;
                break;
            }
        }

        return returnTransform;
    }

    /// <summary>
    /// The names are collected before removal, so the Animation is not changed while it is being
    /// enumerated.
    /// </summary>
    public void RemoveAllMasterAnimClip() {
        if(masterAnim != null) {
            List<string> clips = new List<string>();
            foreach(AnimationState anim in masterAnim) {
                clips.Add(anim.clip.name);
            }

            foreach(string name in clips) {
                masterAnim.RemoveClip(name);
            }
        }
    }

    /// <summary>
    /// Finds the weapons when they are missing (or the left one when dual wielding) and shows or
    /// hides them with their children. It returns false when there is no right weapon, and
    /// StartEmotion treats that as a failure.
    /// </summary>
    public bool WeaponDispChange(bool enable)
    {
        if (weaponObj == null || (dual_weapon_type > 0 && leftWeaponObj == null))
        {
            FindWeaponObject();
        }

        if (weaponObj != null)
        {
            SetObjDisp(weaponObj, enable);

            if (leftWeaponObj != null)
            {
                SetObjDisp(leftWeaponObj, enable);
            }
            return true;
        }
        return false;
    }
    private void WeaponTrailDispChange(bool enable)
    {
        if (weaponObj == null || (dual_weapon_type > 0 && leftWeaponObj == null))
        {
            FindWeaponObject();
        }

        if (weaponObj != null)
        {
            MeleeWeaponTrail trail = weaponObj.GetComponentInChildren<MeleeWeaponTrail>();
			if (trail) {
				trail.Use = enable;
			}
			if (leftWeaponObj != null) {
				trail = leftWeaponObj.GetComponentInChildren<MeleeWeaponTrail>();
				if (trail != null) {
					trail.Use = enable;
				}
			}
        }
    }

    private void SetObjDisp( GameObject obj, bool enable ) {
        if( obj != null ) {
            obj.GetComponent<Renderer>().enabled = enable;

            foreach( Transform trans in obj.transform ) {
                CommonUtilBase.SetActiveRecursively( trans.gameObject, enable );
            }
        }
    }

	/// <summary>
	/// Resets the rotation and scale of the weapon bones before each new motion.
	/// </summary>
	public void InitWeaponTrans() {
		if (rightWeaponTrans != null) {
			rightWeaponTrans.localRotation = Quaternion.identity;
			rightWeaponTrans.localScale = new Vector3 (1, 1, 1);
		}
		if (leftWeaponTrans != null) {
			leftWeaponTrans.localRotation = Quaternion.identity;
			leftWeaponTrans.localScale = new Vector3 (1, 1, 1);
		}
	}

    /// <summary>
    /// A weapon object is the first child of its weapon bone, found once and then kept.
    /// </summary>
    protected void FindWeaponObject()
    {
        if (rightWeaponTrans == null)
        {
            rightWeaponTrans = getBone("RightWeapon");
        }

        if (weaponObj == null && rightWeaponTrans != null)
        {
            if (rightWeaponTrans.childCount >= 1)
            {
                weaponObj = rightWeaponTrans.GetChild(0).gameObject;
                weaponObjRenderer = weaponObj.GetComponent<Renderer>();
            }
        }

        if (leftWeaponTrans == null)
        {
            leftWeaponTrans = getBone("LeftWeapon");
        }

        if (leftWeaponObj == null && leftWeaponTrans != null)
        {
            if (leftWeaponTrans.childCount >= 1)
            {
                leftWeaponObj = leftWeaponTrans.GetChild(0).gameObject;
                leftWeaponObjRenderer = leftWeaponObj.GetComponent<Renderer>();
            }
        }

    }

    public void SetTargetNameLabelMode() {
    }

    public void ReleaseTargetNameLabelMode() {
    }

    #region スタンドバイ
    #region 納刀
    /// <summary>
    /// Draws the weapons: stowed ones go back to their hand bones, with the left one mirrored by
    /// scale -1 on x. Hidden characters only reset the flags, and all sheathe state is cleared in
    /// every case.
    /// </summary>
    protected void SheatheCancel()
    {
        if (this.isHiding == false)
        {
            this.FindWeaponObject();
            if (this.isRightWeaponsheathe == true && this.weaponObj != null && this.rightWeaponTrans != null)
            {
                Transform tmp = this.weaponObj.transform;

                tmp.parent = this.rightWeaponTrans;
                tmp.localPosition = Vector3.zero;
                tmp.localRotation = Quaternion.identity;
                this.isRightWeaponsheathe = false;
                tmp.localScale = Vector3.one;
            }

            if (this.isLeftWeaponsheathe == true && this.leftWeaponObj != null && this.leftWeaponTrans != null)
            {
                Transform tmp = this.leftWeaponObj.transform;

                tmp.parent = this.leftWeaponTrans;
                tmp.localPosition = Vector3.zero;
                tmp.localRotation = Quaternion.identity;
                this.isLeftWeaponsheathe = false;
                tmp.localScale = new Vector3(-1, 1, 1);
            }
        }
        this.isSheathe = false;
        this.isSheatheCount = false;
        this.isSheathMotion = false;
    }
    #endregion

    /// <summary>
    /// 抜刀アニメーション開始
    /// </summary>
    protected void SheatheMotionPlay()
    {
        // Starts the close motion. Its clip length ends the motion, and the sheathe settings give
        // when each weapon moves. A left weapon with no storage bone or a delay of 0 or less
        // counts as already stowed.
        isSheatheCount = false;
        isSheathMotion = true;
        sheatheStartTime = Time.time;

        //構えから抜刀
        SysmotionElement ele = gr.sysMotionData.findElem((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "close");
        AnimCrossFadeWrapper(ele);
        string playMotionName = ele != null ? ele.motion_name : null;
        AnimationClip closeClip = charAnim.GetClip(playMotionName);
        if (closeClip != null)
        {
            sheatheMotionLength = closeClip.length;
        }

        SheatheSettingsElement se = GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
        if (se == null)
        {
            return;
        }
        var dats = se.sheath_datas;
        sheatheRightWeaponHideTime = dats[(int)GameConstants.ST_BONE_TYPE.RightWeapon].set_start_time;
        sheatheLeftWeaponHideTime = dats[(int)GameConstants.ST_BONE_TYPE.LeftWeapon].set_start_time;
        
        if (dats[(int)GameConstants.ST_BONE_TYPE.LeftWeapon].storage_name == string.Empty || this.sheatheLeftWeaponHideTime <= 0)
        {
            this.isLeftWeaponsheathe = true;
        }
    }

    /// <summary>
    /// スタンドバイ中カウント開始
    /// </summary>
    /// <param name="startTime">スタート時間</param>
    protected void SetSheatheCount(float startTime)
    {
        isSheatheCount = true;
        sheatheCountStartTime = startTime;
    }

    /// <summary>
    /// スタンドバイ中カウントキャンセル
    /// </summary>
    protected void SheatheCountCancel()
    {
        // If the motion has already stowed a weapon, it finishes as sheathed; if it has stowed
        // nothing, the weapons are drawn back.
        isSheatheCount = false;
        if (isSheathMotion && (this.isRightWeaponsheathe || this.isLeftWeaponsheathe))
        {
            this.isSheathe = true;
            this.isSheathMotion = false;
            this.AnimCrossFadeWrapper(this.GetSysMotion(ActionAnimationType.Standby));
        }
        else if (this.isSheathMotion == true)
        {
            this.SheatheCancel();
        }
    }

    /// <summary>
    /// 武器を仕舞う
    /// </summary>
    protected void SheatheWeapon(bool isRight)
    {
        // Moves a weapon to its storage bone with the configured offset and rotation. A missing
        // weapon object counts as stowed so the motion can finish, while missing storage data
        // leaves the weapon in hand.
        if (this.allTransforms == null)
        {
            this.allTransforms = m_avatar.GetComponentsInChildren<Transform>();
        }

        this.FindWeaponObject();

        if (this.weaponObj != null && isRight)
        {

            SheatheSettingsElement se = GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
            SheatheSettingsElement.SheatheData rightSheatheData;
            rightSheatheData = new SheatheSettingsElement.SheatheData();
            // A default SheatheData is used when no settings row exists.
            if (se != null) { rightSheatheData = se.sheath_datas[(int)GameConstants.ST_BONE_TYPE.RightWeapon]; }

            //納刀
            if (rightSheatheData.storage_name != string.Empty)
            {
                Transform sheatheBone = this.getBone(rightSheatheData.storage_name);
                if (sheatheBone != null)
                {
                    Transform rightWeapon = this.weaponObj.transform;
                    rightWeapon.parent = sheatheBone;
                    rightWeapon.localPosition = rightSheatheData.set_position;
                    rightWeapon.localRotation = Quaternion.Euler(rightSheatheData.set_rotation);
                    this.isRightWeaponsheathe = true;
                    rightWeapon.localScale = Vector3.one;
                }
            }
        }
        else if (isRight)
        {
            this.isRightWeaponsheathe = true;
        }

        if (this.leftWeaponObj != null && (isRight == false))
        {

            SheatheSettingsElement se = GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
            SheatheSettingsElement.SheatheData leftSheatheData;
            leftSheatheData = new SheatheSettingsElement.SheatheData();
            if (se != null) { leftSheatheData = se.sheath_datas[(int)GameConstants.ST_BONE_TYPE.LeftWeapon]; }

            //納刀(左)
            if (leftSheatheData.storage_name != string.Empty)
            {
                Transform sheatheBone = this.getBone(leftSheatheData.storage_name);
                if (sheatheBone != null)
                {
                    Transform leftWeapon = this.leftWeaponObj.transform;
                    leftWeapon.parent = sheatheBone;
                    leftWeapon.localPosition = leftSheatheData.set_position;
                    leftWeapon.localRotation = Quaternion.Euler(leftSheatheData.set_rotation);
                    this.isLeftWeaponsheathe = true;
                    leftWeapon.localScale = new Vector3(-1, 1, 1);
                }
            }
        }
        else if (isRight == false)
        {
            this.isLeftWeaponsheathe = true;
        }
    }
    #endregion

    public void CreateGeneralIcon(UIAtlas atlas, string name, Vector2 scale)
    {
        this.overheadPanel.iconCtrl.CreateGeneralIcon(name);
    }
    public void DeleteGeneralIcon()
    {
        this.overheadPanel.iconCtrl.DeleteGeneralIcon();
    }

    //****************************************************

    protected bool isSheathe;

    /// <summary>
    /// isSheatheCount means the idle countdown runs from sheatheCountStartTime, and isSheathMotion
    /// means the stow motion is playing.
    /// </summary>
    protected bool isSheatheCount;//スタンドバイ中の抜刀カウントフラグ

    protected bool isSheathMotion;//抜刀中

    protected bool isRightWeaponsheathe;
    protected bool isLeftWeaponsheathe;
    protected const float sheatheMaxTime = 3f;//抜刀までの秒数
    protected float sheatheCountStartTime;//スタンドバイ中のカウント開始時間
    protected float sheatheStartTime;//素振り開始時間
    protected float sheatheRightWeaponHideTime = 0.4f;
    protected float sheatheLeftWeaponHideTime = 0.4f;
    protected float sheatheMotionLength = 0.8f;

    /// <summary>
    /// Update checks this for other players; while it is false, they start queued skills even when
    /// busy.
    /// </summary>
    private bool correctFlag = false;


    /// <summary>
    /// Set elsewhere; it counts as an action in isAnyAction.
    /// </summary>
    public bool isUsingItem;//アイテム使用中

    /// <summary>
    /// False for characters hidden by their manager's visibility. It skips shadow, water checks,
    /// avatar loading and some movement.
    /// </summary>
    public bool isRendering;
    public int siegeObjectID;
    public int userRaidUID;
    public bool userRaidRewardAutoDelete;

    /// <summary>
    /// Each buff pairs a rest time in seconds with a value, and the value counts only while its
    /// rest time is above 0.
    /// </summary>
    public struct IncompleteBufInfo
    {
        public float speed_restTime;
        public float speed_val;
        public float attackSpeed_restTime;
        public float attackSpeed_val;
        public float coolSpeed_restTime;
        public float coolSpeed_val;
        public float castSpeed_restTime;
        public float castSpeed_val;
        public float chargeSpeed_restTime;
        public float chargeSpeed_val;
        public float rangeRate_restTime;
        public float rangeRate_val;
        public float collisionRate_restTime;
        public float collisionRate_val;
        public float weaponRate_restTime;
        public float weaponRate_val;
        public float armorRate_restTime;
        public float armorRate_val;
        public float hide_restTime;
        public float hide_walkRate;
        public float scale_restTime;
        public float scale_val;
    }

    /// <summary>
    /// Passive bonuses that updateCommonTask adds unless the server overrides the status.
    /// </summary>
    public struct IncompletePassibInfo
    {
        public float chargeSpeed;
        public float moveSpeed;
    }

    /// <summary>
    /// Null means the server gives no override for that status.
    /// </summary>
    public struct IncompleteStatusInfo
    {
        public bool? hidding;
        public float? attackSpeed;
        public float? coolSpeed;
        public float? castSpeed;
        public float? chargeSpeed;
        public float? rangeRate;
        public float? collisionRate;
        public float? moveSpeed;
        public float? avatarScale;
    }

    /// <summary>
    /// The merged result. The rate fields are fractional bonuses that the properties above add to
    /// 1.
    /// </summary>
    public struct StatusInfo
    {
        public bool hidding;
        public float attackSpeed;
        public float coolSpeed;
        public float castSpeed;
        public float chargeSpeed;
        public float rangeRate;
        public float collisionRate;
        public float moveSpeed;
        public float rolling_coolTimeAdd;
        public float rolling_invincibleTimeAdd;
        public bool superarmor_enable;
        public int sp_costAdd;
        public float sp_costAdd_rate;
        public float avatar_scaleAdd;
        public float vip_chara_scale_add;
    }
}
