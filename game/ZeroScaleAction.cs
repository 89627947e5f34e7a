/*
 * Put on a weapon model: while the weapon is shrunk to zero scale (put away), its effect objects
 * are switched off, and switched on again when it has size.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZeroScaleAction : MonoBehaviour
{
    readonly List<GameObject> m_Targets = new List<GameObject>();
    bool m_Visible = true;

    public void AddTargetObject(GameObject target)
    {
        if (target != null && !m_Targets.Contains(target))
        {
            m_Targets.Add(target);
        }
    }

    void LateUpdate()
    {
        Vector3 scale = transform.lossyScale;
        bool visible = scale.x != 0f && scale.y != 0f && scale.z != 0f;
        if (visible == m_Visible)
        {
            return;
        }
        m_Visible = visible;
        m_Targets.RemoveAll(t => t == null);
        foreach (GameObject target in m_Targets)
        {
            target.SetActive(visible);
        }
    }
}
