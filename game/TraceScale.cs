/*
 * Every LateUpdate copies the target's local scale times multiply, e.g. target scale 2 with
 * multiply 0.5 gives 1.
 */
using UnityEngine;

//追従するスケール.ターゲットとのスケール差を設定したい場合に使用する.
public class TraceScale : MonoBehaviour {

	[SerializeField]
	public Transform targetTransform;		// ターゲットのトランスフォーム.

	[SerializeField]
	public float multiply = 1.0f;			// 倍率.スケールの大きさへの影響を大きくしたり小さくしたりできる.

	void LateUpdate()
	{
		transform.localScale = ( targetTransform.localScale * multiply );
	}
}
