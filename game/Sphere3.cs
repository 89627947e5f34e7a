/*
 * A sphere in space (centre and radius), reused between checks through Reset.
 */
using UnityEngine;

public class Sphere3
{
    public Vector3 Center;
    public float Radius;

    public Sphere3(Vector3 center, float radius)
    {
        Reset(center, radius);
    }

    public Sphere3 Reset(Vector3 center, float radius)
    {
        Center = center;
        Radius = radius;
        return this;
    }
}
