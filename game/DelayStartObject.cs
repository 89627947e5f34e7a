/*
 * Hides TargetObject at Start and shows it once DelayTime seconds of fixed steps have passed. For
 * example, DelayTime 1 with fixedDeltaTime 0.02 activates after about 50 steps, and 0 activates on
 * the first step.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクトの表示を遅らせるスクリプト
/// </summary>
public class DelayStartObject : MonoBehaviour
{
    /// <summary>
    /// 表示を遅らせる対象のゲームオブジェクト
    /// </summary>
    [SerializeField] 
    private GameObject TargetObject;

    /// <summary>
    /// オブジェクトを表示するまでの遅延時間
    /// </summary>
    [SerializeField]
    private float DelayTime;
    private float elapsedTime;

    private void Start()
    {
        TargetObject.SetActive(false);
        elapsedTime = 0.0f;
    }

    private void FixedUpdate()
    {
        // TargetObject must not be this GameObject or one of its parents, since an inactive object
        // gets no FixedUpdate.
        if (!TargetObject.activeSelf && elapsedTime < DelayTime)
        {
            elapsedTime += Time.fixedDeltaTime;
        }
        else
        {
            TargetObject.SetActive(true);
        }
    }
}
