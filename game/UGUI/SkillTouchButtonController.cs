/*
 * Drives one shortcut slot on the touch panel. It binds the slot to a skill, an item, an emotion
 * or a fixed action (attack, jump, step, skill boost), decides each frame whether the slot can be
 * used, and sends cooldown, charge and boost progress to the bound SkillTouchButton. The owner
 * builds it with a slot number, calls RegistEvent to attach a button, then calls one of the
 * ShortCutSet overloads to assign contents, and calls Update every frame. Press and release
 * callbacks set isPressing and pressCancel, which Update reads to raise charge levels and spawn
 * charge effects. On release, an item is queued through ShortCutManager, and a skill may open
 * skill creation. Cooldown and charge are kept as pairs of absolute Time.time start and end
 * values.
 */
using UnityEngine;

using System;
namespace UGUI
{
    /// <summary>
    /// Each ShortCutSet overload reassigns UseCheck and nulls the content fields that belong to
    /// other kinds, so only the current kind's data is read by the checks below.
    /// </summary>
    public class SkillTouchButtonController
	{
		//ボタンのデータ
		SkillTouchButton button;
		// カウンタ
		const float CHARGE_DOWN_SPEED = 0.75f;
		/// <summary>
		/// Cooldown window in Time.time seconds. An end of 0 means no cooldown, and SetCoolTime
		/// stores 0 when the given end has already passed.
		/// </summary>
		float m_CoolStartTime = 0;
		float m_CoolEndTime = 0;
		/// <summary>
		/// Charge window for the current charge level. ChargeTimeUpdate rebuilds it from the touch
		/// time, and a start of 0 means no charge is being timed.
		/// </summary>
		float m_ChargeStartTime = 0;
		float m_ChargeEndTime = 0;
		/// <summary>
		/// Time.time of the last press. Each ShortCutSet overload also sets it to the moment of
		/// assignment, so TouchedTime measures from whichever came last.
		/// </summary>
		float m_TouchStartTime = 0;

		/// <summary>
		/// Slot number fixed at construction. It is used to queue item use, in the index shown in
		/// registration mode, and as the TouchButtonManager.ButtonType when skill creation is
		/// reserved.
		/// </summary>
		public readonly byte priority = 0;	//ショートカットの番号

		/// <summary>
		/// Availability test for the current kind. It starts as UseButtonCheck_None, so a slot with
		/// nothing assigned reports unusable.
		/// </summary>
		Func<bool>	UseCheck;			//使用可能チェック

		/// <summary>
		/// When no cooldown is set, m_CoolEndTime is 0 and this returns minus the current time. Any
		/// value at or below zero means ready.
		/// </summary>
		public float CooltimeRemain{ get { return m_CoolEndTime - Time.time; } }
		public ShortcutKind kind {get; private set;}		//ショートカットタイプ
		public bool		isItemUsing { get; set; }
		public bool		pressCancel { get; set; }
		public bool		IsUnavailable {get; private set;}
		/// <summary>
		/// Inverse of the last UseCheck result. UseButtonCheck compares against it, so visuals and
		/// Reset change only on a transition.
		/// </summary>
		public bool		notUseButton {get; private set;}
		/// <summary>
		/// Set when the skill's tree node has job ShortCutManager.GM_JOB_ID. It makes
		/// UseButtonCheck_Skill fail and makes CreateSkillCheck return early.
		/// </summary>
		public bool		isGmSkill {get; private set;}

		//ショートカットスキルの情報
		public bool		isPressing {	get; private set;}
		public SkillInstance skillInstance {get; private set;}
		public SkillItemElement skillItemElement {get; private set;}

		//ショートカットアイテムの情報
		public ItemInfo		itemInfo {get; private set;}
		public ItemElement	itemElement {get; private set;}

		//エモーション情報
		public EmotionElement emotionElement {get; private set;}
		//チャージ段階
		public int	chargeLv {get; private set;}
		/// <summary>
		/// Charge effect object. While it exists, CheckRemoveChargeEffect holds the player at
		/// reduced speed every frame.
		/// </summary>
		private UnityEngine.GameObject chargeEffect;
		/// <summary>
		/// Chant sound started with the charge effect. ChargeEffectReset may leave it playing; see
		/// below.
		/// </summary>
		private UnityEngine.GameObject chargeSound;

		//武器欄エラー三十六計情報
		EquipListResponsePacket m_eqListPacket = null;	//武器っぽいアイテム登録情報
		InventoryListResponsePacket.Bag[] m_eqListbags = null;	//アイテム一覧
		/// <summary>
		/// Seconds left for the override. ShortCutUpdate counts it down and clears all three fields
		/// when it reaches zero.
		/// </summary>
		float m_eqPacketUseTime = 0.0f;					//有効時間

		/// <summary>
		/// Set by SetForceNotUseSkill with a positive duration. It makes UseButtonCheck_Skill fail
		/// until forceNotUseSkillTime runs out in ShortCutUpdate.
		/// </summary>
		bool			forceNotUseSkill = false;		//強制スキル使用不可状態
		float			forceNotUseSkillTime = 0.0f;	//強制スキル使用不可状態持続時間
		/// <summary>
		/// Set only by the item overload of ShortCutSet. It makes UseButtonCheck_Item fail.
		/// </summary>
		bool			isRecoveryInvalid = false;		//HP/MP回復アイテム無効化

		bool			_sealedSkill = false;			//スキル封印状態

		/// <summary>
		/// The setter also updates the button's sealed visual. ShortCutSet() with no arguments
		/// writes _sealedSkill directly, so the visual is not touched there.
		/// </summary>
		public bool sealedSkill
		{
			get
			{
				return _sealedSkill;
			}
			set
			{
				_sealedSkill = value;
				// Needs a registered button. Setting this before RegistEvent dereferences null.
				button.SetSealed(value);
			}
		}

