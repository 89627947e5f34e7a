/*
 * Creates a GameObject from a string prefab id at a given position and rotation, and destroys one.
 */
using UnityEngine;

namespace PhotonEngine
{
    public interface IPunPrefabPool
    {
        GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
        void Destroy(GameObject gameObject);
    }
}
