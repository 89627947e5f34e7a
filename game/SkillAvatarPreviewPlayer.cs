/*
 * A preview model that can perform one skill. Awake gives it a character controller, a FieldPlayer
 * named after the local player, and an AudioListener that the sound manager follows. Update runs
 * the skill controller and attack collisions itself. On the frame an attack ends, it plays the
 * standby motion and starts the sheathe coroutine. StartSkill and DisplayStart first stop that
 * coroutine and any running skill. isAttacking stays true for PreviewDelayAfterCast seconds after
 * the attack ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ショップ用スキルモーションプレビュー用コントロールクラス
/// </summary>
public class SkillAvatarPreviewPlayer : AvatarPreviewPlayer
{
	// 攻撃終了から再度武器をしまうまでのディレイ
	const float PreviewDelayAfterCast = 1.0f;

	AudioListener	audioListener
	{
		get;
		set;
	}

	Coroutine		sheatheTask
	{
		get;
		set;
	}

	public bool isAttacking
	{
		get
		{
			// Example: an attack that ends at Time.time 12.0 keeps this true until 13.0.
			return skillContoroler.isAttacking() || sheatheCountStartTime + SkillAvatarPreviewPlayer.PreviewDelayAfterCast > Time.time;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		effManager = SceneManager.effectManager;

		charCtrl = gameObject.AddComponent<CharacterController>();
		charCtrl.height = 2.2f;
		charCtrl.radius = 0.5f;
		charCtrl.slopeLimit = 90;
		charCtrl.stepOffset = 0.3f;
		charCtrl.center = new Vector3(0, 1.1f, 0);

		fieldPlayer = gameObject.AddComponent<FieldPlayer>();
		// Uses player number 0 and the FRIEND team; only the name, guild and alliance are copied
		// from the local player.
		fieldPlayer.Init(GameConstants.PlayerType.USER, GameConstants.TeamType.FRIEND);
		fieldPlayer.playerNo = 0;
		fieldPlayer.playerName = PlayerController.inst.fieldPlayer.playerName;
		fieldPlayer.guildNo = PlayerController.inst.fieldPlayer.guildNo;
		fieldPlayer.alliNo = PlayerController.inst.fieldPlayer.alliNo;

		// サウンドマネージャーにリスナーとして認識させるために付ける
		audioListener = gameObject.AddComponent<AudioListener>();
		SceneManager.soundManager.audioListenerTransform = transform;

		Init();
	}

	protected override void Update()
	{
		if(avatar)
		{
			// Sampled before the update so that the frame where attacking turns from true to false
			// can be detected.
			bool a_attacking = skillContoroler.isAttacking();	// 多段ヒットの挙動を変えないために、一時的に

			skillContoroler.Update();						//ここでIsPlayingのチェック 
			attackCollisionManager.Update();

			if( !skillContoroler.isAttacking() && a_attacking )
			{
				// 武器しまうまで秒数待つ（sheatheMotionLength) 
				AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
				sheatheCountStartTime = Time.time;
				// The handle is kept so that StartSkill and DisplayStart can stop the sheathe
				// before starting something new.
				sheatheTask = StartCoroutine(SheatheTask());
			}
		}

		base.Update();
	}

	/// <summary>
	/// 表示開始
	/// </summary>
	/// <param name="_avatar">Avatar.</param>
	public override void DisplayStart(AvatarDisplay _avatar , Camera previewCamera)
	{
		skillContoroler.StopSkill();
		attackCollisionManager.Dispose();
		if( sheatheTask != null )
		{
			StopCoroutine(sheatheTask);
		}

		base.DisplayStart(_avatar,previewCamera);
	}

	/// <summary>
	/// 削除リクエスト
	/// </summary>
	public override void DestroyRequest()
	{
		// The owning SkillAvatarPreview restores the local player's listener in its own OnDestroy.
		audioListener.enabled = false;

		base.DestroyRequest();
	}

	public void StartSkill(SkillItemElement tSkill , byte chainType)
	{
		skillContoroler.StopSkill();
		attackCollisionManager.Dispose();
		if( sheatheTask != null )
		{
			StopCoroutine(sheatheTask);
		}
		SheatheCancel();

		// スキル情報を取得
		SkillElement tElement = GlobalResources.GLOBAL_RESOURCES.skillData.find(tSkill.charge0_normal_skill_id, (int)equip_weapon_category, (int)left_weapon_type);
		if (tElement == null)
		{
			return;
		}

		skillContoroler.StartSkill(tElement, chainType, null, transform.forward);
	}

	/// <summary>
	/// 武器しまうコルーチン
	/// </summary>
	/// <returns>The task.</returns>
	IEnumerator SheatheTask()
	{
		// Waits a fixed 3 seconds, then starts the sheathe motion. The loop hides each weapon once
		// its offset from sheatheStartTime has passed and returns to standby after
		// sheatheMotionLength, ending when all three flags are set.
		yield return new WaitForSeconds(3.0f);

		SheatheMotionPlay();

		// 武器しまいが完了している、または自分でしまいが発生している
		while (!isRightWeaponsheathe || !isLeftWeaponsheathe || !isSheathe)
		{
			if (!isRightWeaponsheathe && Time.time > sheatheStartTime + sheatheRightWeaponHideTime)
			{
				SheatheWeapon(true);
			}
			if (!isLeftWeaponsheathe && Time.time > sheatheStartTime + sheatheLeftWeaponHideTime)
			{
				SheatheWeapon(false);
			}
			if (!isSheathe && Time.time > sheatheStartTime + sheatheMotionLength)
			{
				isSheathe = true;
				isSheathMotion = false;
				AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
			}
			yield return null;
		}
	}
}
