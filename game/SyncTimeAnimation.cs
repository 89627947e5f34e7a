/*
 * Holds a time in seconds and a set of Animation components, both exposed read-only to other code.
 */
using UnityEngine;

/// <summary>
/// 指定したAnimationコンポーネントの時間を同期させる
/// </summary>
public class SyncTimeAnimation : MonoBehaviour
{
    [SerializeField]
    private float _timeSec;
    public float timeSec { get { return _timeSec; } }

    [SerializeField]
    private Animation[] _animations;
    public Animation[] animations { get { return _animations; } }
}
