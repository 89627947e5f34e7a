using UnityEngine;

/// <summary>The moving floor of a map that has none: never on one, never moved.</summary>
public class MoveFloorDisable : MoveFloor
{
    public override bool onMoveFloor
    {
        get { return false; }
    }

    public override Vector3 moveDelta
    {
        get { return Vector3.zero; }
    }

    public override void Update() { }
    public override void LateUpdate() { }
    public override void OnDestroy() { }
    public override void ResetPosition() { }
}
