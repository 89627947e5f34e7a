using UnityEngine;

/// <summary> 動く床クラス </summary>
public abstract class MoveFloor
{
    /// <summary> 移動床であるか？ </summary>
    public abstract bool onMoveFloor { get; }
    /// <summary> 毎Fの移動差分 </summary>
    public abstract Vector3 moveDelta { get; }
    
    public abstract void Update();
    public abstract void LateUpdate();
    public abstract void OnDestroy();
    public abstract void ResetPosition();
}
