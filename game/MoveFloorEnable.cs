using UnityEngine;

/// <summary>
/// Carries a character along on a moving floor: each frame it looks for a collider of the
/// MOVE_FLOOR layer under the character's feet, and moveDelta is how far that floor moved since
/// the last frame.
/// </summary>
public class MoveFloorEnable : MoveFloor
{
    const float ProbeHeight = 0.5f;
    const float ProbeDistance = 1.5f;

    readonly Transform m_Owner;
    Transform m_Floor;
    Vector3 m_FloorLastPos;
    Vector3 m_Delta;

    public MoveFloorEnable(Transform owner)
    {
        m_Owner = owner;
    }

    public override bool onMoveFloor
    {
        get { return m_Floor != null; }
    }

    public override Vector3 moveDelta
    {
        get { return m_Delta; }
    }

    public override void Update()
    {
        m_Delta = m_Floor != null ? m_Floor.position - m_FloorLastPos : Vector3.zero;

        RaycastHit hit;
        if (m_Owner != null && Physics.Raycast(m_Owner.position + Vector3.up * ProbeHeight, Vector3.down, out hit, ProbeDistance, 1 << AvabelLayerMask.inst.MOVE_FLOOR))
        {
            if (hit.transform != m_Floor)
            {
                m_Floor = hit.transform;
                m_FloorLastPos = m_Floor.position;
                m_Delta = Vector3.zero;
            }
        }
        else
        {
            m_Floor = null;
        }
    }

    public override void LateUpdate()
    {
        if (m_Floor != null)
        {
            m_FloorLastPos = m_Floor.position;
        }
    }

    public override void OnDestroy()
    {
        m_Floor = null;
        m_Delta = Vector3.zero;
    }

    public override void ResetPosition()
    {
        if (m_Floor != null)
        {
            m_FloorLastPos = m_Floor.position;
        }
        m_Delta = Vector3.zero;
    }
}
