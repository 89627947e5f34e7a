/*
 * Locks the player's camera onto another character that the player's attacks hit, and drops the
 * lock when set conditions are met. Start subscribes onHitEvent to the player's attack collision
 * manager. Each hit on a character that is not blacklisted makes it the target, restarts the
 * countdown and clears the drag total. LateUpdate releases the target when it is gone, dead, too
 * far, blacklisted or hiding, when the countdown ends, when drag passes the threshold, or when the
 * player dies; otherwise it aims the camera at the target.
 */
using UnityEngine;


public class TargetCameraWork : MonoBehaviour
{
	public float keepTimeLimit = 10, keepDistanceLimit = 10, dragCancelThreashold = 0.01f;

	public bool isEnabled = true;

	PlayerController player;
	[HideInInspector]
	public FieldPlayerController target;
	float restTime, dragDist;
	public GameObject targetObject {
		get {
			return target != null ? target.gameObject : null;
		}
	}

	void Start()
	{
		player = CommonUtilBase.FindUnityComponent<PlayerController>();
		player.attackCollisionManager.onHitEvent += new System.Action<FieldPlayerController>(onHitEvent);

	}

	void LateUpdate()
	{
		if (!isEnabled)
		{
			return;
		}
		Vector2 analog = TouchButtonManager.GetAnalogData(1);
		// Adds the magnitude of analog input 1 every frame, even when there is no target;
		// SetTarget resets the total to 0.
		dragDist += Mathf.Sqrt(analog.x * analog.x + analog.y * analog.y);
		if (float.IsNaN(dragDist))
		{
			// A NaN total becomes 5, which is above the default threshold of 0.01, so the target
			// is released this frame.
			dragDist = 5f;
		}

		// ターゲットの死亡と距離チェック、解除
		if(!target || (target != null && target.IsDead) || //死亡
			((target != null && Vector3.Distance(target.transform.position, player.transform.position) >= keepDistanceLimit))) //範囲外
		{
			if (target)
			{
				target.ReleaseTargetNameLabelMode();
			}
			target = null;
		}

		if (target != null)
		{
            // restTime is only decremented while it is positive, so after TargetInit sets it to 0
            // the countdown never expires.
            if (target.IsBlackList 
				|| (restTime > 0f && (restTime -= Time.deltaTime) <= 0f) // ターゲット停止指定時間を超過
				|| dragDist > dragCancelThreashold // ドラッグ取得開始
				|| player.IsDead //死亡
                || target.isHiding) // 物陰中
			{
				target.ReleaseTargetNameLabelMode();
                target = null;
			}
        }

		// カメラ値更新
		if (target != null)
		{
			player.playerCamera.setSkillMode(target.transform.position, player.transform.position, 10f);
		}
	}

	void onHitEvent(FieldPlayerController pl)
	{
		//プレイヤーにさわらないように
		if (pl == player) return;
		// A hit on the current target calls SetTarget again, which restarts its countdown and
		// clears the drag total.
		if(target == null || pl == target)
		{
			if (isEnabled && !pl.IsBlackList)
			{
				SetTarget(pl);
			}
		}
	}

	public void SetTarget(FieldPlayerController pl)
	{
		target = pl;
		target.SetTargetNameLabelMode();
		restTime = keepTimeLimit;
		dragDist = 0;
	}

	public void TargetInit()
	{
		if(target != null)
		{
			target.ReleaseTargetNameLabelMode();
			restTime = 0;
			dragDist = 0;
			target = null;
        }
	}
}
