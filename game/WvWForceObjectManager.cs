/*
 * The marks of the world-versus-world force that holds the current field: when a WvW field is
 * entered the force's banner object is put up (prefab "wvw/ForceObject_<force>"), and when the
 * field changes hands it is replaced by the new force's.
 */
using System.Collections;
using UnityEngine;

public class WvWForceObjectManager
{
    public int fieldNo { get; private set; }
    public int forceType { get; private set; }

    GameObject m_ForceObject;

    public IEnumerator CreateForceObjectTask(int fieldNo, int forceType)
    {
        this.fieldNo = fieldNo;
        SetForceType(forceType);
        yield break;
    }

    public void SetForceType(int forceType)
    {
        this.forceType = forceType;
        if (m_ForceObject != null)
        {
            Object.Destroy(m_ForceObject);
            m_ForceObject = null;
        }
        GameObject prefab = Resources.Load<GameObject>("wvw/ForceObject_" + forceType);
        if (prefab != null)
        {
            m_ForceObject = Object.Instantiate(prefab);
        }
    }
}
