/*
 * Each frame, turns this object about its vertical axis only, so that it faces the camera.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour
{

    public Camera cameraToLookAt;

    private void Update()
    {
        Vector3 v = cameraToLookAt.transform.position - transform.position;
        v.x = v.z = 0.0f;
        transform.LookAt(cameraToLookAt.transform.position - v);
    }
}