		/// <summary>
		/// ロビーで使用できないスキルか
		/// </summary>
		private bool is_not_exec_lobby
		{
			get
			{
				// True only when a skill element is assigned, a field is loaded, that field is the
				// lobby, and the skill is flagged for the lobby. Any missing piece gives false.
				return skillItemElement != null &&
					   SceneManager.currentField != null &&
					   SceneManager.currentField.field_type == FieldType.Lobby &&
					   skillItemElement.is_not_exec_lobby;
			}
		}

		/// <summary>Tap timing touched button [sec]</summary>
		public float TouchedTime ///< タップしたタイミングから経過した時間
		{
			get
			{
				// Seconds since the last press or assignment. ChargeEffectReset uses it to decide
				// whether to cut the chant sound.
				return Time.time - m_TouchStartTime;
			}
		}

		public float TouchStartTime { get { return m_TouchStartTime; } }	///< タップしたタイミング

		/// <summary>
		/// Can be true only for SkillBoost slots, because SetSkillBoostEnable requires that kind.
		/// </summary>
		public bool isBoost { get; private set; }

		//========================================================================
		// デフォルトコンストラクタ封印
		//========================================================================
		protected SkillTouchButtonController ()
		{
		}


		//========================================================================
		// コンストラクタ
		//========================================================================
		public SkillTouchButtonController(byte priority)
		{
			this.priority = priority;

			// Until a ShortCutSet overload runs, the slot is unusable.
			this.UseCheck = this.UseButtonCheck_None;
		}


		//========================================================================
		//
		// ボタンを登録
		//
		//========================================================================
		public void RegistEvent(SkillTouchButton button)
		{
			// Stores the button for the visual calls and subscribes the press and release
			// handlers. Calling this twice without UnRegistEvent subscribes each handler twice.
			this.button = button;
			//ここで受け取りたくないけどいいやり方が思いつかなかったので・・・
			button.ButtonDownExecEvent += this.ButtonPushExec;
			button.ButtonUpExecEvent += this.ButtonReleaseExec;
		}


		//========================================================================
		//
		// 登録解除
		//
		//========================================================================
		public void UnRegistEvent(SkillTouchButton button)
		{
			// Once the reference is cleared, Update returns early. ShortCutSet, ChargeEffectReset
			// and the sealedSkill setter still dereference button.
			this.button = null;
			button.ButtonDownExecEvent -= this.ButtonPushExec;
			button.ButtonUpExecEvent -= this.ButtonReleaseExec;
		}


		//========================================================================
        //
        // アップデートの処理
        //
		//========================================================================
		public void Update()
		{
            // Nothing runs until the manager, the player and a button all exist.
            if (ShortCutManager.m_inst == null || PlayerController.inst == null || button == null)
            {
                return;
            }

			// The charge effect check runs before the death check, so a charge ends on death even
			// though ShortCutUpdate, and with it the cooldown display, is skipped while dead.
			CheckRemoveChargeEffect();

			if (IsDeadCheck())
			{
				return;
			}
			
			ShortCutUpdate();
		}

		//========================================================================
		//
		// チャージエフェクト削除判定
		//
		//========================================================================
		public void CheckRemoveChargeEffect()
		{
			// While a charge effect exists, walk and run speed are recomputed every frame at 0.75
			// of normal. ChargeEffectReset restores the factor 1 when it destroys the effect.
			if (chargeEffect != null)
			{
				PlayerSpeedChange(CHARGE_DOWN_SPEED);
				// Logging out or dying ends the charge immediately.
				if (!NetManager.inst.isLogin || PlayerController.inst.IsDead)
				{
					this.ChargeEffectReset();
				}
			}
		}

		//========================================================================
		//
		// 死亡判定
		//
		//========================================================================
	    public bool IsDeadCheck()
        {
            // Death drops the current press and sets pressCancel, so ButtonReleaseExec ignores the
            // later release.
            if (PlayerController.inst.IsDead)
            {
                isPressing = false;
                pressCancel = true;
                return true;
            }

            return false;
		}

		//========================================================================
		//
		// ショートカット更新の処理
        //
		//========================================================================
		public void ShortCutUpdate()
		{
			#region ショートカットの種別判定
			// Only Skill slots run charge timing. A Skill slot without a skillInstance skips even
			// the usability check. Attack, Jump, Emotion and empty slots fall to default and only
			// refresh usability.
			switch (kind)
			{
				//スキルの場合
			case ShortcutKind.Skill:

				//スキルインターフェースクラスが存在しない場合はアップデートを行わない
				if (skillInstance == null)
				{
					break;
				}

				//クールタイムの更新処理
				UseButtonCheck();
				CoolTimeUpdate();
				// Runs after CoolTimeUpdate, so a cooldown that ended this frame is already
				// cleared to 0 and charging can start at once.
				ChargeTimeUpdate();
				break;

				//アイテムの場合
			case ShortcutKind.Item:
			case ShortcutKind.Step:
				UseButtonCheck();
				CoolTimeUpdate();
				break;
			case ShortcutKind.SkillBoost:
				UseButtonCheck();
				// Runs before CoolTimeUpdate because it may set the player's boost cooldown when
				// the boost ends.
				UpdateSkillBoostFrameExec();
				CoolTimeUpdate();
				break;
				//アイテムもスキルもない場合
			default:
				UseButtonCheck();
				break;
			}
			#endregion 

			//武器欄エラー三十六計情報有効時間操作
			if(0.0f < m_eqPacketUseTime)
			{
				// This counts down with frame time, and only on frames this slot is updated. While
				// the player is dead Update returns early, so a 5 s override lasts 5 s of living
				// frames.
				m_eqPacketUseTime -= Time.deltaTime;
				if(m_eqPacketUseTime <= 0.0f)
				{
					ResetUsedWeaponCheckEqlistInfo();
				}
			}

			//スキル使用不可状態効果有効時間操作
			if(0.0f < forceNotUseSkillTime)
			{
				// Same countdown rule as the weapon override. At zero, skills become usable again
				// by this rule.
				forceNotUseSkillTime -= Time.deltaTime;
				if(forceNotUseSkillTime <= 0.0f)
				{
					ResetForceNotUseSkill();
				}
			}

			// Once the press has ended, whether released, cancelled or blocked, any leftover
			// charge effect is removed.
			if (!isPressing)
			{
                if (chargeEffect != null)
				{
					ChargeEffectReset();
				}
			}
		}

		//========================================================================
		//
		// ボタンを押した時の処理
		//
		//========================================================================
		void ButtonPushExec()
		{
			// The press is recorded first and withdrawn below if blocked. pressCancel then makes
			// the matching release do nothing.
			pressCancel = false;

			isPressing = true;

			m_TouchStartTime = Time.time;
			// Read once, so the lobby message below uses the same result as the block test.
			bool is_not_exec_lobby_skill = this.is_not_exec_lobby;

			// クールタイム中、タッチブロック指定されている場合押して入れない
			if (UIManager.inst.isShortcutRegist ||
				Time.time <= m_CoolEndTime ||
				ShortCutManager.m_inst.SameButtonPressCheck(this) ||
				is_not_exec_lobby_skill ||
				PlayerController.inst.IsDead)
			{
				// Blocked by registration mode, an active cooldown, another press on the same
				// button, a lobby-restricted skill, or death.
				isPressing = false;
				pressCancel = true;

				if (is_not_exec_lobby_skill && !UIManager.inst.isShortcutRegist)
				{
					// The lobby message is not shown in shortcut registration mode.
					InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.LOBBY_SKILL_NOT_WORK), true);
				}
			}
		}


		//========================================================================
		//
		// ボタンを離した時の処理
		//
		//========================================================================
		void ButtonReleaseExec()
		{
			// Actions fire on release, not press. A cancelled press, an active cooldown or death
			// skips them.
			isPressing = false;

			if(pressCancel || Time.time < m_CoolEndTime || PlayerController.inst.IsDead)
			{
				return;
			}

			if(kind == ShortcutKind.Item)
			{
				// Items are not used here directly. The slot raises the global item-use flag and
				// queues its priority with ShortCutManager. isItemUsing and notUseButton must both
				// be false, and itemInfo must be set.
				if (!this.isItemUsing && !this.notUseButton && (itemInfo != null))
				{
					// Checked against the player's full HP and SP states. If this returns false,
					// nothing is queued.
					if (!ItemUtil.UseCheckRecoveryItemWithPopUp(this.itemElement, PlayerController.inst.isHPMax, PlayerController.inst.isSPMax))
					{
						return;
					}

					//アイテムの使用フラグを立てる
					ShortCutManager.m_inst.AllItemUseFlag(true);
					//使用するアイテムを後で登録する
					ShortCutManager.m_inst.ItemUseArrayAdd(this.priority);
				}
			}
			else if (kind == ShortcutKind.Skill)
			{
                // Only skills whose normalSkill.skill_type is 6 go through CreateSkillCheck. Every
                // skill release clears the charge effect and level.
                if (skillInstance != null && skillInstance.normalSkill.skill_type == 6)
                {
                    CreateSkillCheck();
                }

				this.ChargeEffectReset();
			}

		}

		//========================================================================
		//
		// クールタイムの更新
		//
		//========================================================================
		void CoolTimeUpdate()
		{
			//クールタイムが設定されている時
			if(m_CoolEndTime > 0)
			{
				//クールタイム中
				if (Time.time < m_CoolEndTime)
				{
					// Fraction of the cooldown elapsed. For example, start 10, end 14 and now 11
					// give 0.25, and the value approaches 1 near the end.
					float timeRatio = (Time.time - m_CoolStartTime) / (m_CoolEndTime - m_CoolStartTime);
					button.SetCoolTime(timeRatio);
				}
				//クールタイム終了時
				else
				{
					// Clearing the end marks the cooldown done, so the finish effect plays once
					// and this branch is not entered again.
					m_CoolEndTime = 0.0f;
					button.SetCoolTimeEnable(false);
					button.StartCoolTimeDoneEffect();
					// Restores the usable or unusable look that UseButtonCheck held back during
					// the cooldown.
					button.SetUse(!notUseButton);
				}
			}
		}

		//========================================================================
		//
		// チャージ時間の処理
		//
		//========================================================================
		void ChargeTimeUpdate()
		{
            // No charging while a cooldown is pending.
            if (m_CoolEndTime > 0.0f)
            {
                return;
            }

			// Skill adjustment status for this skill. It scales each level's charge time and the
			// level reached for a given hold time.
			var adjustStatus = PlayerController.inst.GetSkillAdjustStatus(skillInstance.skillitem.skill_item_no);
			
			//押された時かつチャージ無制限じゃない
			if (isPressing && skillInstance.maxChargeLv > 0 && skillInstance.maxChargeLv != chargeLv)
			{
				// At level -1 or 0 the window is level 0's charge time counted from the touch.
				if (chargeLv <= 0)
				{
					SetChargeTime(TouchStartTime, skillInstance.GetChargeTime(0, adjustStatus) + TouchStartTime);
				}
				else
				{
					// For higher levels, the window starts after the durations of all earlier
					// levels. Example: touch at 100, level 0 takes 1 s, level 1 takes 1.5 s; at
					// chargeLv 1 the window is 101 to 102.5.
					float startTime = TouchStartTime;
					for (int usedCharge = chargeLv - 1; usedCharge >= 0; --usedCharge)
					{
						startTime += skillInstance.GetChargeTime(usedCharge, adjustStatus);
					}

					SetChargeTime(startTime, skillInstance.GetChargeTime(chargeLv, adjustStatus) + startTime);
				}
			}
			//スキルのチャージ時間が設定されているとき
			if (m_ChargeStartTime > 0)
			{
				//押されているとき
				if (isPressing)
				{
					//現在のチャージレベルが最大レベルじゃない
					if (chargeLv != skillInstance.maxChargeLv)
					{
						//無
						if(chargeLv < 0)
						{
							// First charging frame after a reset: spawn the level 0 effect and
							// show the charge display.
							ChargeEffectCreate(0);
							chargeLv = 0;
							button.SetChargeEnable(true);
						}
						//最大じゃないものは全部
						else if(chargeLv < 3)
						{
							// The level is recomputed from hold time, and a new effect is spawned
							// only when it changes. Level 3 and above are never recomputed here.
							int nowTimeChargeLv = skillInstance.GetChargeLv(Time.time - m_TouchStartTime, adjustStatus);
							if (nowTimeChargeLv != chargeLv)
							{
								ChargeEffectCreate(nowTimeChargeLv);
								chargeLv = nowTimeChargeLv;
							}
						}
						// Progress within the current level's window. With the window 101 to
						// 102.5, time 101.75 gives 0.5.
						float chargeRatio = (Time.time - m_ChargeStartTime) / (m_ChargeEndTime - m_ChargeStartTime);
						button.SetChargeTime(chargeLv, chargeRatio);
					}
					else
					{
						// At the maximum level the charge display is hidden, but the effect stays
						// until release.
						button.SetChargeEnable(false);
					}
				}
				else
				{
					// Released or cancelled. Level -1 tells the next press to start again from
					// level 0.
					button.SetChargeEnable(false);
					m_ChargeStartTime = 0.0f;
					chargeLv = -1;
				}
			}
		}

		

		//========================================================================
		//
		// 使用ボタンのチェックをする
		//
		//========================================================================
		private void UseButtonCheck()
		{
			// An unusable slot cancels any press on every frame it stays unusable, not only when
			// it changes.
			var is_not_use = !UseCheck();

			if(is_not_use)
			{
				this.isPressing		= false;
				this.pressCancel	= true;
			}

			if(is_not_use != this.notUseButton)
			{
				if( is_not_use )
				{
					// Becoming unusable ends any charge effect and resets the charge level.
					Reset();
				}

				// During a cooldown the usable look is left to CoolTimeUpdate, which applies
				// notUseButton when the cooldown ends.
				if(UnityEngine.Time.time > this.m_CoolEndTime)
				{
					this.button.SetUse( !is_not_use );
				}
				this.notUseButton = is_not_use;
			}
		}

		/// <summary>
		/// スキルの使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_Skill()
		{
			// All must hold. The SP and weapon checks also fail when no skill instance or skill
			// element is assigned.
			return !this.isGmSkill &&
				   !this.forceNotUseSkill &&
				   !this._sealedSkill &&
				   !ShortCutManager.m_inst.IsPvpWatching &&
				   !PlayerController.inst.IsNotActionCondition() &&
				   this.SkillUsedSpCheck() &&
				   this.SkillUsedWeaponCheck() &&
				   !is_not_exec_lobby;
		}
		
		/// <summary>
		/// 攻撃の使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_Attack()
		{
			// Attack ignores SP, weapon, GM and forced-lock rules. It is blocked only by PvP
			// watching, sealing or an action-blocking condition.
			return !ShortCutManager.m_inst.IsPvpWatching &&
				   !this._sealedSkill &&
				   ! PlayerController.inst.IsNotActionCondition();
		}

		/// <summary>
		/// アイテムの使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_Item()
		{
			// The recovery-invalid flag is fixed when the item is assigned, not re-evaluated per
			// frame.
			return !ShortCutManager.m_inst.ShortcutItemUnavailable &&
				   !PlayerController.inst.IsNotActionCondition() &&
				   !this.isRecoveryInvalid;
		}

		/// <summary>
		/// ジャンプの使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_Jump()
		{
			// Jump, step and skill boost share the same two conditions.
			return !this._sealedSkill &&
				   !PlayerController.inst.IsNotActionCondition();
		}

		/// <summary>
		/// ステップの使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_Step()
		{
			return !this._sealedSkill &&
				   !PlayerController.inst.IsNotActionCondition();
		}

		/// <summary>
		/// スキルブーストの使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_SkillBoost()
		{
			return !this._sealedSkill &&
				   !PlayerController.inst.IsNotActionCondition();
		}

		/// <summary>
		/// エモーションの使用可能チェック
		/// </summary>
		/// <returns>bool 使用可能なら</returns>
		bool UseButtonCheck_Emotion()
		{
			// Emotions ignore sealing and depend only on the player's action condition.
			return !PlayerController.inst.IsNotActionCondition();
		}

		bool UseButtonCheck_None()
		{
			// Used for empty slots and unsupported kinds. Such a slot is always unusable.
			return false;
		}

		//========================================================================
		//
		// エフェクトの生成
		//
		//========================================================================
		public void ChargeEffectCreate(int in_effectLv)
		{
			// No effect exists for level 3 or above. The current effect and sound are left in
			// place.
			if(3 <= in_effectLv)
			return;

			//もし同じエフェクトが生成されていたら消す
			if(chargeSound != null)
			{
				// Only one effect and sound pair exists at a time. The previous pair is destroyed
				// before a new one is spawned.
				UnityEngine.GameObject.Destroy(chargeSound);
			}
			if (chargeEffect != null)
			{
				UnityEngine.GameObject.Destroy(chargeEffect);
			}
			Transform playerTransForm = PlayerController.inst.transform;
			chargeEffect = EffectManager.SetChargeObject(playerTransForm, in_effectLv);

			// If EffectManager returns no object, no sound is started.
			if (chargeEffect == null)
			{
				return;
			}

			// The effect's local position is raised 1.1 on Y.
			chargeEffect.transform.localPosition = new Vector3(0, 1.1f, 0);

			// At level 1 the chant sound starts 0.2 s late. Other levels start it at once.
			float soundDelay = in_effectLv == 1 ? 0.2f : 0;
			chargeSound = SceneManager.soundManager.AddSound("Sound/024_EFFECT_CHANT01", chargeEffect.transform.position, soundDelay, true);
		}

		//========================================================================
		//
		// エフェクトの削除
		//
		//========================================================================
		public void ChargeEffectReset()
		{
			// Speed is restored only when an effect was present, matching CheckRemoveChargeEffect,
			// which slows the player only while one exists.
			if (chargeEffect != null)
			{
				GameObject.Destroy(chargeEffect);
				chargeEffect = null;
				//効果をリセット
				PlayerSpeedChange(1f);
			}
			//硬直時間の最低値を優先する
			if (chargeSound != null && TouchedTime < 0.2f)
			{
				// The chant sound is cut only if the last touch was under 0.2 s ago. Otherwise it
				// keeps playing until the next ChargeEffectCreate replaces it.
				GameObject.Destroy(chargeSound);
				chargeSound = null;
			}

			//チャージ状態をリセット
			chargeLv = -1;
			// Level -1 and a zero charge window mean no charge. ChargeTimeUpdate starts again from
			// level 0 on the next press.
			SetChargeTime(0, 0);
			button.SetChargeEnable(false);
		}

		//========================================================================
		//
		// スキル使用時のSPチェック
		//
		//========================================================================
		private bool SkillUsedSpCheck()
		{
			// With no skill instance, the SP check fails.
			if(skillInstance == null)
			{
				return false;
			}

			PlayerStatus	playerStatus	= PlayerController.inst.playerStatus;
			SkillElement	element			= skillInstance.normalSkill;

			// The cost goes through the player's cost calculation, so it may differ from the
			// table's consume_skill_point.
			int	consumeSP	= PlayerController.inst.CalcSkillCost( element.consume_skill_point );
			
			if(playerStatus.sp < consumeSP)
			{
				return false;	//消費分持ち合わせていない
			}

			return true;
		}

		//========================================================================
		//
		// スキル使用時の未装備武器検査
		//
		//========================================================================
		private bool SkillUsedWeaponCheck()
		{
			if(skillItemElement == null)
			{
				return false;
			}

			// By default the categories come from the live equipment.
			byte weaponCategory 	= PlayerController.inst.GetEquipWeaponCategory();
			byte leftWeaponCategory	= PlayerController.inst.GetLeftEquipWeaponCategory();
			byte weaponDualType 	= PlayerController.inst.GetDualWeaponType();

			// Only while the override is active, meaning both packet and bag list were stored with
			// a positive duration.
			if(m_eqListPacket != null && m_eqListbags != null)
			{
				long uid	= 0;
				int	index	= -1;
				int itemNo	= 0;
				int leftItemNo	= 0;
				// Entry 0 of the equip list sets the main category and entry 1 the left one. A
				// unique number not found in the bags leaves that item number at 0.
				uid		= m_eqListPacket.inEquipItemList[0];
				index	= Array.FindIndex(m_eqListbags, new Predicate<InventoryListResponsePacket.Bag>((InventoryListResponsePacket.Bag bag) => { return uid == bag.itemUniqueNo; }));
				if(0 <= index)
				{
					itemNo	= m_eqListbags[index].itemNo;
				}

				uid		= m_eqListPacket.inEquipItemList[1];
				index	= Array.FindIndex(m_eqListbags, new Predicate<InventoryListResponsePacket.Bag>((InventoryListResponsePacket.Bag bag) => { return uid == bag.itemUniqueNo; }));
				if(0 <= index)
				{
					leftItemNo	= m_eqListbags[index].itemNo;
				}

				weaponCategory 		= ItemUtil.GetWeaponCategory( itemNo );
				// The left category is replaced only when a left item was found. The main category
				// and the dual type always come from the override, even when itemNo stayed 0.
				if(leftItemNo > 0)
				{
					leftWeaponCategory	= ItemUtil.GetWeaponCategory( leftItemNo );
				}
				weaponDualType 		= ItemUtil.GetDualType( itemNo, leftItemNo );
			}

			// ShortCutManager.DebugSkillFlag makes this check pass regardless of weapons.
			if(skillItemElement.IsUsedSkill( weaponCategory, weaponDualType, leftWeaponCategory ) || ShortCutManager.m_inst.DebugSkillFlag)
			{
				return true;
			}

			return false;
		}

		//========================================================================
		//
		// オブジェクトリセット
		//
		//========================================================================
		public void Reset()
		{
			// Only clears the charge state. Contents and cooldown stay.
			ChargeEffectReset();


		}

		//========================================================================
		//
		// ボタンをキャンセルする
		//
		//========================================================================
		public void ButtonCancel()
		{
			// Acts only during a press. Clearing the touch time and the charge window stops
			// charging, and pressCancel makes the coming release do nothing.
			if (isPressing)
			{
				pressCancel = true;
				isPressing = false;
				m_TouchStartTime = 0.0f;
				SetChargeTime(0.0f, 0.0f);
				ChargeEffectReset();
			}
		}

		//========================================================================
		//
		// ボタンをリセットすると同時に再設定する
		//
		//========================================================================
		public void ButtonReset()
		{
			// Empties the slot through the no-argument ShortCutSet.
			ShortCutSet();
		}

		//========================================================================
		//
		// ショートカットに何も登録していない時
		//
		//========================================================================
		public virtual void ShortCutSet()
		{
			// Empty slot: clears contents, cooldown, overrides, the forced lock and boost, and
			// marks the button empty. UseCheck None makes the final UseButtonCheck report
			// unusable, which cancels any press and calls Reset if the slot was usable before.
			kind				= ShortcutKind.Non;
			this.UseCheck		= this.UseButtonCheck_None;
			this.itemInfo		= null;
			this.skillInstance	= null;
			this.skillItemElement	= null;
			this.emotionElement	= null;
			this.itemElement	= null;

			this.IsUnavailable	= false;
			this.isGmSkill		= false;
			this._sealedSkill 	= false;
			this.isRecoveryInvalid	= false;

			m_CoolStartTime		= 0.0f;
			m_CoolEndTime		= 0.0f;
			m_TouchStartTime	= Time.time;

			this.ResetUsedWeaponCheckEqlistInfo();
			this.ResetForceNotUseSkill();
			this.DispNumberSet( string.Empty );
			SetSkillBoostEnable( false );
			// Every assignment clears the global item-use flag.
			ShortCutManager.m_inst.AllItemUseFlag(false);
			button.SetNone();
			this.UseButtonCheck();
		}

		//========================================================================
		//
		// ショートカットにアイテムを登録している時
		//
		//========================================================================
		public virtual void ShortCutSet(ItemInfo in_info, float sTime, float eTime)
		{
			// Looks the item up in the global item table. A null info, a count of zero or less, or
			// an unknown item number empties the slot instead.
			this.itemElement = (in_info != null) ? GlobalResources.GLOBAL_RESOURCES.itemData.find(in_info.m_itemNo) : null;

			if ((in_info == null) || (in_info.m_itemNum <= 0) || (itemElement == null))
			{
				ShortCutSet();
				return;
			}

			kind				= ShortcutKind.Item;
			this.UseCheck		= this.UseButtonCheck_Item;
			this.itemInfo		= in_info;
			this.skillInstance	= null;
			this.skillItemElement	= null;
			this.emotionElement	= null;
			m_TouchStartTime	= Time.time;

			this.button.SetItem( this.itemInfo );
			// Forced, so the given cooldown applies even if its start equals the stored one.
			// CoolTimeUpdate then draws it right away.
			SetCoolTime(sTime, eTime, true);
			CoolTimeUpdate();

			this.IsUnavailable	= false;
			this.isGmSkill		= false;
			this.sealedSkill	= false;
			this.notUseButton	= false;

			this.DispNumberSet( this.itemInfo.m_itemNum.ToString() );
			// Items with sub kind 13 are disabled when the manager marks the field
			// recovery-invalid, when no field is loaded, or when the field does not allow heal
			// items.
			this.isRecoveryInvalid = ShortCutManager.m_inst.IsRecoveryInvalidField && this.itemElement.ItemSubKindId == 13;
            this.isRecoveryInvalid |= this.itemElement.ItemSubKindId == 13 && !(SceneManager.currentField != null && SceneManager.currentField.heal_item_use);

            SetSkillBoostEnable( false );
			ShortCutManager.m_inst.AllItemUseFlag(false);
			this.UseButtonCheck();
		}

		//========================================================================
		//
		// ショートカットにスキルを登録している時
		//
		//========================================================================
		public virtual void ShortCutSet(SkillInstance in_skill, string in_textureName, float sTime, float eTime,EquipListResponsePacket EqListPacket,InventoryListResponsePacket.Bag[] bags,float eqPacketUseTime,float forceNotUseSkillTime, bool is_sealed_skill)
		{
			// A null skill empties the slot.
			if(in_skill == null)
			{
				ShortCutSet();
				return;
			}

			kind				= ShortcutKind.Skill;
			this.UseCheck		= this.UseButtonCheck_Skill;
			this.itemInfo		= null;
			this.skillInstance	= in_skill;
 			this.skillItemElement = this.skillInstance.skillitem;
			this.emotionElement	= null;
			this.itemElement	= null;

 			this.button.SetSkill( this.skillInstance );
 			SetCoolTime(sTime, eTime, true);
 			CoolTimeUpdate();
			// Uses the property, so the button's sealed look follows is_sealed_skill.
			this.sealedSkill	= is_sealed_skill;
			m_TouchStartTime	= Time.time;

			this.IsUnavailable	= false;
			this.isGmSkill		= false;
			this.isRecoveryInvalid	= false;
			this.notUseButton	= false;

			//武器三十六計状態更新
			this.SetUsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);

			//強制スキル使用不可状態の更新
			this.SetForceNotUseSkill(forceNotUseSkillTime);

			this.DispNumberSet( string.Empty );
			SetSkillBoostEnable( false );
			ShortCutManager.m_inst.AllItemUseFlag(false);
			// isGmSkill is decided after this check, so it takes effect at the next
			// UseButtonCheck.
			this.UseButtonCheck();

			bool isDebugGMSkill = false;

			// With isDebugGMSkill false, this lookup always runs.
			if(!GameSystemBase.isDevelopServer || !isDebugGMSkill)
			{
				// Finds the skill tree node for this skill. If its job is
				// ShortCutManager.GM_JOB_ID, the slot is marked GM-only.
				SkillTreeNodeElement element =
					GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList.Find(
						delegate(SkillTreeNodeElement node)
                         {
							return skillItemElement.skill_item_no == node.skillItem.skill_item_no;
						});

				if(element != null)
				{
					if(element.jobNo == ShortCutManager.GM_JOB_ID)		//GM専用の職業Noと一致する
					{
						//使用不可
						isGmSkill = true;
					}
				}
			 }
		}

		/// <summary>
		/// ショートカットにエモーションを登録するとき
		/// </summary>
		/// <param name="in_emotionEle"> エモーション情報。</param>
		public virtual void ShortCutSet(EmotionElement in_emotionEle)
		{
			// A null emotion empties the slot.
			if (in_emotionEle == null)
			{
				ShortCutSet();
				return;
			}

			kind = ShortcutKind.Emotion;
			this.UseCheck = this.UseButtonCheck_Emotion;
			this.itemInfo = null;
			this.skillInstance = null;
			this.skillItemElement = null;
			this.emotionElement = in_emotionEle;
			this.itemElement = null;
			this.button.SetEmotion(this.emotionElement);

			this.IsUnavailable = false;
			this.isGmSkill = false;
			this.sealedSkill = false;
			this.isRecoveryInvalid = false;
			this.notUseButton = false;
			// Emotions never show a cooldown.
			this.SetCoolTime(0f, 0f, true);
			m_TouchStartTime = Time.time;
			
			this.DispNumberSet(string.Empty);
			this.SetSkillBoostEnable(false);
			ShortCutManager.m_inst.AllItemUseFlag(false);
			this.UseButtonCheck();
		}

		public virtual void ShortCutSet(ShortcutKind kind, SkillItemElement ele, bool is_sealed_skill)
		{
			// Fixed actions. Any kind other than the four listed gets UseButtonCheck_None and
			// stays unusable.
			this.kind = kind;

			switch (kind)
			{
			case ShortcutKind.Attack:
				this.UseCheck = this.UseButtonCheck_Attack;
				break;
			case ShortcutKind.Jump:
				this.UseCheck = this.UseButtonCheck_Jump;
				break;
			case ShortcutKind.Step:
				this.UseCheck = this.UseButtonCheck_Step;
				break;
			case ShortcutKind.SkillBoost:
				this.UseCheck = this.UseButtonCheck_SkillBoost;
				break;
			default:
				this.UseCheck = this.UseButtonCheck_None;
				break;
			}


			this.itemInfo			= null;
			this.skillInstance		= null;
			this.skillItemElement	= ele;
			this.emotionElement		= null;
			this.itemElement		= null;
			m_TouchStartTime		= Time.time;

			this.button.SetSkill( this.skillItemElement );
			// Forced 0/0 clears any cooldown. Step and SkillBoost may set one again below.
			SetCoolTime( 0f, 0f, true );	//クールタイムを表示しない
			this.sealedSkill		= is_sealed_skill;

			this.IsUnavailable		= false;
			this.isGmSkill			= false;
			this.isRecoveryInvalid	= false;
			this.notUseButton		= false;

			this.DispNumberSet( string.Empty );
			var playerController	= PlayerController.inst;
			switch(kind)
			{
				case ShortcutKind.SkillBoost:
					// The gauge shows if the player is boosting. If the boost state is UNSETTING,
					// the player's boost cooldown is shown.
					SetSkillBoostEnable( playerController.isSkillBoost );
					if (playerController.skillBoostState == SKILLBOOST_STATE.UNSETTING)
					{
						var updateTime  = playerController.GetCacheUpdateTime();
						SetCoolTime(playerController.GetCoolStartTime(), playerController.GetCoolEndTime(), true);
					}
					break;
				case ShortcutKind.Step:
					SetSkillBoostEnable( false );
					SetCoolTime(playerController.StepCoolStartTime, playerController.StepCoolEndTime, true);
					// Step takes the player's step cooldown and gets a SkillInstance built from
					// ele, so SetSkillCoolTime can act on this slot.
					this.skillInstance = new SkillInstance(ele);
					CoolTimeUpdate();
					break;
				default:
					SetSkillBoostEnable( false );
					break;
			}
			ShortCutManager.m_inst.AllItemUseFlag( false );
			this.UseButtonCheck();
		}

		public void ShortCutSet(SkillInstance skillInstance, SkillItemElement skillElement)
		{
			// Both the instance and the element are required. Otherwise the slot is emptied.
			if(skillInstance == null || skillElement == null)
			{
				ShortCutSet();
				return ;
			}

			kind				= ShortcutKind.Skill;
			this.UseCheck 		= this.UseButtonCheck_Skill;
			this.skillInstance	= skillInstance;
			this.skillItemElement	= skillElement;
			this.itemInfo		= null;
			this.emotionElement	= null;
			this.itemElement	= null;
			m_TouchStartTime	= Time.time;

			this.button.SetSkill( skillInstance );
			// The cooldown comes from the instance itself, so a reassigned skill keeps its running
			// cooldown.
			SetCoolTime(skillInstance.CoolStartTime, skillInstance.CoolEndTime, true);

			this.DispNumberSet(string.Empty);
			this.IsUnavailable		= false;
			this.isGmSkill			= false;
			this.isRecoveryInvalid	= false;
			this.sealedSkill		= false;
			this.notUseButton		= false;

			SetSkillBoostEnable( false );
			ShortCutManager.m_inst.AllItemUseFlag(false);
			this.UseButtonCheck();
		}

		public void SetUsedWeaponCheckEqlistInfo(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] bags,float eqPacketUseTime)
		{
			// A duration of zero or less leaves the current override untouched.
			// ResetUsedWeaponCheckEqlistInfo is the only way to clear it early.
			if(eqPacketUseTime > 0.0f)
			{
				m_eqListPacket 		= EqListPacket;
				m_eqListbags		= bags;
				m_eqPacketUseTime	= eqPacketUseTime;
			}
		}

		public void ResetUsedWeaponCheckEqlistInfo()
		{
			m_eqListPacket		= null;
			m_eqListbags		= null;
			m_eqPacketUseTime	= 0.0f;
		}

		public void SetForceNotUseSkill(float use_time)
		{
			// Likewise, a duration of zero or less does not clear an active lock. Use
			// ResetForceNotUseSkill for that.
			if(use_time > 0)
			{
				forceNotUseSkill = true;
				forceNotUseSkillTime = use_time;
			}
		}

		public void ResetForceNotUseSkill()
		{
			forceNotUseSkill = false;
			forceNotUseSkillTime = 0.0f;
		}

		//========================================================================
		//
		// ボタンの右情報表示
		//
		//========================================================================
		void DispNumberSet(string itemNum)
		{
			//=========================== //
			// インデックスを表示する
			//=========================== //
			if(UIManager.inst.isShortcutRegist)
			{
                // In registration mode the slot shows a global index. For example, ShortCutIndex
                // 2, POKET_ITEM_COUNT 8 and priority 3 give 19.
                int index = ShortCutManager.m_inst.ShortCutIndex * ShortCutManager.POKET_ITEM_COUNT + priority;

                button.SetButtonIndex(index.ToString());
			}
			else if (this.skillItemElement != null)
			{
				// A skill element whose charge0_normal_skill_id is CHANGESET shows the equipment
				// set number saved in PlayerPrefs, keyed by player number, with a default of 1.
				if (this.skillItemElement.charge0_normal_skill_id == "CHANGESET")
				{
					var index = UnityEngine.PlayerPrefs.GetInt(string.Concat("EquipSetNo", PlayerController.inst.fieldPlayer.playerNo), 1);
					button.SetChangeSetIndex(index.ToString());
				}
				else
				{
					button.SetItemCount( itemNum );
				}
			}
			else
			{
				// 所持数を表示する
				button.SetItemCount( itemNum );
			}
		}

		//========================================================================
		//
		// クールタイムのセット
		//
		//========================================================================
		public void SetCoolTime(float stime, float etime, bool forceSet = false)
		{
			// Without forceSet, a call with the same start is ignored, so repeated calls do not
			// restart the display. An end already past stores 0 and hides the cooldown; for
			// example, now 50 and etime 48 store 0.
			if (forceSet || m_CoolStartTime != stime)
			{
				bool isCoolTimer = Time.time < etime;
				//イメージを表示するように変更
				button.SetCoolTimeEnable(isCoolTimer);
				m_CoolStartTime = stime;
				m_CoolEndTime = isCoolTimer ? etime : 0.0f;
			}
		}

		//========================================================================
		//
		// クールタイム時間のセット
		//
		//========================================================================
		public void SetSkillCoolTime(float stime, float etime)
		{
			// Also forwards the window to ShortCutManager under the skill number. It does nothing
			// with no instance or with an unchanged start.
			if (skillInstance == null || m_CoolStartTime == stime)
			{
				return;
			}

			SetCoolTime(stime, etime, false);

			ShortCutManager.m_inst.SkillCoolTimeSet(skillInstance, skillInstance.normalSkill.skill_no, stime, etime);
		}

		//========================================================================
		//
		// チャージ時間のセット
		//
		//========================================================================
		public void SetChargeTime(float stime, float etime)
		{
			m_ChargeStartTime	= stime;
			m_ChargeEndTime		= etime;
		}

        //========================================================================
        //
        // スキル作成ウィンドウを立ち上げる処理
        //
		//========================================================================
		private void CreateSkillCheck()
        {
            // Skills without a script open the skill creation window. Scripted skills reserve
            // execution with the manager and, on success, mark this slot's button type as current;
            // otherwise the press is cancelled.
            if (notUseButton || this.isGmSkill || skillInstance == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(skillInstance.normalSkill.script))
            {
                CreateWindowManager.CreateWindowManagerCreate(CreateWindowManager.CreateType.SKILL);
            }
            else
            {
                var isNoOccurreceCreateExec = ShortCutManager.m_inst.SetCreateExecReservation(priority);
                if (isNoOccurreceCreateExec)
                {
                    TouchButtonManager.SetNow((TouchButtonManager.ButtonType)priority);
                }
                else 
                {
					this.pressCancel = true;
				}
            }
        }

		/// <summary>
		/// プレイヤーの移動を変更する
		/// </summary>
		/// <param name="value">
		/// 乗算値</param>
		private void PlayerSpeedChange(float value)
		{
			var player = PlayerController.inst;
			// Speed is base × (1 + move speed bonus) × value. For example, base 4, bonus 0.25 and
			// value 0.75 give 3.75.
			float multiplyValue = 1f + player.finalStatusMoveSpeed;
			player.walkSpeed = player.ConstantData.walkSpeed * multiplyValue * value;
			player.SetRunSpeed(player.ConstantData.runSpeed * multiplyValue * value);
		}

		/// <summary>
		/// 引数に渡している<paramref name="skill_item_no"/>.が
		/// <see cref="skillItemElement"/>におけるスキル番号と同じか返す 
		/// </summary>
		/// <param name="skill_item_no">
		/// 比較したいスキル番号</param>
		/// <returns>
		/// <paramref name="skill_item_no"/>.が同じスキル番号ならTrue そうでなければFalse</returns>
		public bool IsInSkillItem(int skill_item_no)
		{

			// No element means no match.
			if (this.skillItemElement == null)
			{
				return false;
			}

			return this.skillItemElement.skill_item_no == skill_item_no;
		}

		void UpdateSkillBoostFrameExec()
		{
			if (isBoost)
			{
				// Shows the remaining boost time as a fill clamped to 0–1. When the player's boost
				// ends, the slot switches back to the player's boost cooldown.
				var ratio = PlayerController.inst.GetBoostLimitTimeRatio();
				button.SetSkillBoost(UnityEngine.Mathf.Clamp01(ratio));
				if (!PlayerController.inst.isSkillBoost)
				{
					//強制でスキルブーストを切る
					SetSkillBoostEnable(false);
					//クールタイムのスキルブーストのコマンドに戻す
					SetCoolTime(PlayerController.inst.GetCoolStartTime(), PlayerController.inst.GetCoolEndTime(), false);
					isBoost = false;
				}
			}
		}

		/// <summary>
		/// スキルブーストの切り替え
		/// </summary>
		public void SetSkillBoostEnable(bool boost)
		{
			// Boost can be on only for SkillBoost slots. Enabling draws the gauge at once, and
			// disabling zeroes it.
			isBoost = boost && kind == ShortcutKind.SkillBoost;
			if (isBoost)
			{
				button.SetSkillBoostEnable(true);
				UpdateSkillBoostFrameExec();
			}
			else
			{
				button.SetSkillBoostEnable(false);
				button.SetSkillBoost(0);
			}
		}
	}
}
